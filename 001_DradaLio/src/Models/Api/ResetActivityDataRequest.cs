/*
 * Request body that carries only the app release and the connection token; it does not derive from
 * ApiBaseRequest.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class ResetActivityDataRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }
    }
}
