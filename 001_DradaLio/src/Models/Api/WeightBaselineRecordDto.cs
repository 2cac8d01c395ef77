/*
 * Newtonsoft.Json shape of a weight baseline: weight, birth year, sex, waist, goal weight and
 * notes.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightBaselineRecordDto
    {
        [JsonProperty("weightKG")]
        public decimal WeightKg { get; set; }

        [JsonProperty("birthYear")]
        public int BirthYear { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        /// <summary>
        /// Waist is held as an int, so only whole centimetres are kept, while the weights are
        /// decimals.
        /// </summary>
        [JsonProperty("waistCM")]
        public int WaistCm { get; set; }

        [JsonProperty("goalWeightKG")]
        public decimal GoalWeightKg { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }
    }
}
