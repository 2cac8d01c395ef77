/*
 * Backs a welcome dialog. Its two buttons close the dialog and ask the home page, through an
 * event, to open either the menu card or the weight tracking card. When the dialog closes, it
 * records that the welcome was seen and persists the user profile. On a multi-member profile, the
 * current member is marked and saved. The profile-level flag is set only once every member in the
 * list has seen it.
 */
using System.Linq;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WelcomePageDialogViewModel : DialogViewModelBase
    {
        private readonly IUserProfileDataStore _userProfileDataStore;
        private readonly IMemberListDetailDataStore _memberListDetailData;

        public WelcomePageDialogViewModel(ICoreServices coreServices,
            IUserProfileDataStore userProfileDataStore,
            IMemberListDetailDataStore memberListDetailData) : base(coreServices)
        {
            _userProfileDataStore = userProfileDataStore;
            _memberListDetailData = memberListDetailData;
            OpenMenuCommand = new DelegateCommand(OpenMenu);
            OpenWeightTrackingCommand = new DelegateCommand(OpenWeightTracking);
        }

        public ICommand OpenMenuCommand { get; }
        public ICommand OpenWeightTrackingCommand { get; }

        /// <summary>
        /// async void lets the awaited saves run before base.OnDialogClosed, but callers cannot
        /// await the method's completion.
        /// </summary>
        public override async void OnDialogClosed()
        {
            if (UserSession.UserProfile.IsMultiMemberProfile())
            {
                var memberListDetails = UserSession.UserProfile.GetCurrentMemberDetailForName();
                memberListDetails.HasSeenWelcome = true;
                await _memberListDetailData.UpdateAsync(memberListDetails);
                // For example, with three members of whom two have seen the welcome, the profile
                // flag stays unset until the third closes the dialog.
                if (UserSession.UserProfile.MemberList.All(m => m.HasSeenWelcome))
                    UserSession.UserProfile.HasSeenWelcome = true;
            }
            else
            {
                UserSession.UserProfile.HasSeenWelcome = true;
            }

            // The profile is saved on both branches, including when only the member flag changed.
            await _userProfileDataStore.UpdateAsync(UserSession.UserProfile);
            base.OnDialogClosed();
        }

        private void OpenMenu()
        {
            // The dialog is closed first, and the card request is queued on the main thread
            // afterwards.
            CloseCommand.Execute();
            Device.BeginInvokeOnMainThread(() =>
                CoreServices.Events.GetEvent<HomePageCardOpenRequestedEvent>()
                    .Publish(HomePageRequestableCard.ShowMeMyMenuCard));
        }

        private void OpenWeightTracking()
        {
            CloseCommand.Execute();
            Device.BeginInvokeOnMainThread(() =>
                CoreServices.Events.GetEvent<HomePageCardOpenRequestedEvent>()
                    .Publish(HomePageRequestableCard.WeightTrackingCard));
        }
    }
}
