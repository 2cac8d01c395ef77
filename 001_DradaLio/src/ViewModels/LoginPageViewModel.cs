/*
 * Runs the login screen. It connects to the server when the page appears or the network returns,
 * may log in with saved credentials, and handles manual sign-in. Connect sets IsServerConnected;
 * when the connection succeeded and a saved login exists, it loads the saved credentials into
 * UserName and Password and calls BasicLogin. BasicLogin maps the server's return code to three
 * outcomes. A single member is stored on the session, its data is downloaded and MainPage opens;
 * several members lead to ExtendedLoginPage; anything else shows an alert and clears saved
 * credentials. While a login runs, the busy and visibility flags hide the buttons, and a finally
 * block restores them.
 */
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Net.Http;
using DradaLio.StaticExtensions;
using System;
using DradaLio.Models;
using DradaLio.Models.Api;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        #region Fields/constructor
        /// <summary>
        /// Filled only on a single-member login, from the response, and then copied into the
        /// session profile.
        /// </summary>
        public MemberListDetails CurrentMemberFromDB;
        private readonly ISavedLoginService _savedLoginService;
        private readonly IUserProfileDataStore _userProfileData;
        /// <summary>
        /// Return codes that BasicLogin switches on. Any code other than 0 or 1 is handled like -1.
        /// </summary>
        private const int _loginSucceededOneMember = 0;
        private const int _loginSucceededMultipleMembers = 1;
        private const int _invalidLoginCredentials = -1;
        public string _versionNum;

        public LoginPageViewModel(ICoreServices coreServices, ISavedLoginService savedLoginService, IUserProfileDataStore userProfileData,
            IAppMessaging appMessagingService)
            : base(coreServices)
        {
            Title = "Login";
            _savedLoginService = savedLoginService;
            _userProfileData = userProfileData;
            _appMessagingService = appMessagingService;

            LoginVisible = true;
            SignUpVisible = true;

            VersionNum = $"Version: {AppInfo.Version}";
            AdjustLoginHeaderImageSize();

            // CanLogIn is checked again whenever an observed property raises a change, so the
            // button turns on once there is internet, a server connection and non-blank
            // credentials. The command passes true for automatic, as Connect does.
            LogInCommand = new DelegateCommand(async () => { await BasicLogin(true); }, CanLogIn)
                .ObservesProperty(() => UserName)
                .ObservesProperty(() => Password)
                .ObservesProperty(() => IsInternetAvailable)
                .ObservesProperty(() => IsServerConnected);

            OpenTermsCommand = new DelegateCommand(async () => { await OpenTerms(); });
            SignUpCommand = new DelegateCommand(async () => { await SignUp(); });
            ForgottenPasswordCommand = new DelegateCommand(async () => { await ForgotPassword(); });
        }

        /// <summary>
        /// Example: a display height of 1920 picks the full image at 480. A height of 800 or less
        /// picks the cropped image at 150.
        /// </summary>
        private void AdjustLoginHeaderImageSize()
        {
            if (DeviceDisplay.MainDisplayInfo.Height > 800)
            {
                LoginHeaderImg = "LoginHeader.jpg";
                LoginHeaderImgHeight = 480;
            }
            else
            {
                LoginHeaderImg = "LoginHeaderCropped.jpg";
                LoginHeaderImgHeight = 150;
            }
        }

        public int _loginHeaderImgHeight;
        public int LoginHeaderImgHeight
        {
            get { return _loginHeaderImgHeight; }
            set { SetProperty(ref _loginHeaderImgHeight, value); }
        }

        public string _loginHeaderImg;
        public string LoginHeaderImg
        {
            get { return _loginHeaderImg; }
            set { SetProperty(ref _loginHeaderImg, value); }
        }

        public string VersionNum
        {
            get { return _versionNum; }
            set { SetProperty(ref _versionNum, value); }
        }
        #endregion

        #region Bindable Properties
        private bool _openIsBusy;
        private bool _loginVisible;
        private bool _signUpVisible;

        public bool LoginVisible
        {
            get => _loginVisible;
            set => SetProperty(ref _loginVisible, value);
        }

        public bool SignUpVisible
        {
            get => _signUpVisible;
            set => SetProperty(ref _signUpVisible, value);
        }

        public bool OpenIsBusy
        {
            get => _openIsBusy;
            set => SetProperty(ref _openIsBusy, value);
        }

        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        private string _password;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        private bool _isServerConnected;
        public bool IsServerConnected
        {
            get => _isServerConnected;
            set => SetProperty(ref _isServerConnected, value);
        }

        /// <summary>
        /// Set back to false in BasicLogin's finally block and whenever no saved login exists.
        /// </summary>
        private bool _isHiddenForAutoLogin;
        public bool IsHiddenForAutoLogin
        {
            get => _isHiddenForAutoLogin;
            set => SetProperty(ref _isHiddenForAutoLogin, value);
        }

        private readonly IAppMessaging _appMessagingService;
        #endregion

        #region Commands
        public ICommand LogInCommand { get; }

        public ICommand OpenTermsCommand { get; }

        public ICommand SignUpCommand { get; }

        public ICommand ForgottenPasswordCommand { get; }
        #endregion

        #region Overrides
        /// <summary>
        /// Connect finishes before the flag is cleared. With a saved login, clearing is left to
        /// BasicLogin's finally block.
        /// </summary>
        public override async void OnAppearing()
        {
            bool autoLogin = await _savedLoginService.AnySavedUserLoginAsync();
            await Connect(autoLogin);

            if (!autoLogin)
            {
                IsHiddenForAutoLogin = false;
            }

            base.OnAppearing();
        }
        #endregion

        #region Methods

        /// <summary>
        /// An HttpRequestException counts as being offline and only shows an alert. Other errors
        /// are logged with an alert that names the current user.
        /// </summary>
        private async Task Connect(bool automaticLogin = false)
        {
            try
            {
                ConnectResult connectResult = await UserSession.ConnectAsync();

                // Set before any auto-login, so CanLogIn inside BasicLogin sees the new state.
                IsServerConnected = UserSession.IsConnected;

                // Auto-login runs only when both hold: the connection succeeded and the caller
                // found a saved login.
                if (connectResult == ConnectResult.ConnectSucceeded & automaticLogin)
                {
                    var credentials = await _savedLoginService.GetCredentialsAsync();
                    UserName = credentials.Username;
                    Password = credentials.GetPassword();
                    await BasicLogin(true);
                }
            }
            catch (HttpRequestException)
            {
                await PageDialogs.DisplayAlertAsync(Strings.OfflineMode, "Please try again when you come back online", Strings.OK);
            }
            catch (Exception ex)
            {
                await LogExceptionWithAlert(ex, "LoginPage", UserName);
            }
        }

        private async Task BasicLogin(bool automatic = false)
        {
            // A call while IsBusy is true, or while CanLogIn is false, returns at once, which
            // stops overlapping attempts.
            if (!IsBusy && CanLogIn())
            {
                try
                {
                    OpenIsBusy = true;
                    LoginVisible = false;
                    SignUpVisible = false;
                    IsBusy = true;
                    var loginResponse = await UserSession.BasicLoginAsync(UserName, Password);
                    BasicLoginResponse basicLoginResponse = loginResponse.Item2;

                    // Read before the outcome is known, so a failure can show the automatic-login
                    // message instead of the server's.
                    bool anySavedUserLogin = await _savedLoginService.AnySavedUserLoginAsync();

                    if (basicLoginResponse.ReturnCode == _loginSucceededOneMember)
                    {
                        // A household id string that is not numeric becomes 0 before it is used as
                        // the analytics user id.
                        int hholdIDObfuscated = int.TryParse(basicLoginResponse.hholdIDObfuscated, out hholdIDObfuscated) ? hholdIDObfuscated : 0;
                        UserSession.UserProfile.HouseHoldIDObfuscated = hholdIDObfuscated;
                        Plugin.FirebaseAnalytics.CrossFirebaseAnalytics.Current.SetUserId(UserSession.UserProfile.HouseHoldIDObfuscated.ToString());
                        Plugin.FirebaseAnalytics.CrossFirebaseAnalytics.Current.SetUserProperty("Environment", UserSession.Environment);
                        // For example, "DradaLio.ViewModels.LoginPageViewModel" becomes
                        // "Login-Page".
                        string screenName = this.ToString().Replace("DradaLio.ViewModels.", string.Empty).Replace("PageViewModel", "-Page");
                        string className = this.ToString();
                        Plugin.FirebaseAnalytics.CrossFirebaseAnalytics.Current.LogEvent("SCREEN_VIEW", new Plugin.FirebaseAnalytics.Parameter("pageName", screenName),
                            new Plugin.FirebaseAnalytics.Parameter("className", className));
                    }


                    // Called for every return code, before the switch, with the profile as it
                    // stands at that point.
                    await _appMessagingService.ShouldNotificationTokenBeReRegisteredAsync(basicLoginResponse.ReturnCode, UserSession.UserProfile);

                    switch (basicLoginResponse.ReturnCode)
                    {
                        case _loginSucceededOneMember:
                            CurrentMemberFromDB = new MemberListDetails();

                            CurrentMemberFromDB.Reference = basicLoginResponse.MemberID;
                            CurrentMemberFromDB.RequestsAvailable = basicLoginResponse.RequestsAvailable;
                            CurrentMemberFromDB.memberContact = basicLoginResponse.MemberContact;
                            CurrentMemberFromDB.Name = basicLoginResponse.MemberName;

                            // The member id goes on the profile before the downloads below;
                            // ImproveTrainingPageViewModel also reads
                            // UserSession.UserProfile.MemberID later.
                            UserSession.UserProfile.MemberID = CurrentMemberFromDB.Reference;
                            UserSession.UserProfile.MemberName = CurrentMemberFromDB.Name;

                            // Today's local date, formatted as year-month-day, is passed to the
                            // weekly food request.
                            string date = DateTime.Now.ToString("yyyy-MM-dd");
                            await UserSession.WeeklyFoodInfo(CurrentMemberFromDB.Reference, date);
                            await UserSession.DownloadActiveAteQuestions(CurrentMemberFromDB.Reference, false);
                            await UserSession.DownloadActiveAteQuestionsEnd(CurrentMemberFromDB.Reference, false);
                            await UserSession.UpdateActiveAteCurrentWeek(CurrentMemberFromDB.Reference.ToString());
                            await UserSession.DownloadHealthyHabits();
                            // The leading slash makes Prism reset the navigation stack, and this
                            // runs only after all the downloads above have finished.
                            await Navigation.NavigateAsync("/MainPage");

                            break;
                        case _loginSucceededMultipleMembers:
                            await Navigation.NavigateAsync("/ExtendedLoginPage");
                            break;
                        case _invalidLoginCredentials:
                        default:
                            string title = Strings.LoginFailed;
                            // The server message is trimmed. When a saved login exists, it is
                            // replaced by the automatic-login title and body.
                            string body = basicLoginResponse.ShowMessage.Trim();

                            if (anySavedUserLogin)
                            {
                                title = Strings.LoginFailedAutomaticTitle;
                                body = Strings.LoginFailedAutomaticBody;
                            }

                            await PageDialogs.DisplayAlertAsync(title, body, Strings.OK);
                            // Clearing saved credentials and the password means the failed values
                            // are not kept for the next attempt.
                            _savedLoginService.ClearSavedCredentials();
                            Password = string.Empty;
                            break;
                    }

                    // After an attempt flagged automatic, marks the profile as having a saved
                    // login. The local store is written only when the flag changes.
                    if (UserSession.UserProfile != null & automatic && UserSession.UserProfile.HasSavedLogin == false)
                    {
                        UserSession.UserProfile.HasSavedLogin = true;
                        await _userProfileData.UpdateAsync(UserSession.UserProfile);
                    }
                }
                catch (Exception ex)
                {
                    // On any exception, the saved credentials are cleared if this user name has a
                    // saved login.
                    await LogExceptionWithAlert(ex, "LoginPage", UserName);

                    bool savedLogin = await _savedLoginService.HasSavedUserLoginAsync(UserName);

                    if (savedLogin)
                    {
                        _savedLoginService.ClearSavedCredentials();
                    }
                }
                finally
                {
                    // Runs after every attempt, success or failure, so the form and buttons are
                    // shown again.
                    IsBusy = false;
                    OpenIsBusy = false;
                    LoginVisible = true;
                    SignUpVisible = true;
                    IsHiddenForAutoLogin = false;
                }
            }
        }

        private bool CanLogIn()
        {
            // A blank or whitespace-only user name or password turns login off; for example, a
            // password of three spaces.
            return IsInternetAvailable && IsServerConnected && !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password);
        }

        private async Task OpenTerms()
        {
            await Browser.OpenAsync(Strings.ExternalLinkTermsAndConditions, BrowserLaunchMode.SystemPreferred);
        }

        private async Task SignUp()
        {
            await Browser.OpenAsync(Strings.ExternalLinkSignUp, BrowserLaunchMode.SystemPreferred);
        }

        private async Task ForgotPassword()
        {
            await Browser.OpenAsync(Strings.ForgottenPasswordLink, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// Reads Connectivity.NetworkAccess directly. When internet returns, it sets
        /// IsServerConnected to true, which Connect then replaces with the session's state, and
        /// retries auto-login as OnAppearing does. Losing internet turns the login command off
        /// through IsServerConnected.
        /// </summary>
        protected override async void OnConnectivityChanged(IEnumerable<ConnectionProfile> connectionProfiles, NetworkAccess access)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(Strings.OnlineMode, Strings.OnlineModeMsg, Strings.OK);

                IsServerConnected = true;
                bool autoLogin = await _savedLoginService.AnySavedUserLoginAsync();
                await Connect(autoLogin);

                if (!autoLogin)
                {
                    IsHiddenForAutoLogin = false;
                }
            }
            else
            {
                IsServerConnected = false;
                await PageDialogs.DisplayAlertAsync(Strings.OfflineMode, Strings.OfflineModeMsg, Strings.OK);
            }
        }
        #endregion
    }
}
