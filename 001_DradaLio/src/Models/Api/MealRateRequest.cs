/*
 * Rating request for one meal: the meal's integer ID and an integer rating, plus base fields.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class MealRateRequest : ApiBaseRequest
    {
        [JsonProperty(PropertyName = "mealId")]
        public int MealId { get; set; }

        [JsonProperty(PropertyName = "mealRating")]
        public int MealRating { get; set; }
    }
}
