/*
 * Basic login reply extending the common response fields with the member's ID, name and contact, a
 * list of MemberListDetails and an office ID. RequestsAvailable is kept as a string, and the value
 * under hholdID is also a string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class BasicLoginResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "requestsAvailable")]
        public string RequestsAvailable { get; set; }

        /// <summary>
        /// Typed int here, while ExtendedLoginResponse maps the same memberID key to a string.
        /// </summary>
        [JsonProperty(PropertyName = "memberID")]
        public int MemberID { get; set; }

        [JsonProperty(PropertyName = "memberName")]
        public string MemberName { get; set; }

        [JsonProperty(PropertyName = "memberContact")]
        public string MemberContact { get; set; }

        [JsonProperty(PropertyName = "memberList")]
        public List<MemberListDetails> MemberList { get; set; }

        [JsonProperty(PropertyName = "officeID")]
        public int OfficeId { get; set; }

        //ReSharper disable once InconsistentNaming
        [JsonProperty(PropertyName = "hholdID")]
        public string hholdIDObfuscated { get; set; }
    }
}
