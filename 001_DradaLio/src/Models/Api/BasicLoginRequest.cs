/*
 * Login request sending app release, connection token, user login, password and the client's IP
 * address, each under a fixed JSON key; IPAddress keeps that capitalized key while the fields
 * beside it are camel-case.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class BasicLoginRequest
    {
        [JsonProperty(PropertyName = "appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "userLogin")]

        public string UserLogin { get; set; }

        [JsonProperty(PropertyName = "userPassword")]

        public string UserPassword { get; set; }

        //ReSharper disable once InconsistentNaming
        [JsonProperty(PropertyName = "IPAddress")]
        public string IPAddress { get; set; }
    }
}
