using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActiveAteAnswerRequestDto
    {
        //ReSharper disable once StringLiteralTypo
        [JsonProperty(PropertyName = "answerID")]
        public string AnswerNumber { get; set; }
    }
}
