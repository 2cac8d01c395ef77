/*
 * Runs the home page: its commands switch tabs, open the order site or push the contact page, and
 * an event-aggregator subscription lets other code trigger the same actions by card. The
 * constructor builds a greeting from the member's first name and shows the welcome dialog when the
 * relevant seen flag is false. Each navigation to the page may register the push-notification
 * token for every member reference, gated on platform and saved preferences; on iOS registration
 * waits for an approval message that Destroy unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Logging;
using Plugin.FirebaseAnalytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class HomePageViewModel : ViewModelBase
    {
  
        public string Greetings { get; }
        public ICommand OpenYourMenuCommand { get; }
        public ICommand OpenWeightTrackingCommand { get; }
        public ICommand OpenOrderNowCommand { get; }
        public ICommand OpenContactUsCommand { get; }
        public ICommand OpenActiveAteCommand { get; }

        private readonly string _memberName;
        private readonly IAppMessaging _appMessaging;

        public HomePageViewModel(ICoreServices coreServices, IAppMessaging appMessaging) :
            base(coreServices)
        {
            // Prism's event aggregator calls HandleInvokeHomePageCardEvent with the card value
            // whenever any publisher raises this event.
            Events.GetEvent<HomePageCardOpenRequestedEvent>().Subscribe(HandleInvokeHomePageCardEvent);

            OpenYourMenuCommand = new DelegateCommand(async () => await OpenYourMenu());
            OpenWeightTrackingCommand = new DelegateCommand(async () => await OpenWeightAndActiveAteTracking());
            OpenOrderNowCommand = new DelegateCommand(async () => await OpenOrderNow());
            OpenContactUsCommand = new DelegateCommand(async () => await OpenContactUs());
            OpenActiveAteCommand = new DelegateCommand(async () => await OpenActiveAte());

            _memberName = UserSession.UserProfile.MemberName;
            // Keeps only the text before the first space, so a two-word name yields the first
            // word; a null, empty or blank name uses the fixed fallback.
            _memberName = string.IsNullOrWhiteSpace(_memberName) ? "John" : _memberName.Split(' ')[0];
            Greetings = $"Hi, {_memberName}!";

            // Multi-member profiles read the welcome flag from the current member's details;
            // single-member profiles use the profile's own flag.
            if (UserSession.UserProfile.IsMultiMemberProfile())
            {
                if (!UserSession.UserProfile.GetCurrentMemberDetailForName().HasSeenWelcome)
                {
                    ShowDialog("WelcomePageDialogView");
                }
            }
            else
            {
                if (!UserSession.UserProfile.HasSeenWelcome)
                {
                    ShowDialog("WelcomePageDialogView");
                }
            }

            _appMessaging = appMessaging;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // A null MemberList counts as empty; the current MemberID is added too, and Distinct
            // at registration drops it when it is already listed.
            var memberIds = (UserSession.UserProfile.MemberList ?? new List<MemberListDetails>()).Select(e => e.Reference.ToString()).ToList();
            memberIds.Add(UserSession.UserProfile.MemberID.ToString());

            //ChECK PLAYSERVICES FOR ANDROID
            if (Device.RuntimePlatform == Device.Android && Preferences.Get("PlayServicesDisabled", false))
            {
                // Android with Play Services flagged unavailable skips registration entirely.
                return;
            }

            //ChECK Notification Approval
            if (Preferences.Get("IsNotificationTokenSaved", false))
            {
                // While this preference is true, later visits do nothing.
                return;
            }

            // On iOS without registration, permission is requested and the token is registered
            // only when a PushNotificationApproval message arrives; the subscription is keyed to
            // this instance.
            if (Device.RuntimePlatform == Device.iOS && !_appMessaging.IsRegisteredForNotifications())
            {
                await _appMessaging.RequestPermissionForPushNotificationsAsync();
                MessagingCenter.Subscribe<object>(this, "PushNotificationApproval", async (messaging) =>
                {
                    await _appMessaging.RegisterPushNotificationsTokenAsync(memberIds.Distinct());
                });

            }
            else if (_appMessaging.IsRegisteredForNotifications())
            {
                // Run on the thread pool without awaiting so navigation is not held up; failures
                // are only logged. An unregistered Android device takes neither branch.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await _appMessaging.RegisterPushNotificationsTokenAsync(memberIds.Distinct());
                    }
                    catch (System.Exception e)
                    {
                        Logger.LogException(e);
                    }
                });
            }
        }

        private async void HandleInvokeHomePageCardEvent(HomePageRequestableCard card)
        {
            // WeightTrackingCard and ActiveAteCard both select the tracking tab; order and contact
            // go through their commands, and an unlisted card does nothing.
            switch (card)
            {
                case HomePageRequestableCard.ShowMeMyMenuCard:
                    await OpenYourMenu();
                    break;
                case HomePageRequestableCard.WeightTrackingCard:
                    await OpenWeightAndActiveAteTracking();
                    break;
                case HomePageRequestableCard.ActiveAteCard:
                    await OpenWeightAndActiveAteTracking();
                    break;
                case HomePageRequestableCard.OrderNowCard:
                    OpenOrderNowCommand.Execute(null);
                    break;
                case HomePageRequestableCard.ContactUsCard:
                    OpenContactUsCommand.Execute(null);
                    break;
            }
        }


        public override void Destroy()
        {
            base.Destroy();
            // Only iOS subscribes to the approval message, so only iOS unsubscribes.
            if (Device.RuntimePlatform == Device.iOS)
                MessagingCenter.Unsubscribe<object>(this, "PushNotificationApproval");
        }

        private async Task<INavigationResult> OpenYourMenu()
        {
            // Prism's SelectTabAsync switches to the tab with this page name in the enclosing
            // tabbed page.
            return await Navigation.SelectTabAsync("MyMealsPage");
        }

        private async Task<INavigationResult> OpenWeightAndActiveAteTracking()
        {
            return await Navigation.SelectTabAsync("TrackingHomePage");
        }

        private async Task<INavigationResult> OpenActiveAte()
        {
            return await Navigation.SelectTabAsync("ActiveAteHomePage");
        }

        private async Task OpenOrderNow()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(Resources.Strings.OfflineMode, $"Please try again when you come back online", Resources.Strings.OK);
            }
            else
            {
                var loginUri = await CoreServices.UserSession.GetOrderNowUriWithAutoLoginToken();
                Device.OpenUri(loginUri);
            }
        }

        private async Task<INavigationResult> OpenContactUs()
        {
            return await Navigation.NavigateAsync("ContactUsPage");
        }
    }
}
