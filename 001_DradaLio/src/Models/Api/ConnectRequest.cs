/*
 * Connect request carrying the app release, an authentication value and a format string, plus the
 * IP address under the capitalized IPAddress key; unlike the other requests it has no connection
 * token field.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ConnectRequest
    {
        [JsonProperty(PropertyName = "appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty(PropertyName = "appAuthentication")]
        public string AppAuthentication { get; set; }

        [JsonProperty(PropertyName = "appFormat")]
        public string AppFormat { get; set; }

        //ReSharper disable once InconsistentNaming
        [JsonProperty(PropertyName = "IPAddress")]
        public string IPAddress { get; set; }
    }
}
