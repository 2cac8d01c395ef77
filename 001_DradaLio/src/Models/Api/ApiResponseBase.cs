/*
 * Abstract base for API replies: every derived response carries the host release string, an
 * integer ReturnCode and a ShowMessage text under these JSON keys.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public abstract class ApiResponseBase
    {
        [JsonProperty(PropertyName = "hostRelease")]
        public string HostRelease { get; set; }

        [JsonProperty(PropertyName = "ReturnCode")]
        public int ReturnCode { get; set; }

        [JsonProperty(PropertyName = "ShowMessage")]
        public string ShowMessage { get; set; }
    }
}
