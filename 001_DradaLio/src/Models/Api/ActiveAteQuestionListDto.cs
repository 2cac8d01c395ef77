/*
 * One activity question from the API: its questionID and question text, plus the array of answer
 * options offered for that question.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActiveAteQuestionListDto
    {
        //ReSharper disable once StringLiteralTypo
        [JsonProperty(PropertyName = "questionID")]
        public string QuestionNum { get; set; }

        [JsonProperty(PropertyName = "question")]
        public string QuestionText { get; set; }

        [JsonProperty(PropertyName = "answers")]
        public ActiveAteQuestionAnswerDto[] Answers { get; set; }
    }
}
