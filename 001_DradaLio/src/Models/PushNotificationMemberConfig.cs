using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// The single stored record of which login the device's push registration belongs to and
    /// what the user answered to the permission prompts. Id 0 means not stored yet.
    /// </summary>
    public class PushNotificationMemberConfig : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        public int Id { get; set; }

        public string MemberLogin { get; set; }

        public int OfficeId { get; set; }

        public int MemberCount { get; set; }

        public string AzureRegistrationId { get; set; }

        public bool HasUserAcceptedInitialPrompt { get; set; }

        public bool HasUserAcceptedOsPrompt { get; set; }
    }
}
