using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActiveAteQuestionListResponse : ApiResponseBase
    {
        //ReSharper disable once InconsistentNaming
        [JsonProperty(PropertyName = "activityQuestions")]
        public ActiveAteQuestionListDto[] Questions { get; set; }
    }
}
