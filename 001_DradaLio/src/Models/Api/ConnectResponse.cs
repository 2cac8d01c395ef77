/*
 * Connect reply carrying a connectionToken string, requestsAvailable as a string and an
 * Environment value under a capitalized key, plus the common response fields.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ConnectResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "requestsAvailable")]
        public string RequestsAvailable { get; set; }

        [JsonProperty(PropertyName = "Environment")]
        public string Environment { get; set; }
    }
}
