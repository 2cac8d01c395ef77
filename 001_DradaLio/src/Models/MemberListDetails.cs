using System;

using Newtonsoft.Json;
using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// One member of a household login, as listed by the server and stored by its reference.
    /// </summary>
    public class MemberListDetails
    {
        [PrimaryKey]
        [JsonProperty("reference")]
        public int Reference { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// "Enter" once the member has a PIN; otherwise the PIN is still to be set.
        /// </summary>
        [JsonProperty("pinStatus")]
        public string PinStatus { get; set; }

        [JsonProperty("requestsAvailable")]
        public string RequestsAvailable { get; set; }

        [JsonProperty("memberContact")]
        public string memberContact { get; set; }

        public bool HasSeenWelcome { get; set; }

        public DateTimeOffset ModifiedOn { get; set; }
    }
}
