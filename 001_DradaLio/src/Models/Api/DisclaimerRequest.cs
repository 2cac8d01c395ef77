/*
 * Requests disclaimer text for a location; unlike ApiBaseRequest it serializes AppRelease and
 * ConnectionToken with capitalized keys, and the location goes under Disclaimer_Location.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class DisclaimerRequest
    {
        [JsonProperty(PropertyName = "AppRelease")]
        public string AppRelease { get; set; }

        //ReSharper disable once StringLiteralTypo
        [JsonProperty(PropertyName = "ConnectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "Disclaimer_Location")]
        public string DisclaimerLocation { get; set; }
    }
}
