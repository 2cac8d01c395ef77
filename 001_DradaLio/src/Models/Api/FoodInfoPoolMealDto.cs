/*
 * One meal from the API: title, description, full-size image and thumbnail links as strings, and
 * an integer MealID; if mealID is absent from the JSON it deserializes to 0.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class FoodInfoPoolMealDto
    {
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "linkImage")]

        public string LinkImage { get; set; }

        [JsonProperty(PropertyName = "linkThumbnail")]
        public string LinkThumbnail { get; set; }

        [JsonProperty(PropertyName = "mealID")]
        public int MealID { get; set; }
    }
}
