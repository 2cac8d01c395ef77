/*
 * Backs the profile page with three button lists: personal details, weight tracking and the
 * ActiveATE program. On navigation it loads goal weight, start weight and birth details from the
 * member data service. It then builds each list once and sets which buttons are enabled or visible
 * from the loaded values. Later changes to those three properties go through the view model's own
 * PropertyChanged handler, which rewrites button descriptions and recomputes enabled states. The
 * two reset commands confirm with an action sheet, delete local data, ask the server to clear its
 * copy, then reload or re-download; the other commands open gallery pages or store a video quality
 * choice.
 */
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Navigation;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Services.Logging;
using DradaLio.StaticExtensions;
using Xamarin.Essentials;
using DradaLio.Resources;
using Prism.Commands;
using System.ComponentModel;

namespace DradaLio.ViewModels
{
    public class MyProfilePageViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the three bindable profile values. PopulateButtons and
        /// SetIsEnabledOnProfileButtons read members of these directly, so they must hold objects
        /// before either method runs.
        /// </summary>
        private WeightMeasurement _startWeight;
        private GoalWeightMeasurement _goalWeight;
        private readonly ICommand _openProgressGalleryCommand;
        private readonly ICommand _resetWeightTrackingCommand;
        private ButtonModel _selectedPersonalButton;
        private ButtonModel _selectedWeightTrackingButton;
        private BirthDetail _birthDetail;
        private readonly IMovementProgramService _movementProgramService;

        private readonly ICommand _resetActiveAteCommand;
        private readonly ICommand _activeAteProgressGalleryCommand;
        private readonly ICommand _activeAteVideoQualityCommand;

        private readonly IMemberDetailsDataService _memberDetailsDataService;

        private readonly IActiveAteAnswerDataStore _activeAteAnswerDataStore;
        private readonly IActiveAteQuestionDataStore _activeAteQuestionDataStore;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        private readonly IDataRepository<MicrowaveMovesWorkout> _microwaveMovesWorkoutRepository;
        private readonly IDataRepository<StretchesWorkout> _stretchesWorkoutRepository;

        /// <summary>
        /// Kept as fields so OnPropertyChanged and SetIsEnabledOnProfileButtons can change items
        /// that already sit inside the lists. They stay null until PopulateButtons creates them.
        /// </summary>
        private ButtonModel startWeightBtn;
        private ButtonModel resetButtonModel;
        private ButtonModel goalWeightBtn;
        private ButtonModel genderBtn;
        private ButtonModel birthYearBtn;
        private ButtonModel progressGalleryBtn;
        private ButtonModel resetActiveAteButtonModel;
        private ButtonModel ActiveAteProgressGalleryButtonModel;
        private ButtonModel ActiveAteVideoQualityButtonModel;

        /// <summary>
        /// Each list is filled only once, by PopulateButtons, while it is empty. After that the
        /// same ButtonModel instances are changed in place instead of being replaced.
        /// </summary>
        public ObservableCollection<ButtonModel> PersonalButtonsList { get; set; } = new ObservableCollection<ButtonModel>();

        public ObservableCollection<ButtonModel> WeightTrackingButtonsList { get; set; } = new ObservableCollection<ButtonModel>();

        public ObservableCollection<ButtonModel> ActiveAteButtonsList { get; set; } = new ObservableCollection<ButtonModel>();

