/*
 * Bundles eleven commonly used app services (device, navigation, events, two dialog services,
 * browser, connectivity, logging, user session, API and notifications) into one object, so
 * consumers can take a single dependency.
 */
using DradaLio.Services.Api;
using DradaLio.Services.Logging;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Essentials.Interfaces;

namespace DradaLio.Services
{
    public class CoreServices : ICoreServices
    {
        /// <summary>
        /// Each argument is stored as-is in a get-only property, so the set of services is fixed
        /// for the object's lifetime; no null checks are made, so a missing service only shows up
        /// when its property is used.
        /// </summary>
        public CoreServices(IDeviceService deviceService, INavigationService navigationService, IEventAggregator eventAggregator, IPageDialogService pageDialogService, IDialogService dialogService, IBrowser browser, IConnectivity connectivity, ILogger logger, IUserSession userSession, IApiService apiService, INotificationService notificationService)
        {
            Device = deviceService;
            Navigation = navigationService;
            Events = eventAggregator;
            PageDialogs = pageDialogService;
            Dialog = dialogService;
            Browser = browser;
            Connectivity = connectivity;
            Logger = logger;
            UserSession = userSession;
            Api = apiService;
            NotificationService = notificationService;
        }


        public INotificationService NotificationService { get; }

        public IDeviceService Device { get; }

        public INavigationService Navigation { get; }

        public IEventAggregator Events { get; }

        /// <summary>
        /// PageDialogs and Dialog hold two distinct Prism dialog services and are not
        /// interchangeable.
        /// </summary>
        public IPageDialogService PageDialogs { get; }

        public IDialogService Dialog { get; }

        public IBrowser Browser { get; }

        public IConnectivity Connectivity { get; }

        public ILogger Logger { get; }

        public IUserSession UserSession { get; }

        public IApiService Api { get; }
    }
}
