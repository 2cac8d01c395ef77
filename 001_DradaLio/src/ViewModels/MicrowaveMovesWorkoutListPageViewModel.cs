/*
 * Drives a page that lists the signed-in member's Microwave Moves workouts, with a strip of
 * category selectors that scroll the list. On forward navigation it reads the member's current
 * program week. It then fills WorkoutList from the local repository if a per-member preference
 * shows a workout has been opened, and otherwise from the API. Fetched workouts get local ids, are
 * shown at once and are saved with their equipment and body-target children. Each workout is then
 * marked with a recent activity response, and categories are rebuilt from the stored workouts.
 * Choosing a category becomes a list index sent to a callback and an event; choosing a workout
 * opens the workout page.
 */
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using DradaLio.Events;
using DradaLio.Models.Api;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// CoreServices, UserSession, Api, Logger, Navigation and AreActivateQuestionsUnAnsweredAsync
    /// are not declared here and come from the base view model chain.
    /// </summary>
    public class MicrowaveMovesWorkoutListPageViewModel : MovementProgramBaseViewModel
    {
        private readonly IDataRepository<MovementProgramWeek> _movementprogramRepository;
        private readonly IDataRepository<WorkoutEquipment> _equipmentRepository;
        private readonly IDataRepository<WorkoutBodyTarget> _bodytargetRepository;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        private readonly IDataRepository<MicrowaveMovesWorkout> _microwaveMovesWorkoutRepository;

        /// <summary>
        /// Yields null when CoreServices is null.
        /// </summary>
        public IEventAggregator Events => CoreServices?.Events;
        /// <summary>
        /// Starts at 1 and is overwritten by SetCurrentWeek on each forward navigation, becoming 0
        /// when the member has no week flagged as current.
        /// </summary>
        public int CURRENT_WEEK = 1;

        public MicrowaveMovesWorkoutListPageViewModel(
            ICoreServices coreServices,
            IMovementProgramService movementProgramService,
            IDataRepository<MicrowaveMovesWorkout> microwaveMovesWorkoutRepository,
            IDataRepository<MovementProgramWeek> movementprogramRepository,
            IDataRepository<WorkoutEquipment> equipmentRepository,
            IDataRepository<WorkoutBodyTarget> bodytargetRepository,
            IDataRepository<ActivityCompleted> activityCompletedRepository)
            : base(coreServices, movementProgramService)
        {
            _microwaveMovesWorkoutRepository = microwaveMovesWorkoutRepository;
            _movementprogramRepository = movementprogramRepository;
            _equipmentRepository = equipmentRepository;
            _bodytargetRepository = bodytargetRepository;
            _activityCompletedRepository = activityCompletedRepository;
            _microwaveMovesWorkoutRepository = microwaveMovesWorkoutRepository;

            // Both commands receive the raw binding parameter as object and convert it themselves.
            SelectedWorkoutCommand = new AsyncCommand<object>(NavigateToWorkout);
            CategorySelectorChosenCommand = new AsyncCommand<object>(CategorySelectorChosen);

        }

        /// <summary>
        /// Set from outside the view model; it receives the same index that CategorySelectorChosen
        /// publishes through CollectionScrollEvent.
        /// </summary>
        public Action<int> OnCollectionViewScrolled { get; set; }

        private async Task CategorySelectorChosen(object category)
        {
            try
            {
                // Selector texts are built upper-cased in PopulateCategories, so the parameter is
                // compared against upper-cased categories.
                string catTextChosen = Convert.ToString(category);
                List<MicrowaveMovesWorkout> workouts = await _microwaveMovesWorkoutRepository
                    .GetAllAsync<MicrowaveMovesWorkout>();

                // The index is a position in the list GetAllAsync returns, not in WorkoutList. For
                // categories Core, Legs, Core it gives 0 for "CORE" and 1 for "LEGS", and -1 when
                // nothing matches, which is still passed on.
                var result = workouts.FindIndex(0, a => a.Category.ToUpper() == catTextChosen);

                OnCollectionViewScrolled?.Invoke(result);

                Events.GetEvent<CollectionScrollEvent>().Publish(result);
            }
            catch (Exception e)
            {
                // Conversion, repository and publish failures are only logged, so the list simply
                // does not scroll.
                Logger.LogException(e);
            }
        }

        public ICommand CategorySelectorChosenCommand { get; }

        /// <summary>
        /// Refreshed with Clear and AddRange rather than replaced, so the bound view keeps the same
        /// collection instance.
        /// </summary>
        private ObservableCollection<CategorySelector> _categorySelectorSource = new ObservableCollection<CategorySelector>();

        public ObservableCollection<CategorySelector> CategorySelectorSource
        {
            get { return _categorySelectorSource; }
            set { SetProperty(ref _categorySelectorSource, value); }
        }

        private async Task SetCurrentWeek()
        {
            // Reads every week and filters in memory by member.
            List<MovementProgramWeek> mpWeeks = await _movementprogramRepository.GetAllAsync<MovementProgramWeek>();
            var mpWeekslist = mpWeeks.Where(a => a.MemberId == UserSession.UserProfile.MemberID).ToList();
            // FirstOrDefault on an int projection yields 0 when no week is current, and that 0 is
            // stored in CURRENT_WEEK.
            int weekNumber = mpWeekslist.Where(b => b.IsCurrentWeek).Select(a => a.WeekNumber).FirstOrDefault();
            CURRENT_WEEK = weekNumber;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Nothing is loaded while the activation questions are unanswered.
            if (await AreActivateQuestionsUnAnsweredAsync())
                return;

            // Returning from a pushed page keeps the list, categories and responses already
            // loaded.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                return;

            await SetCurrentWeek();

            List<MicrowaveMovesWorkout> workoutentityList = new List<MicrowaveMovesWorkout>();

            // The flag is set by NavigateToWorkout, so the API is used until the member first
            // opens a workout, then the locally saved copy.
            if (Preferences.Get($"HasMicrowaveMovesStarted-{UserSession.UserProfile.MemberID}", false))
            {
                try
                {
                    // On failure the log is written and WorkoutList keeps whatever it held.
                    var workouts = await _microwaveMovesWorkoutRepository.GetAllWithFilterAsync<MicrowaveMovesWorkout>(e => e.MemberID == UserSession.UserProfile.MemberID);
                    WorkoutList.Clear();
                    WorkoutList.AddRange(workouts);
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
            else
            {
                try
                {
                    // Failures from here to the save are logged and leave WorkoutList unchanged if
                    // they happen before it is refilled.
                    MicrowaveMovesResponseDto response = await Api.FetchMicrowaveMoves(new MicrowaveMovesRequestDto
                    {
                        AppRelease = UserSession.AppRelease,
                        ConnectionToken = UserSession.ConnectionToken
                    });

                    // The Id of the record GetFirstAsync returns, or 0 when it returns none, seeds
                    // the new ids. If it returns 12, three fetched workouts get ids 13, 14 and 15.
                    int id = (await _microwaveMovesWorkoutRepository.GetFirstAsync<int>(e => e.Id > 0,
                        e => e.Id, false))?.Id ?? 0;

                    foreach (WorkoutDto movementWorkOut in response.Workouts)
                    {
                        // Equipment and body-target lists start empty; UpdateMMSqliteDataAsync
                        // fills them on these same instances, which are also the ones shown in
                        // WorkoutList.
                        MicrowaveMovesWorkout workout = new MicrowaveMovesWorkout
                        {
                            MemberID = UserSession.UserProfile.MemberID,
                            TipsAndTricks = movementWorkOut.TipsAndTricks,
                            Name = movementWorkOut.Name,
                            VideoUrlHD = movementWorkOut.VideoLinkHD,
                            VideoUrlMD = movementWorkOut.VideoLinkMD,
                            VideoUrlSD = movementWorkOut.VideoLinkSD,
                            ThumbnailRectangle = movementWorkOut.ThumbnailRectangle,
                            InterstitialThumbNail = movementWorkOut.InterstitialThumbNail,
                            ThumbnailTile = movementWorkOut.ThumbnailTile,
                            Category = movementWorkOut.Category,
                            ActivityId = movementWorkOut.ActivityId,
                            SuggestedTime = movementWorkOut.SuggestedTime,
                            Equipments = new List<WorkoutEquipment>(),
                            BodyTargets = new List<WorkoutBodyTarget>(),
                            Id = ++id
                        };

                        workoutentityList.Add(workout);
                    }

                    // The fetched workouts are shown before they are saved. Saving runs in the
                    // background and is awaited before the categories are read.
                    WorkoutList.Clear();
                    WorkoutList.AddRange(workoutentityList);

                    // Failures inside are only logged by UpdateMMSqliteDataAsync itself.
                    await Task.Run(async () =>
                    {
                        await UpdateMMSqliteDataAsync(workoutentityList, response);
                    });
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }

            // Both run after either branch, including after a logged failure, so responses and
            // categories reflect whatever was loaded or stored.
            await UpdateActivityResponses();
            await PopulateCategories();
        }

        private async Task<bool> UpdateActivityResponses()
        {
            // Default cutoff when no movement program has started; only the week 1 timestamp
            // replaces it.
            DateTimeOffset firstWkTime = DateTimeOffset.Now;

            try
            {
                List<ActivityCompleted> allRawCompletedForActivityList =
                    await _activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(
                        a => a.MemberId == UserSession.UserProfile.MemberID);

                // The only path that returns false; once the exception handler is reached the
                // method still returns true.
                if (allRawCompletedForActivityList == null)
                {
                    return false;
                }

                // Once the member's movement program has started, a response counts only if it was
                // recorded after week 1 began.
                if (Preferences.Get($"HasMovementProgramStarted-{UserSession.UserProfile.MemberID}", false))
                {
                    var memberMovementProgram = await _movementprogramRepository.GetAllAsync<MovementProgramWeek>();

                    var mmpProgram = memberMovementProgram
                        .Where(mpw => mpw.MemberId == UserSession.UserProfile.MemberID).ToList();

                    var mmpWeek1 = mmpProgram.Where(mpww => mpww.WeekNumber == 1).FirstOrDefault();
                    firstWkTime = mmpWeek1.TimeStamp;
                }

                foreach (var item in WorkoutList)
                {
                    // Completions are matched to workouts by ActivityId across all of the member's
                    // records.
                    var rawCompleted = allRawCompletedForActivityList.Where(a => a.ActivityId == item.ActivityId).ToList();

                    if (rawCompleted != null && rawCompleted.Count != 0)
                    {
                        // The last matching record in repository order is taken as the latest
                        // completion.
                        var itemCompleted = rawCompleted.Last();
                        if (itemCompleted != null)
                        {
                            if (Preferences.Get($"HasMovementProgramStarted-{UserSession.UserProfile.MemberID}", false))
                            {
                                // Strictly later than the week 1 timestamp, so a completion
                                // stamped exactly at it is ignored.
                                if (itemCompleted.TimeStamp > firstWkTime)
                                {
                                    item.ActivityResponse = itemCompleted.ActivityResponse;
                                }
                            }
                            else
                            {
                                // Without a started program, a response counts for a week.
                                // TimeSpan.Days truncates, so 7 days 20 hours gives 7 and is
                                // applied, while 8 days 1 hour gives 8 and is not.
                                var dayDifference = DateTimeOffset.Now - itemCompleted.TimeStamp;
                                int varDaysToCompare = 7;

                                if (dayDifference.Days <= varDaysToCompare)
                                {
                                    item.ActivityResponse = itemCompleted.ActivityResponse;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return true;
        }

        private async Task<bool> PopulateCategories()
        {
            try
            {
                // Reads every stored workout with no member filter, so categories come from the
                // repository rather than from WorkoutList.
                List<MicrowaveMovesWorkout> microwaveMovesWorkouts = await _microwaveMovesWorkoutRepository
                    .GetAllAsync<MicrowaveMovesWorkout>();

                List<CategorySelector> categorysources = new List<CategorySelector>();

                // An empty store clears the selectors and returns false; a caught exception
                // returns true with the selectors unchanged.
                if (microwaveMovesWorkouts == null || microwaveMovesWorkouts.Count == 0)
                {
                    CategorySelectorSource.Clear();
                    CategorySelectorSource.AddRange(categorysources);
                    return false;
                }

                // Categories keep the order of first appearance. Core, legs, CORE gives CORE then
                // LEGS, since duplicates are found after upper-casing.
                foreach (var item in microwaveMovesWorkouts)
                {
                    string catText = item.Category.ToUpper();

                    CategorySelector cs = new CategorySelector
                    {
                        CategoryText = $"{catText}"
                    };

                    // A linear search per workout, checking the selectors collected so far.
                    List<CategorySelector> dup = categorysources.Where(cat => cat.CategoryText == cs.CategoryText).ToList();
                    if (dup.Count > 0)
                    {
                        continue;
                    }
                    else
                    {
                        categorysources.Add(cs);
                    }
                }

                CategorySelectorSource.Clear();
                CategorySelectorSource.AddRange(categorysources);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            return true;
        }

        private async Task UpdateMMSqliteDataAsync(List<MicrowaveMovesWorkout> workoutentityList, MicrowaveMovesResponseDto response)
        {
            try
            {
                // Fetched before deletion, so their ids still identify the children that belong to
                // the replaced workouts.
                var records = await _microwaveMovesWorkoutRepository.GetAllWithFilterAsync<MicrowaveMovesWorkout>(e => e.MemberID == UserSession.UserProfile.MemberID);

                // An empty API result leaves the member's stored workouts in place.
                if (workoutentityList.Any())
                {
                    await _microwaveMovesWorkoutRepository.BulkDeleteAsync(records);
                    await _microwaveMovesWorkoutRepository.InsertBulkAsync(workoutentityList);
                }

                // Ids of the previous records, used to remove their equipment and body-target rows
                // whether or not the workouts were replaced.
                List<int> workoutIds = records.Select(e => e.Id).ToList();

                List<WorkoutBodyTarget> bodyTargetRecords =
                    await _bodytargetRepository.GetAllWithFilterAsync<WorkoutBodyTarget>(e =>
                        workoutIds.Contains(e.MicrowaveMovesWorkoutId));

                List<WorkoutEquipment> equipmentRecords =
                    await _equipmentRepository.GetAllWithFilterAsync<WorkoutEquipment>(e =>
                        workoutIds.Contains(e.MicrowaveMovesWorkoutId));

                await _bodytargetRepository.BulkDeleteAsync(bodyTargetRecords);
                await _equipmentRepository.BulkDeleteAsync(equipmentRecords);

                foreach (WorkoutDto movementWorkOut in response.Workouts)
                {
                    // Matched by name and member; when two fetched workouts share a name, both
                    // DTOs attach their children to the first one.
                    var workout = workoutentityList.FirstOrDefault(e => e.Name == movementWorkOut.Name &&
                                                                        e.MemberID == UserSession.UserProfile.MemberID);
                    if (workout != null)
                    {
                        // Child rows are built with only a description and inserted before being
                        // attached; the parent link is left to the update with children below.
                        var workoutequipments = movementWorkOut.Equipments
                            .Select(e => new WorkoutEquipment
                            {
                                Description = e.Description
                            }).ToList();

                        // Inserted even when empty, while the AddRange calls below are guarded by
                        // Any.
                        await _equipmentRepository.InsertBulkAsync(workoutequipments);

                        var workoutbodytargets = movementWorkOut.BodyTargets
                            .Select(e => new WorkoutBodyTarget
                            {
                                Description = e.Description
                            }).ToList();

                        await _bodytargetRepository.InsertBulkAsync(workoutbodytargets);

                        if (workoutequipments.Any())
                        {
                            workout.Equipments.AddRange(workoutequipments);
                        }

                        if (workoutbodytargets.Any())
                        {
                            workout.BodyTargets.AddRange(workoutbodytargets);
                        }
                    }
                }

                // Saves the new workouts together with the child lists attached in the loop.
                await _microwaveMovesWorkoutRepository.UpdateBulkWithChildrenAsync(workoutentityList);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private ObservableCollection<MicrowaveMovesWorkout> _workoutList = new ObservableCollection<MicrowaveMovesWorkout>();

        public ObservableCollection<MicrowaveMovesWorkout> WorkoutList
        {
            get { return _workoutList; }
            set { SetProperty(ref _workoutList, value); }
        }

        public ICommand SelectedWorkoutCommand { get; }

        private async Task NavigateToWorkout(object workoutId)
        {
            // Recorded before the lookup and navigation, so later visits load from the local store
            // even if opening this workout fails.
            Preferences.Set($"HasMicrowaveMovesStarted-{UserSession.UserProfile.MemberID}", true);

            // The command parameter must convert to an int that is the Id of a workout in
            // WorkoutList, or First throws.
            int id = Convert.ToInt32(workoutId);
            MicrowaveMovesWorkout workout = WorkoutList.First(e => e.Id == id);

            // The id is sent as text, the workout type as a fixed tag, and only the HD video link
            // is passed on.
            NavigationParameters param = new NavigationParameters
            {
                { "WorkoutId", workoutId.ToString() },
                { "HeaderText", workout.Name },
                { "WorkoutType", "MICROWAVE_MOVES" },
                { "VideoUrl", workout.VideoUrlHD }
            };
            await Navigation.NavigateAsync("MovementProgramWorkoutPage", param);
        }
    }
}
