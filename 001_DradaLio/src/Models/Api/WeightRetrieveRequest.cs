/*
 * Request body made of the app release, the member ID string and the connection token.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightRetrieveRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("memberID")]
        public string MemberID { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }
    }
}
