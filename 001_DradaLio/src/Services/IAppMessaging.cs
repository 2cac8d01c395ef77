using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Models;

namespace DradaLio.Services
{
    /// <summary>
    /// Defines an abstraction which allows us to invoke methods provided by the 3rd party messaging library 
    /// without tightly coupling our application to it.
    /// </summary>
    public interface IAppMessaging
    {
        /// <summary>
        /// Result reports whether the user granted push permission.
        /// </summary>
        Task<bool> RequestPermissionForPushNotificationsAsync();

        Task SetTags(IEnumerable<string> tags);

        bool IsRegisteredForNotifications();

        /// <summary>
        /// Takes member ids as strings, so callers convert the int ids first.
        /// </summary>
        Task RegisterPushNotificationsTokenAsync(IEnumerable<string> memberIds);

        /// <summary>
        /// loginResponse is passed as an int code alongside the profile.
        /// </summary>
        Task ShouldNotificationTokenBeReRegisteredAsync(int loginResponse, UserProfile profile);

        void SetupAzureHubListener();
    }
}
