/*
 * Meal rating reply; ReturnCode and ShowMessage are redeclared with the same keys as
 * ApiResponseBase, hiding the inherited properties.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class MealRateResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "ReturnCode")]
        public int ReturnCode { get; set; }

        [JsonProperty(PropertyName = "ShowMessage")]
        public string ShowMessage { get; set; }
    }
}
