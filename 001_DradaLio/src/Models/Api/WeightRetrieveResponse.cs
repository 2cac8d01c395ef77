/*
 * Response that holds one WeightBaselineRecordDto under the weightBaseline key.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class WeightRetrieveResponse : ApiResponseBase
    {
        [JsonProperty("weightBaseline")]
        public WeightBaselineRecordDto WeightBaseline { get; set; }
    }
}
