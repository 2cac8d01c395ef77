/*
 * Wraps one custom activity under the capitalized Activity key, plus inherited base fields.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class CreateCustomActivityRequestDto : ApiBaseRequest
    {
        [JsonProperty(PropertyName = "Activity")]
        public CustomActivityDto Activity { get; set; }
    }
}
