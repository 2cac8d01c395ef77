using DradaLio.Services.Api;
using DradaLio.Services.Logging;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Essentials.Interfaces;

namespace DradaLio.Services
{
    /// <summary>
    /// Core Services that are used by each ViewModel
    /// </summary>
    public interface ICoreServices
    {
        /// <summary>
        /// This is the app's own INotificationService, not a platform notification API.
        /// </summary>
        INotificationService NotificationService { get; }

        IDeviceService Device { get; }

        INavigationService Navigation { get; }

        IEventAggregator Events { get; }

        IPageDialogService PageDialogs { get; }
        
        IDialogService Dialog { get; }
        
        IBrowser Browser { get; }
        
        IConnectivity Connectivity { get; }
        
        /// <summary>
        /// The app's own logger type from DradaLio.Services.Logging.
        /// </summary>
        ILogger Logger { get; }
        
        /// <summary>
        /// Session state is shared, so every view model sees the same login and token.
        /// </summary>
        IUserSession UserSession { get; }

        IApiService Api { get; }
    }
}
