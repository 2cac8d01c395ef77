/*
 * Backs a profile screen that shows the signed-in member's name, login and app version above a
 * fixed list of four menu buttons. The constructor builds each button's command, then adds the
 * buttons to the list. Signing out asks for confirmation and saves the user profile locally,
 * clearing saved credentials if any. When internet is available it also logs out on the server,
 * then logs the result and resets navigation to the login page. The other commands open the
 * contact or profile pages, open the privacy policy in the browser, or show the version and API
 * base URL in an alert.
 */
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class ProfilePageViewModel : ViewModelBase
    {
        public string _versionNum;
        private readonly ILocalDatabase _localDatabase;
        private readonly ISavedLoginService _loginService;
        private DelegateCommand _signOutCommand;
        private DelegateCommand _openContactUsCommand;
        private DelegateCommand _openMyProfileCommand;
        private DelegateCommand _openPrivacyPolicyCommand;
        public ApplicationSettings _applicationSettings;

        public System.Windows.Input.ICommand ShowDebugInfoCommand { get; }

        public ObservableCollection<ButtonModel> ButtonsList { get; } = new ObservableCollection<ButtonModel>();
        public bool ButtonsAreVisible { get; set; } = true;
        public bool NavigationBarIsVisible { get; set; } = true;

        public ProfilePageViewModel(
            ICoreServices coreServices,
            ILocalDatabase localDatabase,
            ISavedLoginService loginService,
            IApplicationSettings applicationSettings)
            : base(coreServices)
        {
            _localDatabase = localDatabase;
            _loginService = loginService;
            // The commands must exist before PopulateButtons runs below, because each ButtonModel
            // takes the command field's value at that moment and a later assignment would not
            // reach it.
            _signOutCommand = new DelegateCommand(async () => await SignOut());
            _openContactUsCommand = new DelegateCommand(OpenContactUsPage);
            _openMyProfileCommand = new DelegateCommand(OpenMyProfilePage);
            _openPrivacyPolicyCommand = new DelegateCommand(OpenPrivacyPolicy);
            ShowDebugInfoCommand = new DelegateCommand(async () => await ShowDebugInfo());
            // The cast ties this view model to the concrete ApplicationSettings, whose ApiBaseUrl
            // ShowDebugInfo reads; a different IApplicationSettings implementation would throw
            // InvalidCastException here.
            this._applicationSettings = (ApplicationSettings)applicationSettings;

            PopulateButtons();

            // With no session or profile, the null-conditional chain falls back to placeholder
            // text. Name and Email are get-only, so they are set once here and never raise change
            // notifications.
            Name = UserSession?.UserProfile?.MemberName ?? "John Doe";
            Email = UserSession?.UserProfile?.MemberLogin ?? "John.Doe@mail.example";
            // If AppInfo.Version is null, the concatenation still yields the bare "Version: "
            // prefix.
            VersionNum = "Version: " + AppInfo.Version?.ToString();
        }

        private void PopulateButtons()
        {
            // The order of the Add calls is the display order: My Profile, Contact Us, Privacy
            // Policy, Sign Out.
            var myProfileButton = new ButtonModel
            {
                Name = Resources.Strings.MyProfile,
                Description = Resources.Strings.MyProfileUpdateYourPersonalInfo,
                Icon = "\uF007",
                Command = _openMyProfileCommand,
                AccessibilityHelpText = Resources.Strings.MyProfileUpdateYourPersonalInfo,
            };
            ButtonsList.Add(myProfileButton);

            var contactUsButton = new ButtonModel
            {
                Name = Resources.Strings.ContactUs,
                Description = Resources.Strings.ContactUsDescription,
                Icon = "\uF0E0",
                Command = _openContactUsCommand,
                AccessibilityHelpText = Resources.Strings.ContactUsDescription,
            };
            ButtonsList.Add(contactUsButton);

            var privacyPolicyButton = new ButtonModel
            {
                Name = Resources.Strings.PrivacyPolicy,
                Description = Resources.Strings.ViewOurPrivacyPolicy,
                Icon = "\uF013",
                Command = _openPrivacyPolicyCommand,
                AccessibilityHelpText = Resources.Strings.ViewOurPrivacyPolicy + " " + Resources.Strings.AccessibilityThisOpenWebBrowser,
            };
            ButtonsList.Add(privacyPolicyButton);

            // The sign-out button is added last and is the only one of the four that sets
            // IsSeparatorVisible to false.
            var signOutButton = new ButtonModel
            {
                Name = Resources.Strings.SignOut,
                Description = Resources.Strings.SignOutOfYourAccount,
                Icon = "\uF52B",
                IsSeparatorVisible = false,
                Command = _signOutCommand,
                AccessibilityHelpText = Resources.Strings.SignOutOfYourAccount,
            };
            ButtonsList.Add(signOutButton);
        }

        public ButtonModel SelectedButton { get; set; }

        public string Name { get; }
        public string Email { get; }

        public string VersionNum
        {
            get => _versionNum;
            // SetProperty updates the field and raises PropertyChanged only when the new value
            // differs.
            set => SetProperty(ref _versionNum, value);
        }

        public async Task SignOut()
        {
            // Only the Sign Out choice goes ahead; Cancel or a dismissed sheet ends here.
            if (await PageDialogs.DisplayActionSheetAsync(Resources.Strings.AreYouSure, Resources.Strings.Cancel, Resources.Strings.SignOut) != Resources.Strings.SignOut)
            {
                return;
            }

            // A failed save or logout is logged, and the user still ends at the login page.
            try
            {
                // Task.Run starts the local save at once so it overlaps with the server logout.
                // Saved credentials are cleared only after UpdateAsync completes, and only when
                // the profile has a saved login.
                var localDatabaseUpdateTask = Task.Run(async () =>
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

                    // WhenAll rethrows a failure from either task into the catch below. Because
                    // both tasks have finished by then, reading logoutTask.Result next does not
                    // block.
                    await Task.WhenAll(localDatabaseUpdateTask, logoutTask);

                    // Any logout result other than Failed is logged as a success.
                    var logEventType = logoutTask.Result == Models.Api.LogoutResult.Failed
                        ? LogEventType.LogoutFailed
                        : LogEventType.LogoutSucceded;
                    Logger?.LogEvent(logEventType, LogSeverityLevel.Information);
                }
                else
                {
                    // Offline, no server logout is attempted and the event is logged as failed,
                    // but the local save is still awaited before navigating.
                    Logger?.LogEvent(LogEventType.LogoutFailed, LogSeverityLevel.Information);
                    await localDatabaseUpdateTask;
                }
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
            }

            // The leading slash makes this an absolute Prism navigation, replacing the whole stack
            // with NavigationPage and LoginPage so the user cannot go back to this page.
            await Navigation.NavigateAsync("/NavigationPage/LoginPage");
        }

        public async void OpenContactUsPage()
        { 
            // A relative name pushes the page onto the current stack.
            await Navigation.NavigateAsync("ContactUsPage");
        }

        public async void OpenPrivacyPolicy()
        {
            await Browser.OpenAsync(new Uri("https://www.mealplans.example/privacy-policy/"));
        }

        public async Task ShowDebugInfo()
        {
            var baseURL = this._applicationSettings.ApiBaseUrl;
            // VersionNum already carries the "Version: " prefix, so for version 1.2 the message
            // reads "VERSION:Version: 1.2" followed by the API line.
            var debugInfo = "VERSION:" + this.VersionNum + " \n API: " + baseURL;

            await this.PageDialogs.DisplayAlertAsync("DEBUG INFO", debugInfo, Resources.Strings.OK);
        }

        public async void OpenMyProfilePage()
        {
            // The target page receives this view model under the key "ProfilePageViewModel",
            // giving it access to Name, Email and the other members.
            var parameters = new NavigationParameters()
                {
                    { "ProfilePageViewModel", this }
                };
            await Navigation.NavigateAsync("MyProfilePage", parameters);
        }
    }
}
