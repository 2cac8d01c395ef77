using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ActiveAteQuestionsListRequest
    {
        /// <summary>
        /// Pascal-case names, unlike the camel-case ApiBaseRequest; Newtonsoft matches names
        /// case-insensitively on reading, but writes them exactly as given.
        /// </summary>
        [JsonProperty(PropertyName = "AppRelease")]
        public string AppRelease { get; set; }

        //ReSharper disable once StringLiteralTypo
        [JsonProperty(PropertyName = "ConnectionToken")]
        public string ConnectionToken { get; set; }
    }
}
