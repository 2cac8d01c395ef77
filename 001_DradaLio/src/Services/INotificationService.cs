/*
 * Declares notification access. The count and list fetches take the app release, connection token
 * and member ID, plus an optional forceRefresh flag, while single notifications are fetched by ID
 * and updated as objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Models;

namespace DradaLio.Services
{
    /// <summary>
    /// Manages notifications.
    /// </summary>
    public interface INotificationService
    {
        Task<int> FetchNotificationCountAsync(string appRelease, string connectionToken, int memberId, bool forceRefresh = false);

        Task<List<Notification>> FetchNotificationsAsync(string appRelease, string connectionToken, int memberId, bool forceRefresh = false);

        Task<Notification> FetchNotificationAsync(int notificationId);

        Task UpdateNotificationAsync(Notification notification);
    }
}
