/*
 * Newtonsoft.Json shape of one notification: its time, type text, read flag, message, numeric ID,
 * title and icon link.
 */
using System;
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class NotificationDto
    {
        /// <summary>
        /// Newtonsoft parses the JSON date text into this DateTime.
        /// </summary>
        [JsonProperty("when")]
        public DateTime When { get; set; }


        [JsonProperty("type")]
        public string NotificationType { get; set; }

        
        [JsonProperty("read")]
        public Boolean IsRead { get; set; }

        [JsonProperty("message")]
        public string NotificationMessage { get; set; }


        [JsonProperty("id")]
        public int NotificationId { get; set; }

        [JsonProperty("title")]
        public string NotificationTitle { get; set; }

        [JsonProperty("icon")]
        public string IconUrl { get; set; }
    }
}
