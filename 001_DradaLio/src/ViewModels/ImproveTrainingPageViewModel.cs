/*
 * Drives a post-workout feedback screen. OnNavigatedTo stores the workout id and type from the
 * navigation parameters and sets the header, image and frame colour for that type. A Back
 * navigation skips all of this, so the earlier values stay. The stored type later picks, through
 * the strategy service, the activity service that SubmitFeedbackAsync and SkipFeedbackAsync both
 * use. That service records tracking details, including the seconds saved under the
 * LastVideoActualTimeSpentInSeconds preference, and returns the next page. Some feedback values
 * instead open ActivityFeedbackPage and pass the same header, id and type along.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class ImproveTrainingPageViewModel : MovementProgramBaseViewModel
    {
        #region Constructors
        /// <summary>
        /// Set only in OnNavigatedTo and read by both feedback paths. If a key is missing, the
        /// field keeps its previous value, or 0 and null on a first visit.
        /// </summary>
        private int _workOutId;
        private string _typeText;
        private readonly IActivityTypeStrategyService _activityTypeStrategyService;
        protected readonly IMovementProgramService _movementProgramService;
        public ImproveTrainingPageViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService, IActivityTypeStrategyService activityTypeStrategyService) : base(coreServices, movementProgramService)
        {
            _activityTypeStrategyService = activityTypeStrategyService;
            _movementProgramService = movementProgramService;
        }
        #endregion

        #region Override Methods
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Returning here from a later page keeps the id, type and display values from the
            // forward visit.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                return;
            }

            if (parameters.ContainsKey("WorkoutId"))
                _workOutId = Convert.ToInt32(parameters["WorkoutId"].ToString());

            if (parameters.ContainsKey("WorkoutType"))
                _typeText = parameters["WorkoutType"].ToString();

            // This reads _typeText after the WorkoutType parameter above is applied, so it sees
            // the value for this visit.
            Header = WorkoutType.GetHeaderText(parameters["HeaderText"].ToString(), _typeText);

            SvgImg = WorkoutType.GetSvgForType(_typeText);

            // The colour depends on the member's program as well as the type. If the lookup
            // throws, the error is logged and FrameBgColour keeps its prior value; the header and
            // image are already set by then.
            try
            {
                string programTemplateId = await _movementProgramService.GetProgramColour(UserSession.UserProfile.MemberID);
                FrameBgColour = WorkoutType.GetFrameBgColourForType(_typeText, programTemplateId);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        #endregion

        #region Commands
        private bool _openIsBusy;
        private string _header;
        private string _svgImg;
        private string _frameBgColour;

        public bool OpenIsBusy
        {
            get { return _openIsBusy; }
            set { SetProperty(ref _openIsBusy, value); }
        }

        public string Header
        {
            get { return _header; }
            set { SetProperty(ref _header, value); }
        }

        public ICommand GoBackCommand
        {
            // Each get builds a new command instance, and its async lambda runs through the base's
            // ExecuteTaskInLockAsync.
            get { return new DelegateCommand(async () => await ExecuteTaskInLockAsync(async () => { await Navigation.GoBackAsync(); })); }
        }

        public ICommand SubmitFeedbackCommand
        {
            // The view passes the parameter as an object; SubmitFeedbackAsync checks it and parses
            // it.
            get { return new DelegateCommand<object>(async (feedbackType) => await ExecuteTaskInLockAsync(async () => { await SubmitFeedbackAsync(feedbackType); })); }
        }

        public ICommand SkipFeedbackCommand
        {
            get { return new DelegateCommand(async () => await ExecuteTaskInLockAsync(async () => { await SkipFeedbackAsync(); })); }
        }

        public string SvgImg
        {
            get { return _svgImg; }
            set { SetProperty(ref _svgImg, value); }
        }

        public string FrameBgColour
        {
            get { return _frameBgColour; }
            set { SetProperty(ref _frameBgColour, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Null, empty or non-numeric feedback does nothing. For example, "4" is recorded with the
        /// ActivityResponse description and then navigates on. "1", or any integer outside 3 to 5,
        /// opens ActivityFeedbackPage without recording anything.
        /// </summary>
        private async Task SubmitFeedbackAsync(object feedbackType)
        {
            if (feedbackType == null || string.IsNullOrEmpty(feedbackType.ToString()))
            {
                return;
            }

            IActivityService activityService = _activityTypeStrategyService.GetActivityService(_typeText);

            if (Int32.TryParse(feedbackType.ToString(), out int activityResponse))
            {
                switch (activityResponse)
                {
                    // OpenIsBusy is reset in finally on both success and failure. A thrown
                    // exception is logged, and the method returns without navigating.
                    case 3 or 4 or 5:
                        try
                        {
                            OpenIsBusy = true;
                            int actualSeconds = 0;
                            // If the preference is missing, the value stays 0 seconds; it goes in
                            // as the last argument of the tracking update.
                            if (Preferences.ContainsKey("LastVideoActualTimeSpentInSeconds"))
                            {
                                actualSeconds = Preferences.Get("LastVideoActualTimeSpentInSeconds", actualSeconds);
                            }

                            await activityService.UpdateActivityTrackingDetailsAsync(_workOutId, UserSession.AppRelease, UserSession.ConnectionToken,
                                false, ((ActivityResponse)activityResponse).GetDescription(), null, -1, actualSeconds);

                            // The returned tuple holds the page name and parameters used for the
                            // next navigation.
                            Tuple<string, NavigationParameters> updateSuccessTuple = await activityService.UpdateProgressAndNavigateAsync(UserSession.UserProfile.MemberID, _workOutId, "ImproveTrainingPage");
                            await Navigation.NavigateAsync(updateSuccessTuple.Item1, updateSuccessTuple.Item2);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                            return;
                        }
                        finally
                        {
                            OpenIsBusy = false;
                        }

                        break;
                    default:
                        // The header, id and type are carried forward so the feedback page works
                        // on the same workout. The type is added only when it is known.
                        NavigationParameters parameters = new NavigationParameters
                        {
                            { "HeaderText", _header },
                            { "WorkoutId", _workOutId },
                        };

                        if (!string.IsNullOrEmpty(_typeText))
                        {
                            parameters.Add("WorkoutType", _typeText);
                        }

                        await Navigation.NavigateAsync("ActivityFeedbackPage", parameters);

                        break;
                }
            }
        }

        /// <summary>
        /// Records and navigates the same way as a 3 to 5 response, but passes null where the
        /// response description would go.
        /// </summary>
        private async Task SkipFeedbackAsync()
        {
            try
            {
                OpenIsBusy = true;

                IActivityService activityService = _activityTypeStrategyService.GetActivityService(_typeText);

                int actualSeconds = 0;
                if (Preferences.ContainsKey("LastVideoActualTimeSpentInSeconds"))
                {
                    actualSeconds = Preferences.Get("LastVideoActualTimeSpentInSeconds", actualSeconds);
                }

                await activityService.UpdateActivityTrackingDetailsAsync(_workOutId, UserSession.AppRelease, UserSession.ConnectionToken,
                    false, null, null, -1, actualSeconds);

                Tuple<string, NavigationParameters> updateSuccessTuple = await activityService.UpdateProgressAndNavigateAsync(UserSession.UserProfile.MemberID, _workOutId, "ImproveTrainingPage");
                await Navigation.NavigateAsync(updateSuccessTuple.Item1, updateSuccessTuple.Item2);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return;
            }
            finally
            {
                OpenIsBusy = false;
            }
        }
        #endregion
    }
}
