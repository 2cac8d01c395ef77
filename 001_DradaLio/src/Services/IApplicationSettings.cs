/*
 * Exposes read-only settings grouped by concern: the API base URL, the ordering site login URL,
 * AppCenter keys per platform with a log level, and the Azure notification hub details.
 */
namespace DradaLio.Services
{
    /// <summary>
    /// Provide access to various application settings.
    /// </summary>
    public interface IApplicationSettings
    {
        #region API

        string ApiBaseUrl { get; }

        #endregion

        #region CONTENT

        string OrderingSiteLoginUrl { get; }

        #endregion

        #region AppCenter

        string AppCenterKeyForIOS { get; }

        string AppCenterKeyForAndroid { get; }

        string AppCenterLogLevel { get; }



        #endregion

        #region Azure
        /// <summary>
        /// The connection string and hub name are both needed to reach one Azure Notification Hub.
        /// </summary>
        string NotificationHubConnectionString { get; }

        string NotificationHubName { get; }

        #endregion
    }
}
