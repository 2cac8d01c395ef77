/*
 * Reply to the member-reference login. Besides the common fields it returns a connectionToken of
 * its own, plus member name and contact; requestsAvailable and memberID are strings here, unlike
 * BasicLoginResponse where memberID is an int. It has no member list or office ID.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ExtendedLoginResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "requestsAvailable")]
        public string RequestsAvailable { get; set; }

        [JsonProperty(PropertyName = "memberID")]
        public string MemberID { get; set; }

        [JsonProperty(PropertyName = "memberName")]
        public string MemberName { get; set; }

        [JsonProperty(PropertyName = "memberContact")]
        public string MemberContact { get; set; }

        //ReSharper disable once InconsistentNaming
        [JsonProperty(PropertyName = "hholdID")]
        public string hholdIDObfuscated { get; set; }
    }
}
