/*
 * Login request that identifies a member by reference and PIN instead of user login and password,
 * alongside app release, connection token and the client IP address under IPAddress. Every value,
 * the PIN included, is a string.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class ExtendedLoginRequest
    {
        [JsonProperty(PropertyName = "appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "memberRef")]
        public string MemberRef { get; set; }

        [JsonProperty(PropertyName = "memberPIN")]
        public string MemberPIN { get; set; }

        //ReSharper disable once InconsistentNaming
        [JsonProperty(PropertyName = "IPAddress")]
        public string IPAddress { get; set; }
    }
}
