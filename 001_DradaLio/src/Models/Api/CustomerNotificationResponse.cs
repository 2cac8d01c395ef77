/*
 * Notifications reply: an array of NotificationDto under notifications, plus the common response
 * fields.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    //ReSharper disable once InconsistentNaming
    public class CustomerNotificationResponse : ApiResponseBase
    {
        [JsonProperty(PropertyName = "notifications")]
        public NotificationDto[] Notifications { get; set; }
    }
}
