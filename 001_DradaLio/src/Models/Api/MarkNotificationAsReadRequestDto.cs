/*
 * Marks one notification as read by its integer notification ID.
 */
using Newtonsoft.Json;

namespace DradaLio.Models.Api
{
    public class MarkNotificationAsReadRequestDto : ApiBaseRequest
    {
        [JsonProperty(PropertyName = "notificationID")]
        public int NotificationId { get; set; }
    }
}
