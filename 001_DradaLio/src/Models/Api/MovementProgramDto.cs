/*
 * Newtonsoft.Json shape of a movement program: its names, colour, IDs and weeks, each week
 * carrying its own workout list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    public class MovementProgramDto
    {
        [JsonProperty("weeks")]
        public List<MovementProgramWeekDto> Weeks { get; set; }

        [JsonProperty("programName")]
        public string ProgramName { get; set; }

        [JsonProperty("shortProgramName")]
        public string ShortProgramName { get; set; }

        [JsonProperty("programColour")]
        public string ProgramColour { get; set; }

        /// <summary>
        /// This key and ProgressProgramText are capitalised, unlike the other keys, and serialised
        /// output uses these exact names.
        /// </summary>
        [JsonProperty("ProgressProgramID")]
        public int ProgressProgramID { get; set; }

        [JsonProperty("programID")]
        public int ProgramID { get; set; }

        [JsonProperty("ProgressProgramText")]
        public string ProgressProgramText { get; set; }
    }
}
