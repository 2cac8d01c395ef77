/*
 * Top-level meal data: per-day entries in days and meal pools in pools, both arrays.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class FoodInfoDto
    {
        [JsonProperty(PropertyName = "days")]
        public FoodInfoDayDto[] Days { get; set; }

        [JsonProperty(PropertyName = "pools")]
        public FoodInfoPoolDto[] Pools { get; set; }
    }
}
