/*
 * Shows a finished workout, records it and collects a difficulty rating. OnNavigatedTo turns the
 * incoming TotalTime milliseconds into display text, a raw value and a whole-second count kept in
 * Preferences. It then loads the workout through the activity service chosen by the workout type.
 * Saving runs in two stages driven by the button text: the first press completes the activity and
 * either shows the rating choices or, for STRETCHES, skips them; the second press sends the
 * tracking details with the rating and navigates to the page the service returns. FeedbackCommand
 * sets the rating and swaps the three rating images, and both save paths read the stored seconds
 * back.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class WorkoutCompletionPageViewModel : MovementProgramBaseViewModel
    {
        /// <summary>
        /// Each rating has a plain image and a selected image. The three plain names are the
        /// starting images, and the three keys below are the strings FeedbackCommand receives.
        /// </summary>
        private const string tooEasySvg = "TooEasy.svg";
        private const string tooEasySelectedSvg = "TooEasySelected.svg";
        private const string tooHardSvg = "TooHard.svg";
        private const string tooHardSelectedSvg = "TooHardSelected.svg";
        private const string justRightSvg = "JustRight.svg";
        private const string justRightSelectedSvg = "JustRightSelected.svg";
        private const string tooEasy = "TooEasy";
        private const string tooHard = "TooHard";
        private const string justRight = "JustRight";
        /// <summary>
        /// Not assigned until a rating is chosen, so until then it holds the enum default, 0 as an
        /// int. That 0 is what SetupGenericWorkoutAsync receives on a first visit and what the
        /// submit path treats as no rating.
        /// </summary>
        private ActivityResponse _activityResponse;
        /// <summary>
        /// Holds TotalTime as an int, so a value beyond int range makes Convert.ToInt32 throw in
        /// OnNavigatedTo.
        /// </summary>
        private int _timetakenInMilliseconds;
        private readonly IActivityTypeStrategyService _activityTypeStrategyService;
        /// <summary>
        /// Empty until OnNavigatedTo reads "WorkoutType"; the header is built after that read.
        /// </summary>
        private string TypeText = string.Empty;

        public WorkoutCompletionPageViewModel(
            ICoreServices coreServices,
            IMovementProgramService movementProgramService,
            IActivityTypeStrategyService activityTypeStrategyService)
            : base(coreServices, movementProgramService)
        {
            _activityTypeStrategyService = activityTypeStrategyService;

            // Initial state: the rating choices and their prompt are hidden, the page is not busy,
            // the button is in its first "SAVE & CONTINUE" stage and all three images are
            // unselected.
            ShowFeedback = false;
            OpenIsBusy = false;
            SaveButtonText = "SAVE & CONTINUE";
            TooEasySvg = tooEasySvg;
            TooHardSvg = tooHardSvg;
            JustRightSvg = justRightSvg;
            ShowFeedbackText = false;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both values go through ToString and Convert.ToInt32, so the long TotalTime sent by
            // the video page is parsed from text; a missing key throws.
            int workoutId = Convert.ToInt32(parameters["WorkoutId"].ToString());
            _timetakenInMilliseconds = Convert.ToInt32(parameters["TotalTime"].ToString());
            string readableTimeTaken = TimeConversion.ConvertIntMillisecondsToString(_timetakenInMilliseconds);
            TimeTaken = readableTimeTaken;
            TimeTakenRaw = _timetakenInMilliseconds;
            int totalTimeInSeconds = 0;
            // The integer division happens before Math.Round, so the remainder is dropped: 65,999
            // ms gives 65 seconds.
            totalTimeInSeconds = (int)Math.Round((double)(_timetakenInMilliseconds / 1000));
            // Stored so SaveDataAsync and SkipFeedbackAndNavigateAsync can send the duration
            // later; both fall back to 0 when the key is absent.
            Preferences.Set("LastVideoActualTimeSpentInSeconds", totalTimeInSeconds);
            if (parameters.ContainsKey("WorkoutType"))
            {
                TypeText = parameters["WorkoutType"].ToString();
            }
            // When no WorkoutType was passed, TypeText is still empty here, and the header, image
            // and colour are built from that empty type.
            Header = WorkoutType.GetHeaderText(parameters["HeaderText"].ToString(), TypeText);
            SvgImg = WorkoutType.GetSvgForType(TypeText);
            string programColour = await MovementProgramService.GetProgramColour(UserSession.UserProfile.MemberID);
            FrameBgColour = WorkoutType.GetFrameBgColourForType(TypeText, programColour);
            // Read again straight from the parameters rather than from TypeText, so this key must
            // be present for the workout to load.
            string workoutTypeString = parameters["WorkoutType"].ToString();
            var activityService = _activityTypeStrategyService.GetActivityService(workoutTypeString);
            // Passes the current rating as an int, which is 0 on a first visit.
            Workout = await activityService.SetupGenericWorkoutAsync(workoutId, (int)_activityResponse, TimeTaken);
        }

        /// <summary>
        /// The button text serves as the stage marker. With "SAVE &amp; CONTINUE", the activity is
        /// completed; any other text, which is "SUBMIT" after the first stage, submits the rating
        /// and navigates.
        /// </summary>
        private async Task SaveDataAsync()
        {
            var activityService = _activityTypeStrategyService.GetActivityService(TypeText);
            if (SaveButtonText == "SAVE & CONTINUE")
            {
                try
                {
                    await activityService.CompleteActivityAsync(UserSession.UserProfile.MemberID, Workout.Id, (int)_activityResponse, TimeTaken, TimeTakenRaw, true);
                    // STRETCHES have no rating step, so they go straight to the skip path, which
                    // sends a response of -1.
                    if (TypeText == "STRETCHES")
                    {
                        await SkipFeedbackAndNavigateAsync();
                    }
                    else
                    {
                        // If CompleteActivityAsync throws, these lines are not reached. The text
                        // then stays "SAVE & CONTINUE", and the next press repeats the first
                        // stage.
                        ShowFeedback = true;
                        SaveButtonText = "SUBMIT";
                    }
                }
                catch(Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
            else
            {
                try
                {
                    // Set inside try so the finally clears it whether tracking, progress or
                    // navigation fails.
                    OpenIsBusy = true;

                    int actualDurationSeconds = 0;
                    if (Preferences.ContainsKey("LastVideoActualTimeSpentInSeconds"))
                    {
                        actualDurationSeconds = Preferences.Get("LastVideoActualTimeSpentInSeconds", 0);
                    }
                    // A chosen rating sends its Description text and its int value; with no rating
                    // (0), the description is null and 0 is sent.
                    await activityService.UpdateActivityTrackingDetailsAsync(Workout.Id, UserSession.AppRelease, UserSession.ConnectionToken,
                        true, (int)_activityResponse != 0 ? _activityResponse.GetDescription() : null, null, (int)_activityResponse, actualDurationSeconds);
                    // The service is given this page's name and returns the next page and its
                    // parameters, which are used as they come.
                    var (page, parameters) = await activityService.UpdateProgressAndNavigateAsync(UserSession.UserProfile.MemberID, Workout.Id, "WorkoutCompletionPage");
                    await Navigation.NavigateAsync(page, parameters);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                finally
                {
                    OpenIsBusy = false;
                }
            }
        }

        private string _tooEasySvg;
        public string TooEasySvg
        {
            get => _tooEasySvg;
            set => SetProperty(ref _tooEasySvg, value);
        }

        private string _tooHardSvg;
        public string TooHardSvg
        {
            get => _tooHardSvg;
            set => SetProperty(ref _tooHardSvg, value);
        }

        private string _justRightSvg;
        public string JustRightSvg
        {
            get => _justRightSvg;
            set => SetProperty(ref _justRightSvg, value);
        }

        private string _header;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        private WorkoutGeneric _workout = new WorkoutGeneric();
        public WorkoutGeneric Workout
        {
            get => _workout;
            set => SetProperty(ref _workout, value);
        }

        private string _timetaken;
        public string TimeTaken
        {
            get => _timetaken;
            set => SetProperty(ref _timetaken, value);
        }

        private int _timetakenRaw;
        public int TimeTakenRaw
        {
            get => _timetakenRaw;
            set => SetProperty(ref _timetakenRaw, value);
        }

        private string _savebuttonText;
        public string SaveButtonText
        {
            get => _savebuttonText;
            set => SetProperty(ref _savebuttonText, value);
        }

        private bool _showFeedback;
        public bool ShowFeedback
        {
            get => _showFeedback;
            set => SetProperty(ref _showFeedback, value);
        }

        private bool _openisbusy;
        public bool OpenIsBusy
        {
            get => _openisbusy;
            set => SetProperty(ref _openisbusy, value);
        }

        /// <summary>
        /// Each read creates a new command, and its work runs through ExecuteTaskInLockAsync under
        /// the command's name.
        /// </summary>
        public ICommand SkipFeedbackCommand => new DelegateCommand(async () =>
        {
            await ExecuteTaskInLockAsync(async () => 
            {
                await SkipFeedbackAndNavigateAsync();
            }, nameof(SkipFeedbackCommand));
        });

        /// <summary>
        /// Records the activity with a -1 response and no description, then navigates to the page
        /// the service returns. It is shared by the skip command and the STRETCHES path of
        /// SaveDataAsync.
        /// </summary>
        private async Task SkipFeedbackAndNavigateAsync()
        {
            try
            {
                OpenIsBusy = true;

                int actualDurationSeconds = 0;
                if (Preferences.ContainsKey("LastVideoActualTimeSpentInSeconds"))
                {
                    actualDurationSeconds = Preferences.Get("LastVideoActualTimeSpentInSeconds", 0);
                }

                var activityService = _activityTypeStrategyService.GetActivityService(TypeText);
                await activityService.UpdateActivityTrackingDetailsAsync(Workout.Id, UserSession.AppRelease, UserSession.ConnectionToken,
                    true, null, null, -1, actualDurationSeconds);

                var (page, parameters) = await activityService.UpdateProgressAndNavigateAsync(UserSession.UserProfile.MemberID, Workout.Id, "WorkoutCompletionPage");
                await Navigation.NavigateAsync(page, parameters);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            finally
            {
                OpenIsBusy = false;
            }
        }

        public ICommand GoBackCommand => new DelegateCommand(async () =>
        {
            await ExecuteTaskInLockAsync(async () => await Navigation.GoBackAsync(), nameof(GoBackCommand));
        });

        public ICommand SaveDataCommand => new DelegateCommand(async () =>
        {
            await ExecuteTaskInLockAsync(async () => await SaveDataAsync(), nameof(SaveDataCommand));
        });

        /// <summary>
        /// The command parameter is the rating key string handed to UpdateImageSource.
        /// </summary>
        public ICommand FeedbackCommand => new DelegateCommand<string>(UpdateImageSource);

        private string _svgImg;
        public string SvgImg
        {
            get => _svgImg;
            set => SetProperty(ref _svgImg, value);
        }

        private string _frameBgColour;
        public string FrameBgColour
        {
            get => _frameBgColour;
            set => SetProperty(ref _frameBgColour, value);
        }

        private bool _showfeedbackText;

        public bool ShowFeedbackText
        {
            get => _showfeedbackText;
            set => SetProperty(ref _showfeedbackText, value);
        }

        /// <summary>
        /// Marks one rating as chosen: its image switches to the selected variant and the other two
        /// reset, so only one shows as selected. The prompt text is shown for any argument, while a
        /// string other than the three keys leaves the rating and images unchanged.
        /// </summary>
        private void UpdateImageSource(string selectedImage)
        {
            ShowFeedbackText = true;
            switch (selectedImage)
            {
                case justRight:
                    _activityResponse = ActivityResponse.JustRight;
                    JustRightSvg = justRightSelectedSvg;
                    TooEasySvg = tooEasySvg;
                    TooHardSvg = tooHardSvg;
                    break;
                case tooEasy:
                    _activityResponse = ActivityResponse.TooEasy;
                    TooEasySvg = tooEasySelectedSvg;
                    TooHardSvg = tooHardSvg;
                    JustRightSvg = justRightSvg;
                    break;
                case tooHard:
                    _activityResponse = ActivityResponse.TooHard;
                    TooEasySvg = tooEasySvg;
                    TooHardSvg = tooHardSelectedSvg;
                    JustRightSvg = justRightSvg;
                    break;
            }
        }
    }
}
