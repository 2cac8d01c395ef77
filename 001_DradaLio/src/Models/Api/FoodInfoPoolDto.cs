/*
 * A pool of meals for one date and meal type, holding an array of FoodInfoPoolMealDto rather than
 * the single meal per slot of FoodInfoDayDto, plus a delivered flag.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class FoodInfoPoolDto
    {
        [JsonProperty(PropertyName = "date")]
        public string Date { get; set; }

        [JsonProperty(PropertyName = "mealType")]
        public string MealType { get; set; }

        [JsonProperty(PropertyName = "meals")]
        public FoodInfoPoolMealDto[] FoodInfoPoolMeals { get; set; }

        [JsonProperty(PropertyName = "delivered")]
        public bool Delivered { get; set; }
    }
}
