/*
 * Payload for a custom activity: name, category, description, a completed flag, and time taken
 * sent as a string under the all-lowercase key timetaken.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class CustomActivityDto
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "completed")]
        public bool Completed { get; set; }

        [JsonProperty(PropertyName = "timetaken")]
        public string TimeTaken { get; set; }
    }
}
