/*
 * Shows a member's stretch workouts, with a row of category selectors that scroll the list to a
 * category and a completion response on each workout. On navigation to the page it first reads the
 * member's current week. It then fills WorkoutList either from the local repository or, on a first
 * visit, from the API, storing those API results in SQLite along with their equipment and
 * body-target children. After that it copies recent completion responses onto the listed workouts
 * and rebuilds the category selectors from the stored workouts. A per-member preference flag, set
 * when a workout is opened, decides which load path later visits take.
 */
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Events;
using Prism.Navigation;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;

namespace DradaLio.ViewModels
{
    public class StretchesWorkoutListPageViewModel : MovementProgramBaseViewModel
    {
        /// <summary>
        /// Week records, read both for the current week number and for the week 1 time stamp that
        /// bounds which completion responses are shown.
        /// </summary>
        private readonly IDataRepository<MovementProgramWeek> _movementprogramRepository;
        private readonly IDataRepository<WorkoutEquipment> _equipmentRepository;
        private readonly IDataRepository<WorkoutBodyTarget> _bodytargetRepository;
        /// <summary>
        /// Completion records; the last one per activity supplies each listed workout's
        /// ActivityResponse.
        /// </summary>
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        /// <summary>
        /// Holds the workouts shown here, and is also the source for the category selectors and for
        /// scroll indexes.
        /// </summary>
        private readonly IDataRepository<StretchesWorkout> _stretchesWorkoutRepository;

        public IEventAggregator Events => CoreServices?.Events;

        /// <summary>
        /// Stays 1 until SetCurrentWeek runs on navigation, which overwrites it with the member's
        /// current week number, or 0 when no week is flagged current.
        /// </summary>
        public int CURRENT_WEEK = 1;
        private ObservableCollection<CategorySelector> _categorySelectorSource = new ObservableCollection<CategorySelector>();
        private ObservableCollection<StretchesWorkout> _workoutList = new ObservableCollection<StretchesWorkout>();

        public StretchesWorkoutListPageViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService, IDataRepository<StretchesWorkout> stretchesWorkoutRepository, IDataRepository<MovementProgramWeek> movementprogramRepository, IDataRepository<WorkoutEquipment> equipmentRepository, IDataRepository<WorkoutBodyTarget> bodytargetRepository, IDataRepository<ActivityCompleted> activityCompletedRepository)
         : base(coreServices, movementProgramService)
        {
            _stretchesWorkoutRepository = stretchesWorkoutRepository;
            _movementprogramRepository = movementprogramRepository;
            _equipmentRepository = equipmentRepository;
            _bodytargetRepository = bodytargetRepository;
            _activityCompletedRepository = activityCompletedRepository;

            _stretchesWorkoutRepository = stretchesWorkoutRepository;
            // Both commands take an untyped parameter: a workout Id for selection and a category
            // text for the selector.
            SelectedWorkoutCommand = new AsyncCommand<object>(NavigateToWorkout);
            CategorySelectorChosenCommand = new AsyncCommand<object>(CategorySelectorChosen);
        }

        /// <summary>
        /// Set by the view to scroll its list; it receives the index found in
        /// CategorySelectorChosen.
        /// </summary>
        public Action<int> OnCollectionViewScrolled { get; set; }

        /// <summary>
        /// Finds the first stored workout whose uppercased category equals the chosen text and
        /// hands that index both to the view callback and to subscribers of CollectionScrollEvent.
        /// The texts match because PopulateCategories builds selector text with the same ToUpper
        /// call. The index is taken from the full repository list in the order it is returned.
        /// </summary>
        private async Task CategorySelectorChosen(object category)
        {
            try
            {
                string catTextChosen = Convert.ToString(category);
                var allItems = await _stretchesWorkoutRepository.GetAllAsync<StretchesWorkout>(includeChildren: true);
                // FindIndex returns -1 when nothing matches, and that -1 is still passed on to
                // both receivers.
                int index = allItems.FindIndex(0, item => item.Category.ToUpper() == catTextChosen);
                OnCollectionViewScrolled?.Invoke(index);
                Events.GetEvent<CollectionScrollEvent>().Publish(index);
            }
            catch (Exception ex)
            {
                // Any failure here, including one raised from the repository, is only logged.
                Logger.LogException(ex);
            }
        }

