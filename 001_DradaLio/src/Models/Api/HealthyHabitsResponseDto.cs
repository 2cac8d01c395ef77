/*
 * Healthy habits reply, listing HealthyHabit items under healthyHabits, plus the common response
 * fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class HealthyHabitsResponseDto : ApiResponseBase
    {
        [JsonProperty(PropertyName = "healthyHabits")]
        public List<HealthyHabit> HealthyHabits { get; set; }
    }
}
