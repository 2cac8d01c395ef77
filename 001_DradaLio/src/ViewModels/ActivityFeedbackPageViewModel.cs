/*
 * Drives a post-workout feedback screen. OnNavigatedTo reads the workout id and type from the
 * navigation parameters, then builds the header, image and frame colour from that type and the
 * member's program colour. The one feedback button works in two phases, keyed on its own label.
 * The first press sends FeedbackText and the stored last-video time through the activity service
 * chosen for the workout type, and keeps the route it gets back. A later press navigates to that
 * route. The id and type must be set on navigation before the button is used.
 */
using DradaLio.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DradaLio.ViewModels
{
    public class ActivityFeedbackPageViewModel : MovementProgramPageViewModel
    {
        #region ! Variables !
        private int _workOutId;
        private string _typeText;
        private readonly IActivityTypeStrategyService _activityTypeStrategyService;
        protected readonly IMovementProgramService _movementProgramService;
        /// <summary>
        /// Route name and parameters from UpdateProgressAndNavigateAsync. It stays null until a
        /// send succeeds, and the second button press navigates only when it is set.
        /// </summary>
        private System.Tuple<string, NavigationParameters> _navigationData;
        #endregion

        #region - Constructor -
        public ActivityFeedbackPageViewModel(ICoreServices coreServices,
                                             IMovementProgramService movementProgramService,
                                             IActivityTypeStrategyService activityTypeStrategyService)
                                             : base(coreServices, movementProgramService)
        {
            _activityTypeStrategyService = activityTypeStrategyService;
            _movementProgramService = movementProgramService;
            // ButtonText is also the state flag. FeedbackButtonClickedAsync compares against this
            // exact string, so the two must change together.
            ButtonText = "SEND FEEDBACK";
            IsFeedbackSubmitted = false;
            OpenIsBusy = false;
        }

        #endregion
        #region ! Prism Events !
        /// <summary>
        /// HeaderText is read without a ContainsKey check, so every navigation here must pass it.
        /// WorkoutType is optional, and leaves _typeText null when absent.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("WorkoutId"))
            {
                // Going through ToString lets the id arrive as either an int or a string.
                _workOutId = Convert.ToInt32(parameters["WorkoutId"].ToString());
            }

            if (parameters.ContainsKey("WorkoutType"))
            {
                _typeText = parameters["WorkoutType"].ToString();
            }
            Header = Functions.WorkoutType.GetHeaderText(parameters["HeaderText"].ToString(), _typeText);

            SvgImg = Functions.WorkoutType.GetSvgForType(_typeText);
            // The frame colour needs the member's program colour, which is fetched after the
            // header and image are already set.
            string colour = await _movementProgramService.GetProgramColour(UserSession.UserProfile.MemberID);
            FrameBgColour = Functions.WorkoutType.GetFrameBgColourForType(_typeText, colour);
        }

        #endregion

        #region -- Commands --
        /// <summary>
        /// Expression-bodied, so each read of the property builds a new DelegateCommand around the
        /// same locked call.
        /// </summary>
        public ICommand GoBackCommand => new DelegateCommand(async () =>
        {
            await ExecuteTaskInLockAsync(async () =>
            {
                await Navigation.GoBackAsync();
            }
            , nameof(GoBackCommand));
        });

        public ICommand FeedbackButtonCommand => new DelegateCommand(async () =>
        {
            await ExecuteTaskInLockAsync(async () =>
            {
                await FeedbackButtonClickedAsync();
            }
            , nameof(FeedbackButtonCommand));
        });
        #endregion

        #region -- Async Command Tasks --
        private async Task FeedbackButtonClickedAsync()
        {
            // The service is resolved from _typeText on every press, so it must be looked up after
            // OnNavigatedTo has run.
            IActivityService activityService = _activityTypeStrategyService.GetActivityService(_typeText);
            if (this.ButtonText == "SEND FEEDBACK")
            {
                //Update Database
                try
                {
                    OpenIsBusy = true;
                    int lastVideoActualTimeSpentInSeconds = 0;

                    // Time spent stays 0 when no last-video value has been stored.
                    if (Xamarin.Essentials.Preferences.ContainsKey("LastVideoActualTimeSpentInSeconds"))
                    {
                        lastVideoActualTimeSpentInSeconds = Xamarin.Essentials.Preferences.Get("LastVideoActualTimeSpentInSeconds", 0);
                    }

                    await activityService.UpdateActivityTrackingDetailsAsync(_workOutId, UserSession.AppRelease, UserSession.ConnectionToken, false, null, FeedbackText, -1, lastVideoActualTimeSpentInSeconds);
                    _navigationData = await activityService.UpdateProgressAndNavigateAsync(UserSession.UserProfile.MemberID, _workOutId, "ActivityFeedbackPage");

                    // This is reached only when both service calls finish. On an exception the
                    // label stays SEND FEEDBACK, so the next press sends again instead of
                    // navigating.
                    this.ButtonText = "GO TO WORKOUTS";
                    IsFeedbackSubmitted = true;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                finally
                {
                    // Clears the busy indicator on both success and failure.
                    OpenIsBusy = false;
                }
            }
            else
            {
                // A null result from UpdateProgressAndNavigateAsync leaves the second press doing
                // nothing.
                if (_navigationData != null)
                {
                    await Navigation.NavigateAsync(_navigationData.Item1, _navigationData.Item2);
                }
            }
        }

        #endregion

        #region - Public Properties -
        private string _buttonText;

        public string ButtonText
        {
            get { return _buttonText; }
            set { SetProperty(ref _buttonText, value); }
        }

        private bool _isFeedbackSubmitted;

        public bool IsFeedbackSubmitted
        {
            get { return _isFeedbackSubmitted; }
            set { SetProperty(ref _isFeedbackSubmitted, value); }
        }

        private string _feedbackText;

        public string FeedbackText
        {
            get { return _feedbackText; }
            set { SetProperty(ref _feedbackText, value); }
        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set { SetProperty(ref _header, value); }
        }

        private bool _openIsBusy;

        public bool OpenIsBusy
        {
            get { return _openIsBusy; }
            set { SetProperty(ref _openIsBusy, value); }
        }

        private string _svgImg;

        public string SvgImg
        {
            get { return _svgImg; }
            set { SetProperty(ref _svgImg, value); }
        }

        private String _frameBgColour;

        public string FrameBgColour
        {
            get { return _frameBgColour; }
            set { SetProperty(ref _frameBgColour, value); }
        }

        #endregion
    }
}
