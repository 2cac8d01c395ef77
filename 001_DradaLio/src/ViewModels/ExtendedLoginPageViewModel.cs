/*
 * Drives the member-picker step of sign-in on accounts with several members. The constructor fills
 * the list from the session profile; each tap records the tapped member's reference and shows the
 * continue button, and continuing navigates to the PIN page with that reference under the
 * "CurrentMemberRef" key. Sign-out asks for confirmation, saves the profile locally, clears saved
 * credentials when present, logs out on the server when online, and resets navigation to the login
 * page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using Xamarin.Essentials.Interfaces;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class ExtendedLoginPageViewModel : ViewModelBase
    {
        private ObservableCollection<MemberListDetails> _membersList = new ObservableCollection<MemberListDetails>();
        public ObservableCollection<MemberListDetails> MembersList
        {
            get => _membersList;
            set => SetProperty(ref _membersList, value);
        }
        private bool _memberChosenBtnVisible;
        private bool _pinEnteredBtnVisible;
        /// <summary>
        /// Reference of the most recently tapped member as text; null until the first tap, in which
        /// case MemberChosen sends null to the PIN page.
        /// </summary>
        private string CurrentMemberRef;
        private readonly ILocalDatabase _localDatabase;
        private readonly ISavedLoginService _loginService;
        private int FirstTimeEventCounter;
        private int EventCounter;

        public ExtendedLoginPageViewModel(ICoreServices coreServices, ILocalDatabase localDatabase,
            ISavedLoginService loginService) : base(coreServices)
        {
            Title = "Who are you?";
            Description = "There are multiple users on this account, select who you are to continue. ";
            // Runs before the injected services are stored; it uses only UserSession, so anything
            // added here that needs them requires moving the assignments above it.
            PopulateMemberList();

            MemberChosenCommand = new DelegateCommand(() => MemberChosen());
            MemberSelectedCommand = new DelegateCommand<object>((e) => MemberSelected(e));
            // The PIN button shares this same command instance, so it also navigates to the PIN
            // page rather than submitting a PIN.
            PinEnteredCommand = MemberChosenCommand;
            MemberChosenBtnVisible = false;
            PinEnteredBtnVisible = false;
            PinEnteredBtnEnabled = false;
            FirstTimeEventCounter = 0;
            EventCounter = 0;


            _localDatabase = localDatabase;
            _loginService = loginService;

            SignOutCommand = new DelegateCommand(async () => await SignOut());
        }

        public string Description { get; private set; }
        public bool MembersListVisible { get; private set; }
        public bool PinEnteredBtnEnabled { get; private set; }
        public ICommand MemberChosenCommand { get; }
        public ICommand MemberSelectedCommand { get; }
        public ICommand PinEnteredCommand { get; }
        public ICommand SignOutCommand { get; }

        public bool PinEnteredBtnVisible
        {
            get => _pinEnteredBtnVisible;
            set => SetProperty(ref _pinEnteredBtnVisible, value);
        }

        public bool MemberChosenBtnVisible
        {
            get => _memberChosenBtnVisible;
            set => SetProperty(ref _memberChosenBtnVisible, value);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void PopulateMemberList()
        {
            MembersListVisible = true;
            MembersList.Clear();

            // A null MemberList makes this foreach throw, and the exception leaves the
            // constructor.
            foreach (var member in UserSession.UserProfile.MemberList)
            {
                MembersList.Add(member);
            }
        }

        private async Task MemberChosen()
        {
            var parameters = new NavigationParameters
            {
                {"CurrentMemberRef", CurrentMemberRef}
            };
            await Navigation.NavigateAsync("ExtendedLoginPinPage", parameters);
        }

        /// <summary>
        /// Which taps change the selection follows from the two counters. The first tap always sets
        /// it and zeroes EventCounter. After that, every tap sets it: the 2nd sets it (EventCounter
        /// 1), the 3rd sets it and resets the counter (2 -&gt; 0), the 4th sets it, and so on.
        /// </summary>
        private void MemberSelected(object id)
        {
            // The command parameter is turned into text, so a numeric member reference becomes its
            // digit string for the navigation parameter.
            var member_id = Convert.ToString(id);
            MemberChosenBtnVisible = true;
            FirstTimeEventCounter = FirstTimeEventCounter + 1;
            EventCounter = EventCounter + 1;

            if (FirstTimeEventCounter == 1)
            {

                CurrentMemberRef = member_id;
                EventCounter = 0;
            }
            else
            {
                if (EventCounter == 1) //prevent double tap and wrong value
                {
                    CurrentMemberRef = member_id;
                }
                else
                {
                    CurrentMemberRef = member_id;
                    EventCounter = 0;
                }
            }
        }

        public async Task SignOut()
        {
            try
            {
                var result = await PageDialogs.DisplayActionSheetAsync(Resources.Strings.AreYouSure, Resources.Strings.Cancel, Resources.Strings.SignOut);
                // Cancel, dismissing the sheet or any other choice returns something other than
                // the SignOut text, and nothing changes.
                if (result != Resources.Strings.SignOut)
                    return;

                // Started at once on the thread pool so the local save and credential clearing run
                // alongside the network logout below.
                var clearDataTask = Task.Run(async () =>
                {
                    await _localDatabase.Connection.UpdateAsync(UserSession.UserProfile);
                    if (UserSession.UserProfile.HasSavedLogin)
                    {
                        _loginService.ClearSavedCredentials();
                    }
                });

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var logoutTask = CoreServices.UserSession.LogOutAsync();
                    // WhenAll waits for both; if either faults, the exception surfaces here,
                    // logging and navigation are skipped and the catch logs it.
                    await Task.WhenAll(clearDataTask, logoutTask);

                    // Every result other than LogoutResult.Failed is logged as a success.
                    var status = logoutTask.Result == LogoutResult.Failed ? LogEventType.LogoutFailed : LogEventType.LogoutSuccess;

                    Logger?.LogEvent(status, LogSeverityLevel.Information);
                }
                else
                {
                    // Offline, no server logout is attempted; a failed logout is logged and only
                    // the local cleanup is awaited.
                    Logger?.LogEvent(LogEventType.LogoutFailed, LogSeverityLevel.Information);
                    await clearDataTask;
                }



                // The absolute path starting with '/' replaces the whole navigation stack, so Back
                // cannot return to this member picker.
                await Navigation.NavigateAsync("/NavigationPage/LoginPage");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
