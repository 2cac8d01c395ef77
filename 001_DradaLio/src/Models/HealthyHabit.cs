using Newtonsoft.Json;
using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// A healthy-habit card as the server sends it; the stored set is replaced on each download.
    /// </summary>
    public class HealthyHabit : IEntity
    {
        [PrimaryKey, AutoIncrement, NotNull]
        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Image URL.
        /// </summary>
        [JsonProperty("cardImage")]
        public string CardImage { get; set; }

        /// <summary>
        /// Link opened when the card is tapped.
        /// </summary>
        [JsonProperty("cardLink")]
        public string CardLink { get; set; }
    }
}
