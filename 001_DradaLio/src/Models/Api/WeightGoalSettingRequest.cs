/*
 * Weight goal setting request body made of the app release, member ID string, connection token,
 * body measurements, goal weight and notes. It does not derive from ApiBaseRequest.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightGoalSettingRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("memberID")]
        public string MemberID { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }

        /// <summary>
        /// Height and waist are ints, so only whole centimetres are sent.
        /// </summary>
        [JsonProperty("heightCM")]
        public int HeightCm { get; set; }

        /// <summary>
        /// Weights are decimals, so fractional kilograms are kept.
        /// </summary>
        [JsonProperty("weightKG")]
        public decimal WeightKg { get; set; }

        [JsonProperty("birthYear")]
        public int BirthYear { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        [JsonProperty("waistCM")]
        public int WaistCm { get; set; }

        [JsonProperty("goalWeightKG")]
        public decimal GoalWeightKg { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }
    }
}
