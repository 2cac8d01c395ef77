/*
 * Newtonsoft.Json shape whose stretches array becomes WorkoutDto items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class StretchesDto
    {
        [JsonProperty("stretches")]
        public List<WorkoutDto> Workouts { get; set; }
    }
}