        public ICommand CategorySelectorChosenCommand { get; }
        public ObservableCollection<CategorySelector> CategorySelectorSource
        {
            get => _categorySelectorSource;
            set => SetProperty(ref _categorySelectorSource, value);
        }


        /// <summary>
        /// Filters all stored weeks to the signed-in member, keeps those flagged IsCurrentWeek and
        /// takes the first one's WeekNumber. FirstOrDefault on ints gives 0 when none is flagged,
        /// and that 0 is stored as well.
        /// </summary>
        private async Task SetCurrentWeek()
        {
            var allRawMovementProgramWeeks = await _movementprogramRepository.GetAllAsync<MovementProgramWeek>(includeChildren: true);
            var allMyMovementProgramWeeks = allRawMovementProgramWeeks.Where(a => a.MemberId == UserSession.UserProfile.MemberID)?.ToList();
            var allMyMovementProgramCurrentWeeks = allMyMovementProgramWeeks.Where(b => b.IsCurrentWeek);
            var currentWeek = allMyMovementProgramCurrentWeeks.Select(a => a.WeekNumber).FirstOrDefault();
            CURRENT_WEEK = currentWeek;
        }

        /// <summary>
        /// Declared async void, so the navigation call does not wait for loading to finish. Loading
        /// is skipped while activation questions are unanswered and on back navigation, which
        /// leaves WorkoutList and the categories as they were.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            var checkQues = await AreActivateQuestionsUnAnsweredAsync();
            if (checkQues)
            {
                return;
            }
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.Back)
            {
                return;
            }

            // Runs before any list loading so CURRENT_WEEK is set for this visit.
            await SetCurrentWeek();

            List<StretchesWorkout> workoutentityList = new List<StretchesWorkout>();

            //Api Calls
            bool hasBeenLoadedBefore = Preferences.Get($"HasStretchesStarted-{UserSession.UserProfile.MemberID}", false);
            // The flag is written only by NavigateToWorkout, so until the member opens a workout
            // every visit fetches from the API and rewrites the stored workouts; afterwards the
            // stored copy is shown without an API call.
            if (hasBeenLoadedBefore)
            {
                try
                {
                    //Get from Db
                    var allSiteStretches = await _stretchesWorkoutRepository.GetAllWithFilterAsync<StretchesWorkout>(e => e.MemberID == UserSession.UserProfile.MemberID, includeChildren: true);
                    // Clear then AddRange keeps the same collection instance, so bindings to
                    // WorkoutList see the change without a property notification.
                    WorkoutList.Clear();
                    WorkoutList.AddRange(allSiteStretches);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
            else
            {
                try
                {
                    StretchesResponseDto response = await Api.FetchStretches(new StretchesRequestDto()
                    {
                        AppRelease = UserSession.AppRelease,
                        ConnectionToken = UserSession.ConnectionToken
                    });

                    // Id numbering continues from the Id of the record GetFirstAsync returns, or
                    // from 0 when it returns null; for example, a returned Id of 12 gives three
                    // new workouts the Ids 13, 14 and 15. These Ids are what
                    // SelectedWorkoutCommand later receives.
                    var plus1 = await _stretchesWorkoutRepository.GetFirstAsync<int>(e => e.Id > 0, e => e.Id, false, includeChildren: true);
                    int currentId = plus1?.Id ?? 0;
                    foreach (var movementWorkOut in response.Workouts)
                    {
                        // Child lists start empty here; UpdateStretchesSqliteDataAsync fills them
                        // once the equipment and body-target rows are inserted.
                        StretchesWorkout workout = new StretchesWorkout
                        {
                            MemberID = UserSession.UserProfile.MemberID,
                            TipsAndTricks = movementWorkOut.TipsAndTricks,
                            Name = movementWorkOut.Name,
                            VideoUrlHD = movementWorkOut.VideoLinkHD,
                            VideoUrlMD = movementWorkOut.VideoLinkMD,
                            VideoUrlSD = movementWorkOut.VideoLinkSD,
                            InterstitialThumbNail = movementWorkOut.InterstitialThumbNail,
                            ThumbnailTile = movementWorkOut.ThumbnailTile,
                            ThumbnailRectangle = movementWorkOut.ThumbnailRectangle,
                            Category = movementWorkOut.Category,
                            ActivityId = movementWorkOut.ActivityId,
                            SuggestedTime = movementWorkOut.SuggestedTime,
                            Equipments = new(),
                            BodyTargets = new(),
                            Id = ++currentId
                        };
                        workoutentityList.Add(workout);
                    }
                    WorkoutList.Clear();
                    WorkoutList.AddRange(workoutentityList);
                    // The list is shown first, then the page waits for the SQLite write so later
                    // reads see the stored workouts. Any failure is only logged inside
                    // UpdateStretchesSqliteDataAsync.
                    await Task.Run(async () =>
                    {
                        await UpdateStretchesSqliteDataAsync(workoutentityList, response);
                    });
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }

            // Must run after WorkoutList is filled, since it only sets responses on workouts
            // already in the list.
            bool hasMemberIdPassed = await UpdateActivityResponses();

            // Categories are read from the repository, after any first-visit write has finished.
            bool catSelectorsPass = await PopulateCategories();
        }

        /// <summary>
        /// Returns false only when the completion repository gives null; it returns true after a
        /// logged exception as well.
        /// </summary>
        private async Task<bool> UpdateActivityResponses()
        {
            try
            {
                // Without a started movement program this time is not used, and the 7-day rule
                // below applies instead.
                DateTimeOffset firstWkTime = DateTimeOffset.Now;
                var allRawCompletedForActivityList = await _activityCompletedRepository.GetAllAsync<ActivityCompleted>(includeChildren: true);
                if (allRawCompletedForActivityList == null)
                {
                    return false;
                }

                // With a movement program started, only responses recorded after the member's week
                // 1 TimeStamp count, so completions from before the program are not shown.
                if (Preferences.Get($"HasMovementProgramStarted-{UserSession.UserProfile.MemberID}", false))
                {
                    var allRawMovementProgramWeeks = await _movementprogramRepository.GetAllAsync<MovementProgramWeek>(includeChildren: true);
                    var firstMovementProgramWeek = allRawMovementProgramWeeks.Where(mpw => mpw.MemberId == UserSession.UserProfile.MemberID)
                        .ToList()
                        .Where(mpww => mpww.WeekNumber == 1)
                        .FirstOrDefault();
                    firstWkTime = firstMovementProgramWeek.TimeStamp;
                }

                foreach (var item in WorkoutList)
                {
                        // Only the last matching completion for the activity is used, in the order
                        // the repository returned them.
                        var acl = allRawCompletedForActivityList.Where(a => a.ActivityId == item.ActivityId).ToList();
                        if (acl != null && acl.Count > 0)
                        {
                            var itemT = acl.Last();
                            if (itemT != null)
                            {
                                if (Preferences.Get($"HasMovementProgramStarted-{UserSession.UserProfile.MemberID}", false))
                                {
                                    if (itemT.TimeStamp > firstWkTime)
                                    {
                                        item.ActivityResponse = itemT.ActivityResponse;
                                    }
                                }
                                else
                                {
                                    // TimeSpan.Days counts whole days, so a response 7 days and 20
                                    // hours old still gives 7 and is copied, while one 8 days old
                                    // is not.
                                    var datetimeoffsetdiff = DateTimeOffset.Now - itemT.TimeStamp;
                                    var maxdays = 7;
                                    if (datetimeoffsetdiff.Days <= maxdays)
                                    {
                                        item.ActivityResponse = itemT.ActivityResponse;
                                    }
                                }
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return true;
        }

        /// <summary>
        /// Builds one selector per distinct uppercased category, in the order each first appears
        /// among all stored workouts, and replaces the contents of CategorySelectorSource with
        /// them. An empty or null repository result clears the selectors and returns false.
        /// </summary>
        private async Task<bool> PopulateCategories()
        {
            try
            {
                var allrawcategoryList = await _stretchesWorkoutRepository.GetAllAsync<StretchesWorkout>(includeChildren: true);
                var categoryList = new List<CategorySelector>();
                if (allrawcategoryList == null || allrawcategoryList.Count == 0)
                {
                    CategorySelectorSource.Clear();
                    CategorySelectorSource.AddRange(categoryList);
                    return false;
                }

                //Now pull display data
                foreach (var item in allrawcategoryList)
                {
                    var selector = new CategorySelector
                    {
                        CategoryText = item.Category.ToUpper()
                    };
                    // Compares uppercased text, so categories such as Neck and NECK collapse into
                    // one selector.
                    if (categoryList.Where(cat => cat.CategoryText == selector.CategoryText).ToList().Count <= 0)
                    {
                        categoryList.Add(selector);
                    }
                }
                CategorySelectorSource.Clear();
                CategorySelectorSource.AddRange(categoryList);

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return true;
        }

        /// <summary>
        /// Replaces the member's stored workouts with the fetched ones and rebuilds their equipment
        /// and body-target rows. The old records are read first so their Ids can still find the old
        /// child rows after the workouts themselves are deleted.
        /// </summary>
        private async Task UpdateStretchesSqliteDataAsync(List<StretchesWorkout> workoutentityList, StretchesResponseDto response)
        {
            try
            {
                //Get Workouts and Children for memberId
                var records = await _stretchesWorkoutRepository.GetAllWithFilterAsync<StretchesWorkout>(e => e.MemberID == UserSession.UserProfile.MemberID, includeChildren: true);

                //Remove Existing info
                if (workoutentityList.Any())
                {
                    // Deletion and insertion happen only when the API returned workouts, so an
                    // empty response leaves the old workouts stored.
                    await _stretchesWorkoutRepository.BulkDeleteAsync(records);
                    await _stretchesWorkoutRepository.InsertBulkAsync(workoutentityList);
                }

                //Remove Workout Children
                var workoutIds = records.Select(e => e.Id).ToList();
                // Old child rows are found through the old workout Ids in records, and are deleted
                // whether or not new workouts were inserted.
                var bodyTargetRecords = await _bodytargetRepository.GetAllWithFilterAsync<WorkoutBodyTarget>(e => workoutIds.Contains(e.StretchesWorkoutId), includeChildren: true);
                var equipmentRecords = await _equipmentRepository.GetAllWithFilterAsync<WorkoutEquipment>(e => workoutIds.Contains(e.StretchesWorkoutId), includeChildren: true);

                await _bodytargetRepository.BulkDeleteAsync(bodyTargetRecords);
                await _equipmentRepository.BulkDeleteAsync(equipmentRecords);

                // Add children records for each workout
                foreach (var movementWorkOut in response.Workouts)
                {
                    // Matched by Name within the new list, so when two fetched workouts share a
                    // name, FirstOrDefault gives both sets of children to the first one.
                    var workout = workoutentityList.FirstOrDefault(e => e.Name == movementWorkOut.Name && e.MemberID == UserSession.UserProfile.MemberID);
                    if (workout != null)
                    {
                        // Child rows carry only Description when inserted; they are also added to
                        // the workout's own lists so the final update saves them with their
                        // workout.
                        var workoutequipments = movementWorkOut.Equipments.Select(e => new WorkoutEquipment
                        {
                            Description = e.Description
                        }).ToList();
                        await _equipmentRepository.InsertBulkAsync(workoutequipments);

                        var workoutbodytargets = movementWorkOut.BodyTargets.Select(e => new WorkoutBodyTarget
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

                // Runs after every child insert so each workout is updated together with its
                // filled Equipments and BodyTargets.
                await _stretchesWorkoutRepository.UpdateBulkWithChildrenAsync(workoutentityList);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }


        public ObservableCollection<StretchesWorkout> WorkoutList
        {
            get => _workoutList;
            set => SetProperty(ref _workoutList, value);
        }

        public ICommand SelectedWorkoutCommand { get; }

        /// <summary>
        /// Sets the stored-data flag before navigating, so later visits to this page read from
        /// SQLite. The parameter is the workout's Id, and First throws when no workout in
        /// WorkoutList has it.
        /// </summary>
        private async Task NavigateToWorkout(object workoutId)
        {
            Preferences.Set($"HasStretchesStarted-{UserSession.UserProfile.MemberID}", true);

            int id = Convert.ToInt32(workoutId);
            var workout = WorkoutList.First(e => e.Id == id);

            // The target page receives the Id as text, the name or an empty string when it is
            // null, the fixed type STRETCHES and the HD video URL.
            var navParam = new NavigationParameters
            {
                { "WorkoutId", workoutId.ToString() },
                { "HeaderText", workout.Name ?? "" },
                { "WorkoutType", "STRETCHES"},
                { "VideoUrl", workout.VideoUrlHD}
            };
            await Navigation.NavigateAsync("MovementProgramWorkoutPage", navParam);
        }
    }
}
