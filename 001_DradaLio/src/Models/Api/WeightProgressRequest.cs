/*
 * Weight progress request body made of the app release, member ID, connection token, current
 * weight, waist and notes.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightProgressRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("memberID")]
        public string MemberID { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty("weightKG")]
        public decimal WeightKg { get; set; }

        /// <summary>
        /// Whole centimetres only, because the field is an int.
        /// </summary>
        [JsonProperty("waistCM")]
        public int WaistCm { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }
    }
}
