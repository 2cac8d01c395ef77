/*
 * Response whose stretches array becomes WorkoutDto items, alongside the ApiResponseBase fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class StretchesResponseDto: ApiResponseBase
    {
        [JsonProperty("stretches")]
        public List<WorkoutDto> Workouts { get; set; }
    }
}