        public MyProfilePageViewModel(
            ICoreServices coreServices,
            IMemberDetailsDataService memberDetailsDataService,
            IActiveAteAnswerDataStore activeAteAnswerDataStore,
            IActiveAteQuestionDataStore activeAteQuestionDataStore,
            IMovementProgramService movementProgramService,
            IDataRepository<ActivityCompleted> activityCompletedRepository,
            IDataRepository<MicrowaveMovesWorkout> microwaveMovesWorkoutRepository,
            IDataRepository<StretchesWorkout> stretchesWorkoutRepository)
            : base(coreServices)
        {
            _memberDetailsDataService = memberDetailsDataService;
            _activeAteAnswerDataStore = activeAteAnswerDataStore;
            _activeAteQuestionDataStore = activeAteQuestionDataStore;
            _movementProgramService = movementProgramService;
            _activityCompletedRepository = activityCompletedRepository;
            _microwaveMovesWorkoutRepository = microwaveMovesWorkoutRepository;
            _stretchesWorkoutRepository = stretchesWorkoutRepository;

            // Each command is created once here and attached to a button in PopulateButtons. The
            // lambdas only forward to the async methods further down.
            _openProgressGalleryCommand = new DelegateCommand(async () =>
            {
                await OpenProgressGallery();
            });

            _resetWeightTrackingCommand = new DelegateCommand(async () =>
            {
                await ResetWeightTrackingInfo();
            });

            _resetActiveAteCommand = new DelegateCommand(async () =>
            {
                await ResetActiveAteTracking();
            });

            _activeAteProgressGalleryCommand = new DelegateCommand(async () =>
            {
                await OpenActiveAteProgressGallery();
            });

            _activeAteVideoQualityCommand = new DelegateCommand(async () =>
            {
                await OpenActiveAteVideoQuality();
            });

            // Subscribing to its own PropertyChanged lets every SetProperty call, including those
            // made by GetProfileData, refresh the buttons.
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Runs for every property change on this view model, not just the three cases in the
        /// switch. Any change made after the lists exist therefore re-runs
        /// SetIsEnabledOnProfileButtons.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A non-empty weight list also means the ActiveATE buttons exist, because
            // PopulateButtons creates those first.
            if (!WeightTrackingButtonsList.Any())
            {
                // We don't have the profile buttons yet, just exit.
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(BirthDetail):
                    birthYearBtn.Description = BirthDetail.GetYearOfBirthString();
                    genderBtn.Description = BirthDetail.GetGenderString();
                    break;

                // Example: a GoalWeight of 65 gives the description "65 kg". The reset enable set
                // here is recomputed by SetIsEnabledOnProfileButtons after the switch.
                case nameof(GoalWeight):
                    goalWeightBtn.Description = $"{GoalWeight.Weight} kg";
                    resetButtonModel.IsEnabled = true;
                    break;

                case nameof(StartWeight):
                    startWeightBtn.Description = $"{StartWeight.Weight} kg";
                    resetButtonModel.IsEnabled = true;
                    break;
            }

            SetIsEnabledOnProfileButtons();
        }

        /// <summary>
        /// Declared async void because it overrides the Prism callback. Data is loaded only while
        /// StartWeight is still null, so returning to the page reuses the values already held.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (StartWeight == null)
            {
                await GetProfileData();
            }

            // PopulateButtons dereferences StartWeight, GoalWeight and BirthDetail, so it has to
            // come after the load above.
            PopulateButtons();

