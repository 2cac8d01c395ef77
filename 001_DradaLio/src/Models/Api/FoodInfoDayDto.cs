/*
 * One day of meal information: day and date as strings, breakfast and lunch each as a single
 * FoodInfoPoolMealDto, a reminder text and a delivered flag. A missing breakfast or lunch key
 * leaves that property null after deserialization.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class FoodInfoDayDto
    {
        [JsonProperty(PropertyName = "day")]
        public string Day { get; set; }

        [JsonProperty(PropertyName = "date")]
        public string Date { get; set; }

        [JsonProperty(PropertyName = "breakfast")]
        public FoodInfoPoolMealDto MealDetailsBreakfast { get; set; }

        [JsonProperty(PropertyName = "lunch")]
        public FoodInfoPoolMealDto MealDetailsLunch { get; set; }

        [JsonProperty(PropertyName = "reminder")]
        public string Reminder { get; set; }

        [JsonProperty(PropertyName = "delivered")]
        public bool Delivered { get; set; }
    }
}
