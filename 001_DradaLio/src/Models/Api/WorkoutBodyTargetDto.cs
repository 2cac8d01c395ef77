/*
 * Newtonsoft.Json shape that holds one body target description string.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WorkoutBodyTargetDto
    {
        [JsonProperty("bodyTargetDescription")]
        public string Description { get; set; }
    }
}
