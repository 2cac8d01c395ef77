/*
 * Request body that adds the ProgressProgramID key to ApiBaseRequest.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class MovementProgramRequestDto: ApiBaseRequest
    {
        [JsonProperty("ProgressProgramID")]
        public int ProgressProgramID { get; set; }
    }
}
