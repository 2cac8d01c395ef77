/*
 * Response that carries an array of NotificationDto items under the notifications key.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class NotificationListResponse: ApiResponseBase
    {
        [JsonProperty("notifications")]
        public NotificationDto[] Notifications { get; set; }
    }
}
