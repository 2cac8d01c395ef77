/*
 * Weekly food info request body made of the app release, the connection token, a numeric member ID
 * and a start date.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeeklyFoodInfoRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty("memberID")]
        public int MemberID { get; set; }

        /// <summary>
        /// The start date is sent as a string in whatever format the caller supplies.
        /// </summary>
        [JsonProperty("startDate")]
        public string StartDate { get; set; }
    }
}
