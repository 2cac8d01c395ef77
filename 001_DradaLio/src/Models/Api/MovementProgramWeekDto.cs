/*
 * Newtonsoft.Json shape of one program week: its number, workout count, time spent moving and
 * workouts.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class MovementProgramWeekDto
    {
        [JsonProperty("weekNumber")]
        public int WeekNumber { get; set; }

        [JsonProperty("numberOfWorkouts")]
        public int NumberOfWorkouts { get; set; }

        /// <summary>
        /// Kept as a decimal so that fractional values from the JSON are not lost.
        /// </summary>
        [JsonProperty("timeSpentMoving")]
        public decimal TimeSpentMoving { get; set; }

        [JsonProperty("workouts")]
        public List<WorkoutDto> Workouts { get; set; }
    }
}
