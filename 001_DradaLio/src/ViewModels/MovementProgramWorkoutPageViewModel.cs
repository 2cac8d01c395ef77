/*
 * Shows a single workout and starts its video. A forward visit reads the workout id, the optional
 * workout type (defaulting to the movement program type) and the header text. It derives the icon,
 * frame colour and header from the type. It then loads the workout through the activity service
 * that IActivityTypeStrategyService returns for that type, so one page serves several workout
 * types. A back visit keeps the state already loaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Navigation;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using DradaLio.Functions;

using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;
using System.Linq;

namespace DradaLio.ViewModels
{
    public class MovementProgramWorkoutPageViewModel : MovementProgramBaseViewModel
    {
        private readonly IDataRepository<MovementProgramWeek> _movementprogramRepository;
        private readonly IActivityTypeStrategyService _activityTypeStrategyService;

        private int _workoutId;
        private string _workoutType;
        private string _header;
        private string _svgImg;
        private string _frameBgColour;
        private WorkoutGeneric _workout = new WorkoutGeneric();

        public WorkoutGeneric Workout
        {
            get => _workout;
            set => SetProperty(ref _workout, value);
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public string SvgImg
        {
            get => _svgImg;
            set => SetProperty(ref _svgImg, value);
        }

        public string FrameBgColour
        {
            get => _frameBgColour;
            set => SetProperty(ref _frameBgColour, value);
        }

        public MovementProgramWorkoutPageViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService,
            IDataRepository<MovementProgramWeek> movementprogramRepository, IActivityTypeStrategyService activityTypeStrategyService)
            : base(coreServices, movementProgramService)
        {
            _movementprogramRepository = movementprogramRepository;
            _activityTypeStrategyService = activityTypeStrategyService;
        }

        /// <summary>
        /// Hands back the three values OnNavigatedTo reads, in the same string form.
        /// </summary>
        protected override NavigationParameters UpdatePageNavigationParameters()
        {
            var retVal = new NavigationParameters();
            retVal.Add("WorkoutId", _workoutId.ToString());
            retVal.Add("HeaderText", Header);
            retVal.Add("WorkoutType", _workoutType);
            return retVal;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Returning here keeps the workout, header and colours from the earlier forward visit.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                return;

            if (parameters.ContainsKey("WorkoutId"))
            {
                _workoutId = Convert.ToInt32(parameters["WorkoutId"].ToString());
            }
            if (parameters.ContainsKey("WorkoutType"))
            {
                _workoutType = parameters["WorkoutType"].ToString();
            }
            else
            {
                _workoutType = "MOVEMENT_PROGRAM_WORKOUT";
            }
            // The icon and colour both depend on the type chosen above, so the type must be
            // settled first.
            SvgImg = WorkoutType.GetSvgForType(_workoutType);
            var colour = await MovementProgramService.GetProgramColour(UserSession.UserProfile.MemberID);
            FrameBgColour = WorkoutType.GetFrameBgColourForType(_workoutType, colour);
            _workoutId = Convert.ToInt32(parameters["WorkoutId"].ToString());
            Header = WorkoutType.GetHeaderText(parameters["HeaderText"].ToString(), _workoutType);

            // The activity service is picked by workout type and then asked for the generic
            // workout with this id.
            Workout = await _activityTypeStrategyService.GetActivityService(_workoutType).GetGenericWorkoutFromIdAsync(_workoutId);
        }

        /// <summary>
        /// Both commands are rebuilt on each property read and run their work through
        /// ExecuteTaskInLockAsync.
        /// </summary>
        public ICommand GoBackCommand => new DelegateCommand(async () =>
            await ExecuteTaskInLockAsync(async () => await Navigation.GoBackAsync())
        );

        public ICommand StartVideoCommand => new DelegateCommand(
            async () => await ExecuteTaskInLockAsync(async () => await StartVideoAsync())
        );

        private async Task StartVideoAsync()
        {
            try
            {
                // The flag key includes the member id, so each member on the device starts the
                // program separately.
                if (!Preferences.Get($"HasMovementProgramStarted-{UserSession.UserProfile.MemberID}", false))
                {
                    // The flag is set only after the update succeeds, so a failed write is repeated
                    // on a later start. The update is not awaited, so navigation does not wait for
                    // it, and its errors are logged inside the task.
                    Task.Run(async () =>
                    {
                        try
                        {
                        // Every stored week is fetched, then narrowed to the current member in
                        // memory.
                        var data = (await _movementprogramRepository.GetAllAsync<MovementProgramWeek>())
                        .Where(a => a.MemberId == UserSession.UserProfile.MemberID);
                        var list = new List<MovementProgramWeek>();

                        // All weeks are dated from today's midnight. Week 1 starts today and week
                        // n starts (n - 1) * 7 days later, so week 3 starts 14 days after week 1.
                        DateTimeOffset startDate = DateTimeOffset.Now.Date;
                        foreach (var item in data)
                        {

                            if (item.WeekNumber == 1)
                            {
                                item.TimeStamp = startDate;
                            }
                            else
                            {
                                double days = (item.WeekNumber - 1) * 7;
                                var week2Start = startDate.AddDays(days);
                                item.TimeStamp = week2Start;
                            }
                            list.Add(item);

                        }


                        await _movementprogramRepository.UpdateBulkAsync(list);
                        Preferences.Set($"HasMovementProgramStarted-{UserSession.UserProfile.MemberID}", true);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                        }
                    });
                }

                // Navigation happens whether or not the background update has finished. The header
                // passed on is the same text shown on this page.
                await Navigation.NavigateAsync("WorkOutVideoPage",
                        new NavigationParameters
                        {
                            { "VideoUrl", Workout.VideoUrlHD },
                            { "HeaderText", _header },
                            { "WorkoutId", Workout.Id },
                            { "WorkoutType", _workoutType }
                        });
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
