using System.Windows.Input;
using DradaLio.Services;
using Prism.Commands;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// The Tracking tab: its cards open weight tracking and the ActiveATE activity tracker.
    /// </summary>
    public class TrackingHomePageViewModel : ViewModelBase
    {
        public TrackingHomePageViewModel(ICoreServices coreServices) : base(coreServices)
        {
            OpenWeightTrackingCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => Navigation.NavigateAsync("WeightLossResultsPage")));
            OpenActiveAteCommand = new DelegateCommand(async () => await ExecuteTaskInLockAsync(() => Navigation.NavigateAsync("ActiveAteActivityTrackerResultsPage")));
        }

        public ICommand OpenWeightTrackingCommand { get; }

        public ICommand OpenActiveAteCommand { get; }

        /// <summary>
        /// Each time the tab shows, the header's bell counts the member's unread notifications.
        /// </summary>
        protected override async void RaiseIsActiveChanged()
        {
            base.RaiseIsActiveChanged();
            if (IsActive && UserSession.UserProfile != null)
            {
                NotificationCount = await CoreServices.NotificationService.FetchNotificationCountAsync(
                    UserSession.AppRelease, UserSession.ConnectionToken, UserSession.UserProfile.MemberID);
            }
        }
    }
}
