/*
 * Response that holds one MovementProgramDto under the movementProgram key.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class MovementProgramResponseDto : ApiResponseBase
    {
        [JsonProperty("movementProgram")]
        public MovementProgramDto MovementProgram { get; set; }
    }
}
