using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Resources;
using DradaLio.Services.Api;
using DradaLio.Services.Data;

using SQLite;

using Xamarin.Essentials;

namespace DradaLio.Services
{
    /// <summary>
    /// Keeps each member's notifications in the Notification table. Each fetch asks the server for
    /// those after the member's last refresh, whose time is kept per member in Preferences; a
    /// forced refresh asks for the full list, read flags included.
    /// </summary>
    public class NotificationService : INotificationService
    {
        private const int _getNotificationsSucceeded = 0;

        private readonly IApiService _apiService;
        private readonly SQLiteAsyncConnection _connection;

        public NotificationService(IApiService apiService, ILocalDatabase localDatabase)
        {
            _apiService = apiService;
            _connection = localDatabase.Connection;
        }

        /// <summary>
        /// Counts the member's unread notifications.
        /// </summary>
        public async Task<int> FetchNotificationCountAsync(string appRelease, string connectionToken, int memberId, bool forceRefresh = false)
        {
            var notifications = await FetchNotificationsAsync(appRelease, connectionToken, memberId, forceRefresh);

            return notifications.Count(n => !n.IsRead);
        }

        /// <summary>
        /// The member's notifications, newest first, after storing the ones the server lists: those
        /// after the last refresh, or all of them when forceRefresh is set. A failed return code
        /// keeps the stored ones and the time of the last refresh.
        /// </summary>
        public async Task<List<Notification>> FetchNotificationsAsync(string appRelease, string connectionToken, int memberId, bool forceRefresh = false)
        {
            var refreshKey = string.Format(SharedConstants.PreferenceKeys.NotificationsRefreshTimeStamp, memberId);
            var refreshedOn = DateTime.Now;
            var lastRefresh = !forceRefresh && DateTime.TryParse(Preferences.Get(refreshKey, string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var last)
                ? last
                : (DateTime?)null;

            var response = await _apiService.GetNotifications(new NotificationListRequest
            {
                AppRelease = appRelease,
                ConnectionToken = connectionToken,
                AfterNotification = lastRefresh
            });

            if (response.ReturnCode == _getNotificationsSucceeded)
            {
                var notifications = response.Notifications
                    .Select(n => new Notification
                    {
                        NotificationId = n.NotificationId,
                        MemberId = memberId,
                        NotificationTitle = n.NotificationTitle,
                        Message = n.NotificationMessage,
                        NotificationDate = n.When,
                        IsRead = n.IsRead
                    });

                await _connection.RunInTransactionAsync(db =>
                {
                    foreach (var notification in notifications)
                    {
                        db.InsertOrReplace(notification);
                    }
                });

                Preferences.Set(refreshKey, refreshedOn.ToString("o", CultureInfo.InvariantCulture));
            }

            return await _connection.Table<Notification>()
                .Where(n => n.MemberId == memberId)
                .OrderByDescending(n => n.NotificationDate)
                .ToListAsync();
        }

        /// <summary>
        /// Gives null when no notification has this id.
        /// </summary>
        public Task<Notification> FetchNotificationAsync(int notificationId)
            => _connection.FindAsync<Notification>(notificationId);

        public Task UpdateNotificationAsync(Notification notification)
            => _connection.UpdateAsync(notification);
    }
}
