/*
 * Notification list request body made of the app release, the connection token and an optional
 * after value.
 */
using System;
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class NotificationListRequest
    {
        [JsonProperty("appRelease")]
        public string AppRelease { get; set; }

        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }

        /// <summary>
        /// When null, this key is left out of the serialised JSON rather than written as null.
        /// </summary>
        [JsonProperty("afterNotification", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? AfterNotification { get; set; }
    }
}