            SetIsEnabledOnProfileButtons();
        }

        /// <summary>
        /// Returns true only when the local member data was cleared. The server call that follows
        /// logs its own failures and does not change the result.
        /// </summary>
        public async Task<bool> ResetWeightTrackingInfo()
        {
            var didDelete = false;

            string action = await PageDialogs.DisplayActionSheetAsync(
                Strings.AreYouSure, Strings.Cancel, Strings.ResetWeightTracking);

            // Only the reset option counts as confirmation; Cancel or a dismissal ends here.
            if (action != Strings.ResetWeightTracking)
            {
                return false;
            }

            didDelete = await _memberDetailsDataService.ClearAllMemberData();

            if (didDelete)
            {
                // The server clear runs only after a successful local delete. The reload then sets
                // the three properties, and their change notifications rewrite the button
                // descriptions and states.
                await ResetWeightTrackingInfoRemotely();

                await GetProfileData();
            }

            return didDelete;
        }

        /// <summary>
        /// Runs the ActiveATE reset as a chain in which each local removal must report success
        /// before the next step starts. Any exception along the way is logged and turns the result
        /// into false.
        /// </summary>
        public async Task<bool> ResetActiveAteTracking()
        {
            var didDelete = false;

            try
            {
                string action = await PageDialogs.DisplayActionSheetAsync(
                    Strings.AreYouSure, Strings.Cancel, @"Reset ActiveATE Tracking Program");

                if (action != @"Reset ActiveATE Tracking Program")
                {
                    return false;
                }

                // Both flags are written as soon as the user confirms, before any deletion. They
                // stay set even when a later step fails.
                Preferences.Set("RecentReset", true);
                Preferences.Set("RecentReset2", true);

                // Answers are removed before questions. If either store returns false, nothing
                // more is deleted and the method returns false.
                if (await _activeAteAnswerDataStore.RemoveAllActiveAteTrackingAs(UserSession.UserProfile.MemberID, false))
                {
                    if (await _activeAteQuestionDataStore.RemoveAllActiveAteTrackingQs(UserSession.UserProfile.MemberID, false))
                    {
                        // Movement data is cleared and the server reset is requested before fresh
                        // questions are downloaded.
                        await _movementProgramService.ClearAllMovementDataForMemberAsync(UserSession.UserProfile.MemberID);

                        await ResetActiveAteTrackingInfoRemotely();

                        var result = await UserSession.DownloadActiveAteQuestions(UserSession.UserProfile.MemberID, true);

                        // Only a successful download sets the result to true. It also leads on to
                        // deleting this member's stored workouts, stretches and completed
                        // activities.
                        if (result == ActiveAteQuestionListResult.Success)
                        {
                            didDelete = true;
                            await _movementProgramService.ClearAllMovementDataForMemberAsync(UserSession.UserProfile.MemberID);
                            // Each repository is queried by member ID, and the matching rows are
                            // deleted in bulk.
                            var workoutResults = await _microwaveMovesWorkoutRepository.GetAllWithFilterAsync<MicrowaveMovesWorkout>(a => a.MemberID == UserSession.UserProfile.MemberID);
                            await _microwaveMovesWorkoutRepository.BulkDeleteAsync(workoutResults);

                            var stretchesWorkoutResults = await _stretchesWorkoutRepository.GetAllWithFilterAsync<StretchesWorkout>(a => a.MemberID == UserSession.UserProfile.MemberID);
                            await _stretchesWorkoutRepository.BulkDeleteAsync(stretchesWorkoutResults);

                            var activityCompletedResults = await _activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID);
                            await _activityCompletedRepository.BulkDeleteAsync(activityCompletedResults);

                            // Once the local records are gone, the server reset and the question
                            // download run again, followed by the download end call. The second
                            // download's result cannot turn the result, already true, back to
                            // false.
                            await ResetActiveAteTrackingInfoRemotely();

                            var result2 = await UserSession.DownloadActiveAteQuestions(UserSession.UserProfile.MemberID, true);

                            await UserSession.DownloadActiveAteQuestionsEnd(UserSession.UserProfile.MemberID, true);

                            if (result2 == ActiveAteQuestionListResult.Success)
                            {
                                didDelete = true;

                            }

                            // The reset button is hidden after a successful first download,
                            // whatever the second download returned. SetIsEnabledOnProfileButtons
                            // can show it again later once chosen answers exist.
                            resetActiveAteButtonModel.IsVisible = false;
                            resetActiveAteButtonModel.IsEnabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);

                didDelete = false;
            }

            return didDelete;
        }

        /// <summary>
        /// Asks the server to reset activity data for the current connection token and app release.
        /// Failures are only logged, so callers carry on with their local steps either way.
        /// </summary>
        public async Task ResetActiveAteTrackingInfoRemotely()
        {
            var request = new ResetActivityDataRequest
            {
                ConnectionToken = UserSession.ConnectionToken,
                AppRelease = UserSession.AppRelease
            };

            try
            {
                await Api.ResetActivityData(request);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Same pattern for weight data: the request carries the session's token and release, and
        /// an API exception is logged rather than rethrown.
        /// </summary>
        public async Task ResetWeightTrackingInfoRemotely()
        {
            var request = new WeightDataClearRequest
            {
                ConnectionToken = UserSession.ConnectionToken,
                AppRelease = UserSession.AppRelease
            };

            try
            {
                await Api.ClearWeightData(request);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        public async Task OpenProgressGallery()
        {
            await Navigation.NavigateAsync("ProgressGalleryPage");
        }

        public async Task OpenActiveAteProgressGallery()
        {
            await Navigation.NavigateAsync("ActiveAteProgressGalleryPage");
        }

        /// <summary>
        /// Deconstructs the service's tuple and assigns each value through its property setter.
        /// Each setter raises PropertyChanged and, once the lists exist, updates the matching
        /// buttons.
        /// </summary>
        protected async Task GetProfileData()
        {
            (GoalWeightMeasurement goalWeight, WeightMeasurement startWeight, BirthDetail birthDetail) =
                await _memberDetailsDataService.GetDataOrDefaultsForMyProfile();

            GoalWeight = goalWeight;
            StartWeight = startWeight;
            BirthDetail = birthDetail;
        }

        /// <summary>
        /// Each section is built only while its list is empty, so repeated navigations keep the
        /// same button objects. The personal buttons capture Name and Contact as they are at that
        /// first call.
        /// </summary>
        protected void PopulateButtons()
        {
            if (!PersonalButtonsList.Any())
            {
                PersonalButtonsList.Add(new ButtonModel
                {
                    Name = Strings.Name,
                    Description = Name,
                    IsEnabled = !NameNotEntered,
                    AccessibilityHelpText = Name + ". " + Strings.AccessibilityFullNameExplanation
                });

                PersonalButtonsList.Add(new ButtonModel
                {
                    Name = Strings.Contact,
                    Description = Contact,
                    IsEnabled = !ContactNotEntered,
                    AccessibilityHelpText = Contact + ". " + Strings.AccessibilityContactExplanation
                });

                PersonalButtonsList.HideSeparatorOnLastButton();
            }

            if (!ActiveAteButtonsList.Any())
            {
                // Starts disabled. SetIsEnabledOnProfileButtons switches it on only when stored
                // answers have been chosen.
                resetActiveAteButtonModel = new ButtonModel
                {
                    Name = "Reset ActiveATE Program",
                    IsSeparatorVisible = false,
                    IsDestructiveOperation = true,
                    Command = _resetActiveAteCommand,
                    IsEnabled = false,
                    AccessibilityHelpText = "Reset ActiveATE Program"
                };
                ActiveAteProgressGalleryButtonModel = new ButtonModel
                {
                    Name = "ActiveATE Activity History",
                    Icon = "\uf054",
                    IsSeparatorVisible = false,
                    IsDestructiveOperation = false,
                    Command = _activeAteProgressGalleryCommand,
                    IsEnabled = true,
                    AccessibilityHelpText = "ActiveATE Activity History"
                };
                ActiveAteVideoQualityButtonModel = new ButtonModel
                {
                    Name = "Video Quality",
                    Icon = "\uf054",
                    IsSeparatorVisible = false,
                    IsDestructiveOperation = false,
                    Command = _activeAteVideoQualityCommand,
                    IsEnabled = true,
                    AccessibilityHelpText = "Video Quality"
                };

                ActiveAteButtonsList.Add(resetActiveAteButtonModel);
                ActiveAteButtonsList.Add(ActiveAteProgressGalleryButtonModel);
                ActiveAteButtonsList.Add(ActiveAteVideoQualityButtonModel);
            }

            // The weight list acts as the build-once guard for everything below. Its emptiness
            // also gates OnPropertyChanged.
            if (WeightTrackingButtonsList.Any())
            {
                return;
            }

            // A weight of 0 means no value entered. The description still reads "0 kg", but the
            // accessibility text switches to the not-entered explanation, and
            // SetIsEnabledOnProfileButtons disables the button.
            var startWeightDescription = $"{StartWeight.Weight} kg";

            startWeightBtn = new ButtonModel
            {
                Name = Strings.StartWeight,
                Description = startWeightDescription,
                AccessibilityHelpText = StartWeight.Weight == 0 ? Strings.AccessibilityNoStartWeightExplanation : string.Format(Strings.AccessibilityStartWeightExplanation, startWeightDescription)
            };

            var goalWeightDescription = $"{GoalWeight.Weight} kg";

            goalWeightBtn = new ButtonModel
            {
                Name = Strings.GoalWeight,
                Description = goalWeightDescription,
                AccessibilityHelpText = GoalWeight.Weight == 0 ? Strings.AccessibilityNoGoalWeightExplanation : string.Format(Strings.AccessibilityGoalWeightExplanation, goalWeightDescription)
            };

            // Birth year and gender follow the same rule: a year of 0, or
            // GenderSelection.NoSelection, counts as not entered.
            var birthYearDescription = BirthDetail.GetYearOfBirthString();

            birthYearBtn = new ButtonModel
            {
                Name = Strings.BirthYear,
                Description = birthYearDescription,
                AccessibilityHelpText = BirthDetail.YearOfBirth == 0 ? Strings.AccessibilityNoBirthYearExplanation : string.Format(Strings.AccessibilityBirthYearExplanation, birthYearDescription)
            };

            var genderDescription = BirthDetail.GetGenderString();
            genderBtn = new ButtonModel
            {
                Name = Strings.Gender,
                Description = genderDescription,
                AccessibilityHelpText = BirthDetail.Gender == Models.BirthDetail.GenderSelection.NoSelection ? Strings.AccessibilityNoGenderExplanation : string.Format(Strings.AccessibilityGenderExplanation, genderDescription)
            };

            progressGalleryBtn = new ButtonModel
            {
                Name = Strings.ProgressGallery,
                Icon = "\uf054",
                Command = _openProgressGalleryCommand,
                AccessibilityHelpText = Strings.AccessibilityProgressGalleryExplanation
            };

            // Starts disabled. SetIsEnabledOnProfileButtons enables and shows it when any of the
            // four values has been entered.
            resetButtonModel = new ButtonModel
            {
                Name = Strings.ResetWeightTracking,
                IsSeparatorVisible = false,
                IsDestructiveOperation = true,
                Command = _resetWeightTrackingCommand,
                IsEnabled = false,
                AccessibilityHelpText = Strings.AccessibilityResetWeightTrackingExplanation
            };

            // The order of these adds is the order the buttons appear in the list.
            WeightTrackingButtonsList.Add(startWeightBtn);

            WeightTrackingButtonsList.Add(goalWeightBtn);

            WeightTrackingButtonsList.Add(birthYearBtn);

            WeightTrackingButtonsList.Add(genderBtn);

            WeightTrackingButtonsList.Add(progressGalleryBtn);

            WeightTrackingButtonsList.Add(resetButtonModel);

        }

        /// <summary>
        /// Returns the stored video quality label, or "Low" when none has been saved.
        /// OpenActiveAteVideoQuality writes the same key.
        /// </summary>
        private string GetCurrentVideoQuality()
        {
            var currentlySelectedValue = "Low";

            if (Preferences.ContainsKey("VideoQuality"))
            {
                currentlySelectedValue = Preferences.Get("VideoQuality", "Low");
            }

            return currentlySelectedValue;
        }

        /// <summary>
        /// Declared async void, so callers do not wait for it. The weight buttons update at once,
        /// but the ActiveATE reset button changes only after the data store query completes.
        /// PopulateButtons must have run first, since every button field is dereferenced.
        /// </summary>
        protected async void SetIsEnabledOnProfileButtons()
        {
            startWeightBtn.IsEnabled = StartWeight.Weight != 0;

            goalWeightBtn.IsEnabled = GoalWeight.Weight != 0;

            genderBtn.IsEnabled = !BirthDetail.Gender.Equals(Models.BirthDetail.GenderSelection.NoSelection);

            birthYearBtn.IsEnabled = BirthDetail.YearOfBirth != 0;

            // Example: start weight 80, goal weight 0, no gender and birth year 0 still enable and
            // show the reset, because one value is set. If all four are empty, the button is
            // hidden.
            var enableResetBtn = GoalWeight.Weight != 0 ||
                   StartWeight.Weight != 0 ||
                   BirthDetail.Gender != Models.BirthDetail.GenderSelection.NoSelection ||
                   BirthDetail.YearOfBirth != 0;

            resetButtonModel.IsEnabled = enableResetBtn;
            resetButtonModel.IsVisible = enableResetBtn;



            var resetActiveAteVisible = await CheckIfActiveAteResetBtnAvailableAsync();

            resetActiveAteButtonModel.IsVisible = resetActiveAteVisible;
            resetActiveAteButtonModel.IsEnabled = resetActiveAteVisible;
        }

        /// <summary>
        /// True when at least one stored ActiveATE answer for the member has been chosen. An empty
        /// store or any exception gives false, which keeps the reset hidden.
        /// </summary>
        private async Task<bool> CheckIfActiveAteResetBtnAvailableAsync()
        {
            try
            {
                var activeAteAnswers = await _activeAteAnswerDataStore.GetAllWithQueryAsync(UserSession.UserProfile.MemberID, false);
                return activeAteAnswers.Any(aa => aa.HasAnswerBeenChosen);
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
                return false;
            }
        }

        #region Properties

        /// <summary>
        /// Returns a placeholder built from Strings.NotEntered when the member name is blank or
        /// there is no profile.
        /// </summary>
        public string Name
        {
            get
            {
                if (NameNotEntered)
                {
                    return $"[Name {Strings.NotEntered}]";
                }

                return UserSession.UserProfile.MemberName;
            }
        }

        /// <summary>
        /// Returns the login, or a not-entered string when it is null, empty or whitespace,
        /// including when there is no profile.
        /// </summary>
        public string Email
        {
            get
            {
                if (string.IsNullOrWhiteSpace(UserSession.UserProfile?.MemberLogin))
                {
                    return Strings.NotEnteredParenthetical;
                }

                return UserSession.UserProfile?.MemberLogin;
            }
        }

        /// <summary>
        /// A blank contact maps to Strings.NotEntered. The same check, through ContactNotEntered,
        /// disables the contact button.
        /// </summary>
        public string Contact
        {
            get
            {
                if (ContactNotEntered)
                {
                    return Strings.NotEntered;
                }

                return UserSession.UserProfile.MemberContact;
            }
        }

        public bool ContactNotEntered
        {
            get
            {
                return string.IsNullOrWhiteSpace(UserSession.UserProfile?.MemberContact);
            }
        }

        public bool NameNotEntered
        {
            get
            {
                return string.IsNullOrWhiteSpace(UserSession.UserProfile?.MemberName);
            }
        }

        public WeightMeasurement StartWeight
        {
            get => _startWeight;
            set => SetProperty(ref _startWeight, value);
        }

        public GoalWeightMeasurement GoalWeight
        {
            get => _goalWeight;
            set => SetProperty(ref _goalWeight, value);
        }

        public BirthDetail BirthDetail
        {
            get => _birthDetail;

            set => SetProperty(ref _birthDetail, value);
        }

        public ButtonModel SelectedPersonalButton
        {
            get => _selectedPersonalButton;

            set => SetProperty(ref _selectedPersonalButton, value);
        }

        public ButtonModel SelectedWeightTrackingButton
        {
            get => _selectedWeightTrackingButton;

            set => SetProperty(ref _selectedWeightTrackingButton, value);
        }

        /// <summary>
        /// Starts a profile reload each time the active state changes, then raises the base
        /// notification without waiting for the reload to finish.
        /// </summary>
        protected override void RaiseIsActiveChanged()
        {
            GetProfileData();

            base.RaiseIsActiveChanged();
        }

        #endregion

        /// <summary>
        /// Cancel or an empty answer leaves the preference as it was. Any other choice, such as
        /// "High", is stored under VideoQuality and appears in the title the next time the sheet
        /// opens.
        /// </summary>
        private async Task OpenActiveAteVideoQuality()
        {
            string action = await PageDialogs.DisplayActionSheetAsync(
                $"Current Video Quality = {GetCurrentVideoQuality()}",
                "Cancel",
                string.Empty,
                "Auto",
                "High",
                "Medium",
                "Low");

            if (action == "Cancel" || action == string.Empty)
            {
                return;
            }

            Preferences.Set("VideoQuality", action);
        }
    }
}
