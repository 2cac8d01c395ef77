/*
 * Logout request carrying only app release and connection token, declared directly rather than
 * inherited from ApiBaseRequest.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class LogoutRequest
    {
        [JsonProperty(PropertyName = "appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }
    }
}
