using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActiveAteQuestionAnswerDto
    {
        /// <summary>
        /// The JSON name matches the request DTO's "answerID", so an AnswerID can be sent back as
        /// AnswerNumber.
        /// </summary>
        [JsonProperty(PropertyName = "answerID")]
        //ReSharper disable once StringLiteralTypo
        public string AnswerID { get; set; }

        //ReSharper disable once StringLiteralTypo
        [JsonProperty(PropertyName = "answerDisplay")]
        public string AnswerDisplay { get; set; }

        /// <summary>
        /// AnswerText maps to "answer", apart from AnswerDisplay.
        /// </summary>
        [JsonProperty(PropertyName = "answer")]
        public string AnswerText { get; set; }
    }
}
