/*
 * Request body extending ApiBaseRequest with a completion flag, feedback and activity.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class SetActivityRequestDto : ApiBaseRequest
    {
        [JsonProperty("completed")]
        public bool IsCompleted { get; set; }

        [JsonProperty("activityResponse")]
        public string ActivityFeedback { get; set; }

        /// <summary>
        /// This property and Activity have no JsonProperty, so they serialise under their C# names.
        /// </summary>
        public string WorkoutFeedback { get; set; }

        public ActiveAteActivityRequestDto Activity { get; set; }
    }
}
