/*
 * Requests a member's notifications after a given moment; MemberID is a string here, and
 * AfterNotification is a DateTime written in Newtonsoft.Json's default date format. It declares
 * its fields directly rather than inheriting ApiBaseRequest.
 */
using Newtonsoft.Json;
using System;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class CustomerNotificationRequest
    {
        [JsonProperty(PropertyName = "appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty(PropertyName = "connectionToken")]
        public string ConnectionToken { get; set; }

        [JsonProperty(PropertyName = "memberID")]

        public string MemberID { get; set; }

        [JsonProperty(PropertyName = "afterNotification")]
        public DateTime AfterNotification { get; set; }
    }
}
