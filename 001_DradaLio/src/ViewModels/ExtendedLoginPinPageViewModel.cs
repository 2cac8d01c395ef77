/*
 * Handles the PIN step of multi-member sign-in for the member whose reference arrives under
 * "CurrentMemberRef". OnNavigatedTo loads that member from the member data store and sets the
 * wording for either creating a PIN or entering an existing one. CanLogInAsync is both the submit
 * command's can-execute check and the driver of the create-and-confirm flow, since the command
 * observes PinEntry. PinLogIn sends the reference and PIN to the extended-login API; on success it
 * updates analytics and the stored member, downloads the member's data through the session and
 * resets navigation to the main page, otherwise it shows an error.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using DradaLio.Services.Data;
using Newtonsoft.Json;
using Plugin.FirebaseAnalytics;
using Prism.Commands;
using Prism.Navigation;

namespace DradaLio.ViewModels
{
    public class ExtendedLoginPinPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Glyph strings for the two PIN step icons; CanLogInAsync compares PinCompletedIcon1 with
        /// the completed value to know the first entry was taken.
        /// </summary>
        private const string CompletedIconUnicode = "\uF058";
        private const string NotStartedIconUnicode = "\uF1CE";

        private readonly IMemberListDetailDataStore _memberListDetailDataStore;

        private ObservableCollection<MemberListDetails> _membersList = new ObservableCollection<MemberListDetails>();
        public ObservableCollection<MemberListDetails> MembersList
        {
            get => _membersList;
            set => SetProperty(ref _membersList, value);
        }
        private bool _memberChosenBtnVisible;
        private bool _pinEnteredBtnVisible;
        private string CurrentMemberRef;
        /// <summary>
        /// Replaced in OnNavigatedTo by the stored record; until that load finishes it is an empty
        /// instance.
        /// </summary>
        public MemberListDetails CurrentMemberFromDB;

        public ExtendedLoginPinPageViewModel(ICoreServices coreServices, IMemberListDetailDataStore memberListDetailDataStore) : base(coreServices)
        {
            // ObservesProperty re-evaluates CanLogInAsync whenever PinEntry raises a change, so
            // that method's side effects run on each edit, not only on tap.
            PinEnteredCommand = new DelegateCommand(async () => await PinLogIn(), CanLogInAsync)
                .ObservesProperty(() => PinEntry);

            MemberChosenBtnVisible = false;
            PinEnteredBtnVisible = false;
            PinErrorMsg = "Incorrect Pin";

            _memberListDetailDataStore = memberListDetailDataStore;

            CurrentMemberFromDB = new MemberListDetails();
        }

        private async Task PinLogIn()
        {
            // Checked again here; for a first-time PIN this repeats the confirm branch, which
            // still returns true while PinEntry equals FirstPin.
            if (CanLogInAsync())
            {
                OpenIsBusy = true;
                PinEnteredBtnVisible = false;
                // The first address of the current interfaces, or an empty string when none is
                // found.
                string iPAddress = NetworkHelper.GetIpAddressesOfCurrentInterNetworkInterfaces().FirstOrDefault() ?? string.Empty;

                ExtendedLoginResponse response = await Api.ExtendedLogin(new ExtendedLoginRequest()
                {
                    AppRelease = UserSession.AppRelease,
                    ConnectionToken = UserSession.ConnectionToken,
                    MemberRef = CurrentMemberRef,
                    MemberPIN = PinEntry,
                    IPAddress = iPAddress
                });

                if (response.ReturnCode == 0)
                {
                    // Household ID text that does not parse as an int leaves the profile value at
                    // 0, which is then sent to analytics as "0".
                    var isParsed = int.TryParse(response.hholdIDObfuscated, out var householdID);

                    UserSession.UserProfile.HouseHoldIDObfuscated = isParsed ? householdID : 0;

                    var analytics = CrossFirebaseAnalytics.Current;
                    analytics.SetUserId(UserSession.UserProfile.HouseHoldIDObfuscated.ToString());
                    analytics.SetUserProperty("Environment", UserSession.Environment);

                    // With the default ToString,
                    // "DradaLio.ViewModels.ExtendedLoginPinPageViewModel" becomes
                    // "ExtendedLoginPin-Page".
                    var pageName = this.ToString().Replace("DradaLio.ViewModels.", string.Empty)
                        .Replace("PageViewModel", "-Page");
                    // The full type name, sent as the className parameter beside the shortened
                    // page name.
                    var className = this.ToString();

                    var parameters = new[]
                    {
                        new Parameter("pageName", pageName),
                        new Parameter("className", className)
                    };

                    analytics.LogEvent("SCREEN_VIEW", parameters);
                }

                switch (response.ReturnCode)
                {
                    case 0:
                        if (IsFirstTimePin())
                        {
                            // Sets the stored record's status to the value IsFirstTimePin treats
                            // as an existing PIN once lower-cased and trimmed.
                            CurrentMemberFromDB.PinStatus = "Enter";
                        }
                        CurrentMemberFromDB.RequestsAvailable = response.RequestsAvailable;
                        CurrentMemberFromDB.memberContact = response.MemberContact;
                        await _memberListDetailDataStore.UpdateAsync(CurrentMemberFromDB);

                        // Today's local date as year, month and day joined by hyphens, sent with
                        // the member reference to fetch the week's food info.
                        string currentdate = DateTime.Now.ToString("yyyy-MM-dd");
                        await UserSession.WeeklyFoodInfo(CurrentMemberFromDB.Reference, currentdate);

                        UserSession.UserProfile.MemberID = CurrentMemberFromDB.Reference;
                        UserSession.UserProfile.MemberName = CurrentMemberFromDB.Name;

                        // Awaited one after another, so the main page opens only after every
                        // download has completed.
                        await UserSession.DownloadActiveAteQuestions(CurrentMemberFromDB.Reference, false);
                        await UserSession.DownloadActiveAteQuestionsEnd(CurrentMemberFromDB.Reference, false);
                        await UserSession.UpdateActiveAteCurrentWeek(CurrentMemberFromDB.Reference.ToString());
                        await UserSession.DownloadHealthyHabits();

                        await Navigation.NavigateAsync("/MainPage");
                        break;
                    // These four codes show the server's message; any other non-zero code shows
                    // whatever PinErrorMsg already holds, "Incorrect Pin" unless an earlier
                    // response replaced it.
                    case -2:
                    case -1:
                    case 1:
                    case 2:
                        PinErrorMsgVisible = true;
                        PinErrorMsg = response.ShowMessage;
                        break;
                    default:
                        PinErrorMsgVisible = true;
                        break;
                }
            }

            // Reached on every path, including a failed check and a completed navigation, so the
            // busy indicator clears and the button shows again.
            OpenIsBusy = false;
            PinEnteredBtnVisible = true;
        }

        public bool MembersListVisible { get; private set; }
        public ICommand MemberChosenCommand { get; }
        public ICommand MemberSelectedCommand { get; }
        public ICommand PinEnteredCommand { get; }

        public bool PinEnteredBtnVisible
        {
            get => _pinEnteredBtnVisible;
            set => SetProperty(ref _pinEnteredBtnVisible, value);
        }
        private string _pinCompletedIcon1;

        public string PinCompletedIcon1
        {
            get => _pinCompletedIcon1;
            set => SetProperty(ref _pinCompletedIcon1, value);
        }

        private string _pinCompletedIcon2;

        public string PinCompletedIcon2
        {
            get => _pinCompletedIcon2;
            set => SetProperty(ref _pinCompletedIcon2, value);
        }
        public bool MemberChosenBtnVisible
        {
            get => _memberChosenBtnVisible;
            set => SetProperty(ref _memberChosenBtnVisible, value);
        }
        private string _pinEntry;

        public string PinEntry
        {
            get => _pinEntry;
            set => SetProperty(ref _pinEntry, value);
        }

        private string _description;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }


        private string _pinErrorMsg;
        private string FirstPin;
        private string SecondPin;

        public string PinErrorMsg
        {
            get => _pinErrorMsg;
            set => SetProperty(ref _pinErrorMsg, value);
        }

        private bool _pinErrorMsgVisible;

        public bool PinErrorMsgVisible
        {
            get => _pinErrorMsgVisible;
            set => SetProperty(ref _pinErrorMsgVisible, value);
        }

        private bool _openIsBusy;

        public bool OpenIsBusy
        {
            get => _openIsBusy;
            set => SetProperty(ref _openIsBusy, value);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Same key the member picker sends; IsFirstTimePin later parses it with int.Parse, so
            // it must be numeric.
            CurrentMemberRef = parameters.GetValue<string>("CurrentMemberRef");

            // As an async void override, this load is not awaited by Prism.
            CurrentMemberFromDB = await _memberListDetailDataStore.GetOneAsync(CurrentMemberRef);
            Title = "Welcome, " + CurrentMemberFromDB.Name;

            if (IsFirstTimePin())
            {
                Description = "As this is your first app login, let’s create a 4 digit pin for quick sign in. ";
                PinCompletedIcon1 = NotStartedIconUnicode;
                PinCompletedIcon2 = NotStartedIconUnicode;
            }
            else
            {
                Description = "Please enter your 4 digit pin";
            }

            base.OnNavigatedTo(parameters);
        }

        #region Helper methods

        private bool IsFirstTimePin()
        {
            // True unless the profile's entry for this member has PinStatus "enter", ignoring case
            // and surrounding spaces. First throws when no member has the reference, and a null
            // PinStatus throws on ToLower.
            return UserSession.UserProfile.MemberList
                .Where(a => a.Reference.Equals(int.Parse(CurrentMemberRef))).First()
                .PinStatus.ToLower().Trim().Equals("enter") ? false : true;
        }

        private bool CanLogInAsync()
        {
            // Anything but exactly four characters returns false before any state changes, which
            // also covers the empty string set when the entry is cleared below.
            if (string.IsNullOrWhiteSpace(PinEntry) || PinEntry.Length != 4)
                return false;

            PinErrorMsgVisible = false;
            if (IsFirstTimePin() == false)
            {
                PinEnteredBtnVisible = true;
                return true;
            }

            // Creation trace: entering 1234 stores FirstPin 1234, marks step one and clears the
            // entry; entering 1234 again reaches the next branch and returns true; entering 1243
            // instead falls to the else, resets both icons and clears the entry, so the next four
            // characters start over as a new first PIN.
            if (PinCompletedIcon1 != CompletedIconUnicode)
            {
                PinCompletedIcon1 = CompletedIconUnicode;
                FirstPin = PinEntry;
                // Clearing raises PinEntry's change, which re-runs this method; the empty value
                // stops at the length check.
                PinEntry = string.Empty;
                Title = "Confirm Pin";
                Description = "Enter your pin one more time to make sure we've got it right. ";
            }
            else if (PinCompletedIcon1 == CompletedIconUnicode && PinEntry == FirstPin)
            {
                Title = "Perfect!";
                Description = "You're ready to go!";
                PinCompletedIcon2 = CompletedIconUnicode;
                PinEnteredBtnVisible = true;
                return true;
            }
            else
            {
                PinErrorMsgVisible = true;
                Title = "Let's try that again!";
                Description = "Enter a 4 digit code you would like to use as a pin.";
                PinCompletedIcon1 = NotStartedIconUnicode;
                PinCompletedIcon2 = NotStartedIconUnicode;
                PinEntry = string.Empty;
            }

            return false;
        }

        #endregion
    }
}
