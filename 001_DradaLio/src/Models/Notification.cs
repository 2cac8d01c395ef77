using System;

using SQLite;

namespace DradaLio.Models
{
    /// <summary>
    /// A message from the server to a member, stored under the server's notification id.
    /// </summary>
    public class Notification
    {
        [PrimaryKey]
        public int NotificationId { get; set; }

        /// <summary>
        /// The notification id, under the name the list binds to.
        /// </summary>
        [Ignore]
        public int Id => NotificationId;

        public int MemberId { get; set; }

        public string NotificationTitle { get; set; }

        public string Message { get; set; }

        public DateTime NotificationDate { get; set; }

        public bool IsRead { get; set; }
    }
}
