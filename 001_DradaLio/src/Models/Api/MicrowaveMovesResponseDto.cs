/*
 * Response whose microwaveMoves array becomes WorkoutDto items, alongside the ApiResponseBase
 * fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class MicrowaveMovesResponseDto: ApiResponseBase
    {
        [JsonProperty("microwaveMoves")]
        public List<WorkoutDto> Workouts { get; set; }
    }
}
