/*
 * Drives a workout video page. On forward navigation it reads the workout type, header, id and
 * video URL from the navigation parameters. It then loads the workout through the activity service
 * chosen for that type and replaces the passed video URL with one picked from the stored
 * video-quality preference or a measured download speed. A stopwatch shared by StartMediaTimer,
 * PauseWorkout, ResumeWorkout and NavigateToCompletionAsync counts only the time it runs, and its
 * elapsed milliseconds go to the completion page as TotalTime. The cancel command navigates to a
 * feedback page, and the close command publishes an event.
 */
using DradaLio.Events;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Services;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class WorkOutVideoPageViewModel : MovementProgramBaseViewModel
    {
        /// <summary>
        /// Read from the "WorkoutId" parameter and passed on to both the completion page and the
        /// feedback page.
        /// </summary>
        private int _workOutId;
        /// <summary>
        /// Starts stopped, and only StartMediaTimer and ResumeWorkout run it. Stop keeps the
        /// accumulated count, so paused periods are left out of TotalTime.
        /// </summary>
        private readonly Stopwatch _stopwatch;
        /// <summary>
        /// Stays null on a first visit that has no "WorkoutType" parameter. It also selects the
        /// activity service, the header, the image and the colour.
        /// </summary>
        private string _workoutType;
        private readonly IActivityTypeStrategyService _activityTypeStrategyService;
        public WorkOutVideoPageViewModel(
            ICoreServices coreServices,
            IMovementProgramService movementProgramService,
            IActivityTypeStrategyService activityTypeStrategyService)
            : base(coreServices, movementProgramService)
        {
            _activityTypeStrategyService = activityTypeStrategyService;
            _stopwatch = new Stopwatch();
            // The end-workout choice starts hidden, and the loading state stays true until
            // StartMediaTimer clears it.
            ShowEndWorkout = false;
            IsVideoLoading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Coming back from a later page keeps the loaded workout, URL and timer as they are
            // instead of reloading them.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                return;
            }
            if (parameters.ContainsKey("WorkoutType"))
            {
                _workoutType = parameters["WorkoutType"].ToString();
            }
            var activityService = _activityTypeStrategyService.GetActivityService(_workoutType);
            // HeaderText and VideoUrl are read by indexing, so a missing key throws here.
            Header = WorkoutType.GetHeaderText(parameters["HeaderText"].ToString(), _workoutType);
            _workOutId = parameters.GetValue<int>("WorkoutId");
            // The passed URL is shown first and is replaced at the end, once the workout is loaded
            // and a quality is chosen.
            VideoUrl = parameters["VideoUrl"].ToString();
            SvgImg = WorkoutType.GetSvgForType(_workoutType);
            string programColour = await MovementProgramService.GetProgramColour(UserSession.UserProfile.MemberID);
            FrameBgColour = WorkoutType.GetFrameBgColourForType(_workoutType, programColour);
            // The loaded Workout supplies the three quality-specific URLs that the next step
            // chooses from.
            var data = await activityService.GetGenericWorkoutFromIdAsync(_workOutId);
            Workout = data;
            string videoURL = await CheckVideoQualityAndUpdateVideoURL(Workout);
            VideoUrl = videoURL;
        }

        /// <summary>
        /// Maps the quality preference to one of the workout's URLs: Auto measures speed, High
        /// gives VideoUrlHD, Medium gives VideoUrlMD and Low gives VideoUrlSD. With no preference
        /// stored, the default Low applies. Any other stored string matches no branch, and an empty
        /// string is returned.
        /// </summary>
        public async Task<string> CheckVideoQualityAndUpdateVideoURL(WorkoutGeneric workout)
        {
            string currentQualitySetting = "Low"; // Default setting to low
            string latestVideoURL = string.Empty;
            string popupMsg = "Your Speed = ";
            if (Preferences.ContainsKey("VideoQuality"))
            {
                //get current setting for video quality
                currentQualitySetting = Preferences.Get("VideoQuality", "Low");
            }
            if (currentQualitySetting == "Auto")
            {
                //based on internet speed get the best suited video for the system
                double speed = await CheckInternetSpeed();
                // Thresholds on the measured rate: 7500 or more picks HD, 4500 up to 7500 picks
                // MD, and anything lower, including the 0 from a failed test, picks SD.
                if (speed >= 7500)
                {
                    popupMsg = popupMsg + speed.ToString() + "kbps So you get HD";
                    latestVideoURL = workout.VideoUrlHD;
                }
                else if (speed >= 4500)
                {
                    popupMsg = popupMsg + speed.ToString() + "kbps So you get MD";
                    latestVideoURL = workout.VideoUrlMD;
                }
                else
                {
                    popupMsg = popupMsg + speed.ToString() + "kbps So you get SD";
                    latestVideoURL = workout.VideoUrlSD;
                }
            }
            else if (currentQualitySetting == "High")
            {
                popupMsg = "Your profile settings = HD";
                latestVideoURL = workout.VideoUrlHD;
            }
            else if (currentQualitySetting == "Medium")
            {
                popupMsg = "Your profile settings = MD";
                latestVideoURL = workout.VideoUrlMD;
            }
            else if (currentQualitySetting == "Low")
            {
                popupMsg = "Your profile settings = SD";
                latestVideoURL = workout.VideoUrlSD;
            }
            return latestVideoURL;
        }

        /// <summary>
        /// Times one download of a fixed file and returns its size in whole kilobytes (integer
        /// division by 1024) per elapsed second, rounded to two places. Any exception returns 0.
        /// For example, 2,097,152 bytes in 0.5 s gives 2048 / 0.5 = 4096, which selects SD.
        /// </summary>
        public async Task<double> CheckInternetSpeed()
        {
            // The start time is taken before the client is created, so client setup falls inside
            // the measured interval.
            DateTime dt1 = DateTime.Now;
            double ds = 0;
            try
            {
                HttpClient client = new HttpClient();
                string url = "https://media.mealprovider.example/images/SPEEDTEST/DO_NOT_REMOVE_SPEED_TEST.docx";
                var res = await client.GetByteArrayAsync(url);
                DateTime dt2 = DateTime.Now;
                ds = Math.Round(res.Length / 1024 / (dt2 - dt1).TotalSeconds, 2);
            }
            catch (Exception)
            {
                ds = 0;
            }
            return ds;
        }

        public async Task NavigateToCompletionAsync()
        {
            // Stopping first fixes the elapsed count that is sent as TotalTime, a long in
            // milliseconds.
            _stopwatch.Stop();
            var parameters = new NavigationParameters
            {
                { "HeaderText", _header },
                { "WorkoutId", _workOutId },
                { "TotalTime", _stopwatch.ElapsedMilliseconds },
                { "WorkoutType", _workoutType }
            };

            await Navigation.NavigateAsync("WorkoutCompletionPage", parameters);
        }

        /// <summary>
        /// Pausing stops the clock and shows the end-workout choice; ResumeWorkout reverses both.
        /// </summary>
        public void PauseWorkout()
        {
            _stopwatch.Stop();
            ShowEndWorkout = true;
        }

        public void ResumeWorkout()
        {
            ShowEndWorkout = false;
            _stopwatch.Start();
        }

        private WorkoutGeneric _workout = new WorkoutGeneric();
        public WorkoutGeneric Workout
        {
            get => _workout;
            set => SetProperty(ref _workout, value);
        }

        private bool _showEndWorkout;
        public bool ShowEndWorkout
        {
            get => _showEndWorkout;
            set => SetProperty(ref _showEndWorkout, value);
        }

        private string _header;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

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

        private bool _isVideoLoading;
        public bool IsVideoLoading
        {
            get => _isVideoLoading;
            set => SetProperty(ref _isVideoLoading, value);
        }

        /// <summary>
        /// Starts timing and ends the loading state. Calling it again after a stop continues the
        /// count without resetting it.
        /// </summary>
        public void StartMediaTimer()
        {
            _stopwatch.Start();
            IsVideoLoading = false;
        }

        private string _videoUrl;
        public string VideoUrl
        {
            get => _videoUrl;
            set => SetProperty(ref _videoUrl, value);
        }

        /// <summary>
        /// Each read of these properties creates a new AsyncCommand instance.
        /// </summary>
        public ICommand CancelWorkoutCommand => new AsyncCommand(NavigateToFeedback);
        public ICommand CloseWorkoutCommand => new AsyncCommand(CloseWorkout);

        private Task CloseWorkout()
        {
            Events.GetEvent<CloseButtonTappedEvent>().Publish();
            return Task.CompletedTask;
        }

        private async Task NavigateToFeedback()
        {
            try
            {
                // The end-workout choice is hidden before navigating, and no TotalTime is passed
                // to the feedback page.
                ShowEndWorkout = false;
                var parameters = new NavigationParameters
                {
                    { "HeaderText", _header },
                    { "WorkoutId", _workOutId },
                    { "WorkoutType", _workoutType }
                };

                await Navigation.NavigateAsync("ImproveTrainingPage", parameters);
            }
            catch (Exception ex)
            {
                // Navigation failures are logged and not rethrown.
                Logger.LogException(ex);
            }
        }
    }
}
