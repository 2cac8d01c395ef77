/*
 * Response that adds a progressMessage string to ApiResponseBase.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightProgressResponse : ApiResponseBase
    {
        [JsonProperty("progressMessage")]
        public string ProgressMessage { get; set; }
    }
}
