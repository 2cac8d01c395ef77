/*
 * Gives each view model the core services through shortcut properties, plus shared page plumbing.
 * The constructor subscribes to the connectivity service's change event, and Destroy removes that
 * handler, so the service keeps the view model reachable until Destroy runs. Each OnAppearing
 * refreshes the header bell count from the notification service. The bell command runs through
 * ExecuteTaskInLockAsync, which drops a second tap while the first is still navigating. Subclasses
 * feed the notifications flow by overriding UpdatePageNavigationParameters, and react to network
 * changes by overriding the protected OnConnectivityChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Api;
using DradaLio.Services.Logging;
using Prism;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// Base of every view model: the core services, the page's navigation lifecycle, the tab's
    /// active state, connectivity and the header's notification bell.
    /// </summary>
    public abstract class ViewModelBase : BindableBase, INavigationAware, IDestructible, IPageLifecycleAware, IActiveAware
    {
        /// <summary>
        /// Names of the actions ExecuteTaskInLockAsync is running now; every read and write of this
        /// set happens inside a lock on it.
        /// </summary>
        private readonly HashSet<string> _runningTasks = new HashSet<string>();
        private string _title;
        private bool _isBusy;
        private bool _openIsBusy;
        private bool _canGoBack;
        private bool _isActive;
        private int _notificationCount;

        protected ViewModelBase(ICoreServices coreServices)
        {
            // Assigned before the subscription below, because Connectivity reads through
            // CoreServices and would throw on null if the order were swapped.
            CoreServices = coreServices;
            ViewParameters = new NavigationParameters();
            NotificationPageCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(OpenNotificationsAsync));
            // Inside this class the name Connectivity binds to the property, not the
            // Xamarin.Essentials static class, so the event comes from the injected service. The
            // handler is the private two-argument overload.
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        public event EventHandler IsActiveChanged;

        public ICoreServices CoreServices { get; }

        public INavigationService Navigation => CoreServices.Navigation;

        public IPageDialogService PageDialogs => CoreServices.PageDialogs;

        public IEventAggregator Events => CoreServices.Events;

        public ILogger Logger => CoreServices.Logger;

        public IUserSession UserSession => CoreServices.UserSession;

        public IApiService Api => CoreServices.Api;

        public IBrowser Browser => CoreServices.Browser;

        public IConnectivity Connectivity => CoreServices.Connectivity;

        /// <summary>
        /// The logged-in member's id as text, the key the weight-tracking rows are stored under.
        /// </summary>
        public string MemberId => UserSession.UserProfile?.MemberID.ToString();

        /// <summary>
        /// Parameters a page collects to hand on to the next page of its flow.
        /// </summary>
        public INavigationParameters ViewParameters { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool OpenIsBusy
        {
            get => _openIsBusy;
            set => SetProperty(ref _openIsBusy, value);
        }

        public bool CanGoBack
        {
            get => _canGoBack;
            set => SetProperty(ref _canGoBack, value);
        }

        public bool IsInternetAvailable => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // SetProperty returns false when the value is unchanged, so IsActiveChanged fires
                // only on a real change.
                if (SetProperty(ref _isActive, value))
                {
                    RaiseIsActiveChanged();
                }
            }
        }

        public ICommand NotificationPageCommand { get; }

        public int NotificationCount
        {
            get => _notificationCount;
            set => SetProperty(ref _notificationCount, value);
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual async void OnAppearing()
        {
            // Exceptions are caught inside the awaited method, so none escape this async void
            // handler.
            await UpdateNotificationCountAsync();
        }

        public virtual void OnDisappearing()
        {
        }

        public virtual void Destroy()
        {
            // Overrides must call this base method so the handler added in the constructor is
            // removed.
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
        }

        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The parameters that rebuild this page when the notifications list hands back to it.
        /// </summary>
        protected virtual NavigationParameters UpdatePageNavigationParameters()
        {
            return new NavigationParameters();
        }

        protected virtual void OnConnectivityChanged(IEnumerable<ConnectionProfile> connectionProfiles, NetworkAccess access)
        {
        }

        /// <summary>
        /// Runs the action unless one under the same name is still running, so a double tap does
        /// not run it twice.
        /// </summary>
        protected async Task ExecuteTaskInLockAsync(Func<Task> action, string lockName = null)
        {
            // The default name is the runtime type's full name, so every default-named action of
            // one view model shares a single lock; the bell command uses it too.
            lockName = lockName ?? GetType().FullName;
            lock (_runningTasks)
            {
                // Add returns false when the name is taken. The call then returns at once, without
                // running the action or waiting for the one in progress.
                if (!_runningTasks.Add(lockName))
                {
                    return;
                }
            }

            try
            {
                await action();
            }
            finally
            {
                // Removal sits in finally so a throwing action still frees the name; the exception
                // itself still reaches the caller.
                lock (_runningTasks)
                {
                    _runningTasks.Remove(lockName);
                }
            }
        }

        protected void ShowDialog(string name, IDialogParameters parameters = null, Action<IDialogResult> callback = null)
        {
            CoreServices.Dialog.ShowDialog(name, parameters, callback);
        }

        protected async Task LogExceptionWithAlert(Exception ex, string pageName, string userName = null)
        {
            var properties = new Dictionary<LogEventPropertyType, string>();
            // The UserName property is sent only when a non-empty name is given; the alert follows
            // the log in every case.
            if (!string.IsNullOrEmpty(userName))
            {
                properties[LogEventPropertyType.UserName] = userName;
            }

            Logger.LogException(ex, properties);
            await PageDialogs.DisplayAlertAsync(Strings.Error, Strings.AnErrorOccurredMessage, Strings.OK);
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // IsInternetAvailable is computed, so binding targets only learn of a change through
            // this explicit raise.
            RaisePropertyChanged(nameof(IsInternetAvailable));
            OnConnectivityChanged(e.ConnectionProfiles, e.NetworkAccess);
        }

        /// <summary>
        /// Shows the member's unread notifications on the header bell; needs a logged-in member
        /// and the server.
        /// </summary>
        private async Task UpdateNotificationCountAsync()
        {
            // When any check fails, NotificationCount keeps its previous value; a failed fetch
            // below also leaves it unchanged.
            if (UserSession.UserProfile == null || !IsInternetAvailable || !UserSession.IsConnected)
            {
                return;
            }

            try
            {
                NotificationCount = await CoreServices.NotificationService.FetchNotificationCountAsync(UserSession.AppRelease,
                    UserSession.ConnectionToken, UserSession.UserProfile.MemberID);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// A root page of a tab keeps its place under the notifications list; any other page is
        /// replaced by it and rebuilt from UpdatePageNavigationParameters on the way back.
        /// </summary>
        private async Task OpenNotificationsAsync()
        {
            var segments = Navigation.GetNavigationUriPath().Split('/');
            var pageName = segments.Last();
            // Example: /NavigationPage/HomePage splits into "", NavigationPage and HomePage, so
            // the second-to-last segment is NavigationPage and the page is a root.
            // /NavigationPage/HomePage/DetailPage has HomePage there instead, so it is not a root.
            // A path with no slash gives one segment and counts as a root.
            var isRootPage = segments.Length < 2 || segments[segments.Length - 2] == "NavigationPage";
            var parameters = UpdatePageNavigationParameters();
            parameters.Add("IsRootPage", isRootPage);
            parameters.Add("PageName", pageName);
            // A root page pushes the list on top of itself. Any other page goes up one level with
            // ../ so the list takes its place.
            await Navigation.NavigateAsync(isRootPage ? "NotificationListPage" : "../NotificationListPage", parameters);
        }
    }
}
