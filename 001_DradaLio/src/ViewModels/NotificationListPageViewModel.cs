/*
 * Shows the member's notifications and lets the member open one or go back to the page they came
 * from. Forward navigation records whether the page was opened as root, the previous page's name
 * and every other parameter. Each navigation, forward or back, then reloads the list through the
 * notification service, but only when internet and the server session are both available. Loading
 * and pull-to-refresh share one busy guard, and every command runs inside ExecuteTaskInLockAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.StaticExtensions;
using Prism;
using Prism.Commands;
using Prism.Navigation;

namespace DradaLio.ViewModels
{
    public class NotificationListPageViewModel : ViewModelBase
    {
        private const int _getNotificationsSucceeded = 0;

        private bool _isNavigatedFromRootPage;
        private string _previousPage;

        private ObservableCollection<Notification> _notifications = new ObservableCollection<Notification>();
        private bool _isServerConnected;
        private bool _isRefreshing;
        /// <summary>
        /// Holds the incoming parameters other than PageName and IsRootPage, so
        /// NavigateFromNotificationsAsync can hand them back to the previous page.
        /// </summary>
        NavigationParameters lastpagenavParams = new NavigationParameters();

        public NotificationListPageViewModel(ICoreServices coreServices)
            : base(coreServices)
        {
        }

        public ICommand GoBackCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                {
                    await ExecuteTaskInLockAsync(async () =>
                    {
                        await NavigateFromNotificationsAsync();
                    });
                });
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Back navigation keeps the origin recorded earlier; only forward navigation reads the
            // parameters again.
            if (parameters.GetNavigationMode() != NavigationMode.Back)
            {
                base.OnNavigatedTo(parameters);

                if (parameters.ContainsKey("IsRootPage"))
                {
                    // A missing or unparsable value leaves the flag false, so leaving the page
                    // then navigates to PageName.
                    bool.TryParse(parameters["IsRootPage"].ToString(), out _isNavigatedFromRootPage);
                }

                if (parameters.ContainsKey("PageName"))
                {
                    _previousPage = parameters["PageName"].ToString();
                }

                // Entries are added to the same collection on every forward navigation to this
                // instance.
                foreach (var keyValue in parameters)
                {
                    if (keyValue.Key != "PageName" && keyValue.Key != "IsRootPage")
                    {
                        lastpagenavParams.Add(keyValue.Key, keyValue.Value);
                    }
                }
            }

            // Also runs on back navigation, so returning from a message reloads the list without
            // forcing a refresh.
            await LoadNotificationList();
        }

        public ObservableCollection<Notification> Notifications
        {
            get => _notifications;
            set => SetProperty(ref _notifications, value);
        }

        public bool IsServerConnected
        {
            get => _isServerConnected;
            set => SetProperty(ref _isServerConnected, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ICommand OpenMessageCommand
        {
            get
            {
                return new DelegateCommand<object>(async (notificationId) =>
                {
                    await ExecuteTaskInLockAsync(async () =>
                    {
                        await OpenMessageAsync(notificationId);
                    });
                });
            }
        }

        #region RefreshNotificationsCommand

        private bool _offlineOrErrorStatusBarVisible;
        private string _statusBarText;
        private string _statusBarTextColor;
        private string _statusBarBackgroundColor;

        /// <summary>
        /// A new command is created on each get. ObservesProperty raises CanExecuteChanged whenever
        /// one of the three observed properties changes.
        /// </summary>
        public ICommand RefreshNotificationsCommand
        {
            get
            {
                return new DelegateCommand(async () =>
                     {
                         await ExecuteTaskInLockAsync(async () =>
                         {
                             await RefreshNotificationList();
                         });
                     }).ObservesProperty(() => IsInternetAvailable)
                       .ObservesProperty(() => IsServerConnected)
                       .ObservesProperty(() => IsRefreshing);
            }
        }

        /// <summary>
        /// The finally block clears IsRefreshing even if loading throws, so the refresh indicator
        /// always stops.
        /// </summary>
        private async Task RefreshNotificationList()
        {
            try
            {
                IsRefreshing = true;

                await LoadNotificationList(forceRefresh : true);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        #endregion

        private async Task LoadNotificationList(bool forceRefresh = false)
        {
            // A load is skipped while another one is running or when offline, and the current list
            // then stays as it is.
            if (!IsBusy && CanGetNotificationList())
            {
                try
                {
                    IsBusy = true;

                    var notifications = await CoreServices.NotificationService.FetchNotificationsAsync(UserSession.AppRelease,
                        UserSession.ConnectionToken, UserSession.UserProfile.MemberID, forceRefresh);

                    // Clearing and refilling the same collection keeps bindings on the current
                    // instance. If the fetch throws, the list is left untouched, because the
                    // exception comes before Clear.
                    Notifications.Clear();

                    Notifications.AddRange(notifications);
                }
                catch (Exception e)
                {
                    await LogExceptionWithAlert(e, "NotificationListPage");
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        private bool CanGetNotificationList()
        {
            // Copies the session's connection state into IsServerConnected as a side effect, which
            // also notifies the refresh command.
            IsServerConnected = UserSession.IsConnected;

            return IsInternetAvailable && IsServerConnected;
        }

        #region Navigation
        public async Task NavigateFromNotificationsAsync()
        {
            // A page opened as root simply goes back. Otherwise the relative path replaces this
            // page with the recorded one (PageName "HomePage" gives "../HomePage"), passing the
            // saved parameters when there are any.
            if (_isNavigatedFromRootPage)
            {
                await Navigation.GoBackAsync();
            }
            else
            {
                if (lastpagenavParams.Keys.Any())
                {
                    await Navigation.NavigateAsync($"../{_previousPage}", lastpagenavParams);
                }
                else
                {
                    await Navigation.NavigateAsync($"../{_previousPage}");
                }
            }
        }

        /// <summary>
        /// Accepts any object whose string form parses as an int, such as 42 or "42", and passes it
        /// on as NotificationId. Null or non-numeric input does nothing.
        /// </summary>
        private async Task OpenMessageAsync(object input)
        {
            if (input == null)
            {
                return;
            }

            if (!int.TryParse(input.ToString(), out var id))
            {
                return;
            }

            await Navigation.NavigateAsync("NotificationMessagePage",
                new NavigationParameters
                {
                    { "NotificationId", id }
                });
        }

        #endregion
    }
}
