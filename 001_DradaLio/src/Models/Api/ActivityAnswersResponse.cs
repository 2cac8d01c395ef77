/*
 * Result of submitting answers; it redeclares ReturnCode and ShowMessage with the same JSON keys
 * as ApiResponseBase, hiding the inherited members.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActivityAnswersResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "ReturnCode")]
        public int ReturnCode { get; set; }

        [JsonProperty(PropertyName = "ShowMessage")]
        public string ShowMessage { get; set; }
    }
}
