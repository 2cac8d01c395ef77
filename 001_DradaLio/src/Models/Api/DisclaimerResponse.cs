/*
 * Disclaimer reply, whose text arrives under the mixed-case key disclaimer_Text.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class DisclaimerResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "disclaimer_Text")]
        public string DisclaimerText { get; set; }
    }
}
