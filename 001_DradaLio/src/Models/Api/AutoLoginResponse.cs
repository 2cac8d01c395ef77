/*
 * Auto-login reply; the token arrives under loginToken and is exposed as AuthenticationToken.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class AutoLoginResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "loginToken")]
        public string AuthenticationToken { get; set; }
    }
}
