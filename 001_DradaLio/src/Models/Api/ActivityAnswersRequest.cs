/*
 * Submits a list of answer entries under answers, along with the appRelease and connectionToken
 * fields inherited from ApiBaseRequest.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActivityAnswersRequest : ApiBaseRequest
    {
        [JsonProperty(PropertyName = "answers")]
        public List<ActiveAteAnswerRequestDto> Answers { get; set; }
    }
}
