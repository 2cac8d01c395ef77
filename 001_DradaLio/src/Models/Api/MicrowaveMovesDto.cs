/*
 * Newtonsoft.Json shape whose microwaveMoves array becomes a list of WorkoutDto items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class MicrowaveMovesDto
    {
        [JsonProperty("microwaveMoves")]
        public List<WorkoutDto> Workouts { get; set; }
    }
}
