/*
 * Request body that carries only the app release and the connection token.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightDataClearRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }
    }
}
