/*
 * Login request with app release, connection token and user login but no password; it declares
 * these itself instead of inheriting ApiBaseRequest, using the same keys.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class AutoLoginRequest
    {
        [JsonProperty(PropertyName = "appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "userLogin")]
        public string UserLogin { get; set; }
    }
}
