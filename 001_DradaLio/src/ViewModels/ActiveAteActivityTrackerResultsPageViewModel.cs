/*
 * Backs the activity tracker page. For one chosen program week it builds a week selector, sums the
 * member's activity time, counts standard and custom workouts, sets the progress bar and fills
 * three lists of completed activities, all from the member's completed-activity records.
 * LoadResults holds a one-permit lock and runs GetWeekInfo first, which fixes
 * GlobalSelectedWkNumber, then RefreshPage, whose steps run in a set order.
 * PopulateCompletionBarImg parses the strings that PopulateTotalsText sets, and SetupAccordions
 * resets visibility before the list methods hide empty sections. Loads start when the page
 * appears, when the tab becomes active and when the weight-loss data event fires. Choosing a week
 * refreshes without the lock, and the accordion commands switch arrow glyphs and list visibility.
 */
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.Views;
using Prism;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using DradaLio.Models.Api;
using DradaLio.Services.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Plugin.FirebaseAnalytics;


namespace DradaLio.ViewModels
{
    /// <summary>
    /// Prism view model whose bindable properties go through SetProperty, so the refresh methods
    /// update the bound view just by assigning them.
    /// </summary>
    public class ActiveAteActivityTrackerResultsPageViewModel : ViewModelBase
    {
        private readonly IActiveAteAnswerDataStore _activeAteAnswerDataStore;
        private readonly IActiveAteQuestionDataStore _activeAteQuestionDataStore;
        private readonly IMovementProgramService _movementProgramService;
        private readonly IDataRepository<MovementProgramWeek> _movementProgramWeekRepository;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        private readonly IDataRepository<Workout> _workoutRepository;
        private readonly IDataRepository<MicrowaveMovesWorkout> _microwaveMovesWorkoutRepository;
        private readonly IDataRepository<StretchesWorkout> _stretchesWorkoutRepository;
        private readonly ICoreServices coreServices;

        /// <summary>
        /// Week number that every query filters on. Zero means nothing is chosen yet: GetWeekInfo
        /// then takes the week flagged current and stores it here, and WeekSelectorChosen
        /// overwrites it. It is a plain field, so writing it raises no change notification.
        /// </summary>
        public int GlobalSelectedWkNumber;

        private bool _completedWorkoutsAccordionIsVisible;
        private bool _customTotalIsVisible;
        private bool _moreWorkoutsAccordionIsVisible;
        private bool _microwaveMovesCompletedWorkoutsAccordionIsVisible;
        private bool _customCompletedWorkoutsAccordionIsVisible;
        private bool _activityCompletedWorkoutsListIsVisible;
        private bool _microwaveMovesCompletedWorkoutsListIsVisible;
        private bool _activityCustomCompletedWorkoutsListIsVisible;
        private bool _moreWorkoutsListIsVisible;

        private string _activityProgressLinkImg;
        private string _placeHoldeActivityProgressImg;
        private string _placeHolderActivityCompletedWorkoutImg;

        private int _numOfGraphMaxValue;
        private int _numOfGraphCompleted;
        /// <summary>
        /// Overwritten by PopulateTotalsText on each refresh. These are fields rather than locals,
        /// so if a later step throws they keep the values from the last run.
        /// </summary>
        private int countOfOriginalWorkoutsCompleted = 0;
        private int countOfRawTotal = 0;

        private string _numOfCompletedStandardWorkouts;
        private string _numOfStandardWorkoutsTotal;
        private string _numOfCompletedCustomWorkoutsTotal;

        /// <summary>
        /// Backing field of TotalWeeklyTimeString. Only writes through the property setter go
        /// through SetProperty.
        /// </summary>
        public string _totalWeeklyTimeString = string.Empty;

        private string _completedWorkoutsArrow;
        private string _microwaveMovesCompletedWorkoutsArrow;
        private string _customCompletedWorkoutsArrow;
        private string _moreWorkoutsArrow;

        /// <summary>
        /// The collections are created once. The refresh methods Clear and refill them instead of
        /// replacing them, so the view stays bound to the same instances.
        /// </summary>
        private ObservableCollection<WeekSelector> _weekSelectorList =
            new ObservableCollection<WeekSelector>();

        private ObservableCollection<ActivityCompletedWorkout> _activityCompletedWorkoutsList =
            new ObservableCollection<ActivityCompletedWorkout>();

        private ObservableCollection<ActivityCompletedWorkout> _microwaveMovesCompletedWorkoutsList =
            new ObservableCollection<ActivityCompletedWorkout>();

        private ObservableCollection<ActivityCompletedWorkout> _activityCustomCompletedWorkoutsList =
            new ObservableCollection<ActivityCompletedWorkout>();

        private ObservableCollection<ActivityCompletedWorkout> _moreWorkoutsList =
            new ObservableCollection<ActivityCompletedWorkout>();

        /// <summary>
        /// GetWeekInfo marks the matched week SELECTED and every other week NEW. WeekSelectorChosen
        /// finds the previous choice by comparing against SELECTED, so one item should carry it at
        /// a time.
        /// </summary>
        private const string WEEK_SELECTOR_OLD = "OLD";
        private const string WEEK_SELECTOR_NEW = "NEW";
        private const string WEEK_SELECTOR_SELECTED = "SELECTED";


        /// <summary>
        /// Image names assigned to the placeholder properties. SetupAccordions reapplies the
        /// completed-workout one on every refresh.
        /// </summary>
        private const string PLACEHOLDER_COMPLETION_HEADER_IMG = "ActivityProgress_PLACEHOLDER.jpg";
        private const string PLACEHOLDER_ACTIVITY_COMPLETED_WORKOUT_IMG = "PlaceHolderActivityCompletedWorkout_PLACEHOLDER.jpg";

        public ICommand WeekSelectorChosenCommand { get; }

        
        /// <summary>
        /// Every read of this property builds a new DelegateCommand. The navigation runs inside
        /// ExecuteTaskInLockAsync, which is given the command name.
        /// </summary>
        public ICommand AddCustomActivityCommand => new DelegateCommand(async () =>
        {
            await ExecuteTaskInLockAsync(async () =>
            {
                await Navigation.NavigateAsync("AddCustomActivityPage");
            }, nameof(AddCustomActivityCommand));
        });

        public ICommand ProgressProgramCommand { get; }

        public ICommand OpenAddCustomActivityCommand { get; }

        public ICommand ToggleAccordionCommand { get; }


        private readonly IActiveAteAnswerDataStore activeAteAnswerDataStore;

        /// <summary>
        /// One permit, so loads started by OnAppearing, RaiseIsActiveChanged and the data event run
        /// one after another. Without it their Clear and Add steps on the bound lists and the week
        /// selector could interleave.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _loadResultsLock = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// Stores the dependencies, subscribes to the data event and wires the commands. The answer
        /// store arrives once but is kept in two fields.
        /// </summary>
        public ActiveAteActivityTrackerResultsPageViewModel(ICoreServices coreServices, IActiveAteAnswerDataStore activeAteAnswerDataStore,
            IDataRepository<MovementProgramWeek> movementProgramWeekRepository,
            IDataRepository<ActivityCompleted> activityCompletedRepository,
            IDataRepository<Workout> workoutRepository,
            IActiveAteQuestionDataStore activeAteQuestionDataStore,
            IMovementProgramService movementProgramService,
            IDataRepository<MicrowaveMovesWorkout> microwaveMovesWorkoutRepository,
            IDataRepository<StretchesWorkout> stretchesWorkoutRepository) : base(coreServices)
        {
            this.coreServices = coreServices;
            // CheckIfActiveAteResetBtnAvailableAsync reads this field, not
            // _activeAteAnswerDataStore.
            this.activeAteAnswerDataStore = activeAteAnswerDataStore;
            _movementProgramWeekRepository = movementProgramWeekRepository;
            _activityCompletedRepository = activityCompletedRepository;
            _workoutRepository = workoutRepository;
            _microwaveMovesWorkoutRepository = microwaveMovesWorkoutRepository;
            _stretchesWorkoutRepository = stretchesWorkoutRepository;
            _activeAteAnswerDataStore = activeAteAnswerDataStore;
            _activeAteQuestionDataStore = activeAteQuestionDataStore;
            _movementProgramService = movementProgramService;

            // Each time WeightLossDataUpdatedEvent is published, this runs a full reload through
            // the same lock as the page loads.
            Events.GetEvent<Events.WeightLossDataUpdatedEvent>().Subscribe(async () =>
            {
                await LoadResults();
            });

            // AsyncCommand comes from Xamarin.CommunityToolkit. The generic forms hand the XAML
            // command parameter over as object; for example ToggleAccordionCommand receives an id
            // such as "Completed".
            ProgressProgramCommand = new AsyncCommand(ProgressProgram);
            OpenAddCustomActivityCommand = new AsyncCommand(OpenAddCustomActivity);
            WeekSelectorChosenCommand = new AsyncCommand<object>(WeekSelectorChosen);
            ToggleAccordionCommand = new AsyncCommand<object>(ToggleCompletedWorkoutAccordion);

            Title = "Activity Tracker";
        }


        /// <summary>
        /// Lists the custom activities for the selected week, matched on WeekNumber rather than
        /// OriginalWeekNumber and skipping progressed-program records. It does not filter on
        /// IsCompleted, so incomplete entries appear too, with their flag copied so the view can
        /// show it.
        /// </summary>
        private async Task<bool> PopulateCustomCompletedList()
        {
            // Cleared after the query, so overlapping refreshes do not both fill the list.
            var memberActivities = await this._activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID);
            ActivityCustomCompletedWorkoutsList.Clear();

            foreach (var activityCompletedRecord in memberActivities.Where(b => b.WeekNumber == this.GlobalSelectedWkNumber).Where(c => c.ActivityType == "CUSTOM_ACTIVITY").Where(d => d.HasProgressedProgram == false))
            {
                ActivityCompletedWorkout thisActivity = new ActivityCompletedWorkout
                {
                    ActivityResponse = activityCompletedRecord.ActivityResponse,
                    ActivityTitle = activityCompletedRecord.ActivityName,
                    Category = activityCompletedRecord.ActivityCategory,
                    ThumbnailTile = activityCompletedRecord.ActivityThumbnailTile,
                    ActivityTime = activityCompletedRecord.TimeTaken,
                    IsCompleted = activityCompletedRecord.IsCompleted
                };

                ActivityCustomCompletedWorkoutsList.Add(thisActivity);
            }

            // This has to run after SetupAccordions, which sets every accordion visible. Here the
            // custom section is hidden again when no record matched.
            if (ActivityCustomCompletedWorkoutsList.Count == 0)
            {
                CustomCompletedWorkoutsAccordionIsVisible = false;
            }
            else
            {
                CustomCompletedWorkoutsAccordionIsVisible = true;
            }

            return true;
        }


        /// <summary>
        /// Lists the selected week's completed microwave-moves records, matched on WeekNumber and
        /// skipping progressed-program records. If none match, the section is hidden.
        /// </summary>
        private async Task<bool> PopulateMicrowaveMovesCompletedList()
        {
            // Cleared after the query, so overlapping refreshes do not both fill the list.
            var memberActivities = await this._activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID);
            MicrowaveMovesCompletedWorkoutsList.Clear();

            foreach (var activityCompletedRecord in memberActivities.Where(b => b.WeekNumber == this.GlobalSelectedWkNumber).Where(c => c.ActivityType == "MICROWAVE_MOVES").Where(d => d.HasProgressedProgram == false).Where(e => e.IsCompleted == true))
            {


                ActivityCompletedWorkout thisActivity = new ActivityCompletedWorkout
                {
                    ActivityResponse = activityCompletedRecord.ActivityResponse,
                    ActivityTitle = activityCompletedRecord.ActivityName,
                    Category = activityCompletedRecord.ActivityCategory,
                    ThumbnailTile = activityCompletedRecord.ActivityThumbnailTile,
                    ActivityTime = activityCompletedRecord.TimeTaken,
                    IsCompleted = activityCompletedRecord.IsCompleted
                };

                MicrowaveMovesCompletedWorkoutsList.Add(thisActivity);
            }

            if (MicrowaveMovesCompletedWorkoutsList.Count == 0)
            {
                MicrowaveMovesCompletedWorkoutsAccordionIsVisible = false;
            }
            else
            {
                MicrowaveMovesCompletedWorkoutsAccordionIsVisible = true;
            }

            return true;
        }


        /// <summary>
        /// Lists completed movement-program workouts by OriginalWeekNumber. A week-2 workout
        /// finished while week 3 was current therefore appears under week 2. This method leaves
        /// CompletedWorkoutsAccordionIsVisible untouched, so the section stays visible from
        /// SetupAccordions even when the list is empty.
        /// </summary>
        private async Task<bool> PopulateActivityCompletedList()
        {
            // Cleared after the query, so overlapping refreshes do not both fill the list.
            var memberActivities = await this._activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID);
            ActivityCompletedWorkoutsList.Clear();

            foreach (var activityCompletedRecord in memberActivities.Where(b => b.OriginalWeekNumber == this.GlobalSelectedWkNumber).Where(c => c.ActivityType == "MOVEMENT_PROGRAM_WORKOUT").Where(d => d.HasProgressedProgram == false).Where(e => e.IsCompleted == true))
            {
                ActivityCompletedWorkout thisActivity = new ActivityCompletedWorkout
                {
                    ActivityResponse = activityCompletedRecord.ActivityResponse,
                    ActivityTitle = activityCompletedRecord.ActivityName,
                    Category = activityCompletedRecord.ActivityCategory,
                    ThumbnailTile = activityCompletedRecord.ActivityThumbnailTile,
                    ActivityTime = activityCompletedRecord.TimeTaken,
                    IsCompleted = activityCompletedRecord.IsCompleted
                };

                ActivityCompletedWorkoutsList.Add(thisActivity);
            }

            return true;
        }


        private void SetupAccordions()
        {
            PlaceHolderActivityCompletedWorkoutImg = PLACEHOLDER_ACTIVITY_COMPLETED_WORKOUT_IMG;
            CompletedWorkoutsArrow = "\uF0DD";
            ActivityCompletedWorkoutsListIsVisible = false;
            CompletedWorkoutsAccordionIsVisible = true;

            MoreWorkoutsAccordionIsVisible = true;
            MoreWorkoutsArrow = "\uF0DD";

            MicrowaveMovesCompletedWorkoutsAccordionIsVisible = true;
            MicrowaveMovesCompletedWorkoutsListIsVisible = false;
            MicrowaveMovesCompletedWorkoutsArrow = "\uF0DD";

            CustomCompletedWorkoutsAccordionIsVisible = true;
            ActivityCustomCompletedWorkoutsListIsVisible = false;

            CustomCompletedWorkoutsArrow = "\uF0DD";
        }


        /// <summary>
        /// Computes the standard-workout completed and total counts and the custom completed count
        /// for the selected week. Any exception is logged and swallowed, so RefreshPage carries on
        /// with whatever values the properties held before.
        /// </summary>
        private async Task PopulateTotalsText()
        {
            try
            {

                List<MovementProgramWeek> listOfMProg;
                listOfMProg = await _movementProgramWeekRepository.GetAllWithFilterAsync<MovementProgramWeek>(
                    a => a.MemberId == UserSession.UserProfile.MemberID);

                // Week records can repeat a week number, so the first matching record's TimeStamp
                // narrows the later filters to one run of that week. If no week matches, this is
                // default(DateTimeOffset), and only records carrying that default timestamp pass
                // the timestamp filters.
                DateTimeOffset globalSelectedWeekNumberTimestamp = listOfMProg.Where(a => a.WeekNumber == GlobalSelectedWkNumber)
                    .Select(b => b.TimeStamp).FirstOrDefault();

                var rawHistoryOfActivityForMember = await _activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID);

                /* Since this refers to original week only & there may have been duplicate weeks,
                 * to only include records that match on the timestamp of original week */
                var originalWorkoutsCompletedForCurWk = rawHistoryOfActivityForMember
                    .Where(dd => dd.ActivityType == "MOVEMENT_PROGRAM_WORKOUT")
                    .Where(b => b.OriginalWeekNumber == this.GlobalSelectedWkNumber)
                    .Where(c=>c.OriginalWeekStartingTimeStamp == globalSelectedWeekNumberTimestamp).Where(d => d.HasProgressedProgram == false)
                    .Where(e => e.IsCompleted == true)
                    .ToList();

                // Get count of all the workouts that are now included in this week
                countOfOriginalWorkoutsCompleted = originalWorkoutsCompletedForCurWk.Count();

                // find all the rawWorkouts (workouts that typically someone would have in the week)
                int MvProgID;
                // Id of the first week record with the selected number, or 0 when none matches. In
                // that case the workout query below looks for MovementProgramId 0.
                MvProgID = listOfMProg.Where(a => a.WeekNumber == GlobalSelectedWkNumber).Select(b => b.Id).FirstOrDefault();

                // Despite its name this is the list of planned workouts for the week. Only its
                // Count is used.
                var countOfRawWorkoutsForWeek = await _workoutRepository.GetAllWithFilterAsync<Workout>(
                    a => a.MovementProgramId == MvProgID);

                countOfRawTotal = countOfRawWorkoutsForWeek.Count;

                // Counts completed workouts placed in the selected week that came from another
                // original week, matched on the selected week's current-week timestamp.
                int countOfOriginalWorkoutsCompletedInThisRawWeek = rawHistoryOfActivityForMember
                    .Where(dd => dd.ActivityType == "MOVEMENT_PROGRAM_WORKOUT")
                    .Where(b => b.WeekNumber == this.GlobalSelectedWkNumber)
                    .Where(b => b.OriginalWeekNumber != this.GlobalSelectedWkNumber)
                    .Where(c => c.CurrentWeekStartingTimeStamp == globalSelectedWeekNumberTimestamp)
                    .Where(e => e.IsCompleted == true)
                    .Where(d => d.HasProgressedProgram == false)
                    .ToList().Count();

                // Counts the opposite case: workouts that originally belonged to the selected week
                // but were completed while another week was current.
                int countOfOriginalWorkoutsCompletedNotInThisRawWeek = rawHistoryOfActivityForMember
                    .Where(dd => dd.ActivityType == "MOVEMENT_PROGRAM_WORKOUT")
                    .Where(b => b.WeekNumber != this.GlobalSelectedWkNumber)
                    .Where(b => b.OriginalWeekNumber == this.GlobalSelectedWkNumber)
                    .Where(c => c.CurrentWeekStartingTimeStamp != globalSelectedWeekNumberTimestamp).Where(c => c.OriginalWeekStartingTimeStamp == globalSelectedWeekNumberTimestamp)
                    .Where(e => e.IsCompleted == true)
                    .Where(d => d.HasProgressedProgram == false)
                    .ToList().Count();

                // Each record whose ActivityId already appeared earlier in the list adds one. For
                // ActivityIds A, B, A, A the count is 2, one for each repeat of A.
                List<ActivityCompleted> currentCountedWorkouts = new List<ActivityCompleted>();

                int countOfUniqueActivityCompletedInThisWeek = 0;

                foreach (var WorkoutRecord in originalWorkoutsCompletedForCurWk)
                {
                    if (currentCountedWorkouts.Where(a => a.ActivityId == WorkoutRecord.ActivityId).Count() > 0)
                    {
                        countOfUniqueActivityCompletedInThisWeek++;
                    }

                    currentCountedWorkouts.Add(WorkoutRecord);
                }

                // The completion bar later parses these two strings back as integers, so they
                // must stay plain integer text.
                NumOfCompletedStandardWorkouts = (countOfOriginalWorkoutsCompleted).ToString();
                // Total is planned workouts plus repeats. For example, 5 planned workouts with
                // completed records A, B, A give "3" completed out of "6", so a repeated workout
                // raises both figures.
                NumOfStandardWorkoutsTotal = (countOfRawTotal + countOfUniqueActivityCompletedInThisWeek).ToString();

                // Counts only completed custom records by WeekNumber. The custom list above also
                // holds incomplete ones, so it can be longer than this figure.
                int numOfCompletedCustomWorkoutsCompletedInWeek = rawHistoryOfActivityForMember
                    .Where(dd => dd.ActivityType == "CUSTOM_ACTIVITY")
                    .Where(b => b.WeekNumber == this.GlobalSelectedWkNumber)
                    .Where(d => d.IsCompleted == true)
                    .Where(c => c.HasProgressedProgram == false)
                    .ToList().Count();

                NumOfCompletedCustomWorkoutsTotal = numOfCompletedCustomWorkoutsCompletedInWeek.ToString();

                // Hides the custom total when nothing was completed, so the view shows no zero
                // count.
                if (numOfCompletedCustomWorkoutsCompletedInWeek == 0)
                {
                    CustomTotalIsVisible = false;
                }
                else
                {
                    CustomTotalIsVisible = true;
                }
            }
            catch (Exception e)
            {
                // Logged only. The count fields and text properties keep whatever they were last
                // set to.
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Completes synchronously despite being async. It turns the two count strings into bar
        /// values, so "3" and "6" become 3 of 6, and text that does not parse becomes 0.
        /// </summary>
        private async Task<bool> PopulateCompletionBarImg()
        {
            // This relies on PopulateTotalsText having already set both strings in this refresh.
            // If that method threw before assigning them, they keep their previous values, or stay
            // null on the first load and the bar shows 0.
            NumOfGraphCompleted = int.TryParse(NumOfCompletedStandardWorkouts, out int graphCompleted) ? graphCompleted : 0;
            NumOfGraphMaxValue = int.TryParse(NumOfStandardWorkoutsTotal, out int graphMax) ? graphMax : 0;

            return true;
        }

        /// <summary>
        /// Asks UserSession to update the current week for this member, then rebuilds the selector
        /// from the member's week records. On an exception it logs and returns false, but
        /// LoadResults ignores the result and refreshes anyway.
        /// </summary>
        private async Task<bool> GetWeekInfo()
        {
            /* Get the data from the database. */

            try
            {
                // First, refresh the database from current answered activity questions
                await UserSession.UpdateActiveAteCurrentWeek(UserSession.UserProfile.MemberID.ToString());
                // The list is cleared only after this query finishes, so overlapping loads each
                // empty it right before refilling.
                var listOfWeeks = await _movementProgramWeekRepository.GetAllWithFilterAsync<MovementProgramWeek>(a => a.MemberId == UserSession.UserProfile.MemberID);

                // make sure the scroll view is clear; after the last await, so overlapping loads
                // (appearing and tab activation) do not both fill it
                WeekSelectorList.Clear();

                // Holds a week number, not a record id: the week flagged IsCurrentWeek, or 0 when
                // no record has the flag.
                int currentWeekMProgWeekId = listOfWeeks.Where(wk => wk.IsCurrentWeek == true).Select(bb => bb.WeekNumber).FirstOrDefault();

                // A week already chosen wins, so reloads keep it. If the user picked week 2 while
                // week 4 is current, week 2 stays selected.
                if (this.GlobalSelectedWkNumber != 0)
                {
                    currentWeekMProgWeekId = this.GlobalSelectedWkNumber;
                }

                string currentState = WEEK_SELECTOR_NEW;

                {
                    foreach (var wk in listOfWeeks)
                    {

                        // Every record with the matching number is marked SELECTED. If none
                        // matches, nothing is selected and GlobalSelectedWkNumber keeps its value,
                        // which stays 0 when there are no week records.
                        if (wk.WeekNumber == currentWeekMProgWeekId)
                        {
                            currentState = WEEK_SELECTOR_SELECTED;
                            GlobalSelectedWkNumber = wk.WeekNumber;
                        }
                        else
                        {
                            currentState = WEEK_SELECTOR_NEW;
                        }

                        // WeekText and WeekOnlyText are given the same "Week n" string.
                        WeekSelector thisWeek = new WeekSelector
                        {
                            WeekNum = wk.WeekNumber,
                            WeekText =
                                (string.Format("Week {0}",
                                    wk.WeekNumber)),
                            WeekOnlyText =
                                (string.Format("Week {0}",
                                    wk.WeekNumber)),
                            CurrentState = currentState,
                            TimeStamp = wk.TimeStamp
                        };

                        WeekSelectorList.Add(thisWeek);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }


        public bool CheckAnsweredAllQuestions()
        {
            return false;
        }

        /// <summary>
        /// Runs GetWeekInfo before RefreshPage because, on the first load, GetWeekInfo is what sets
        /// GlobalSelectedWkNumber from the current week.
        /// </summary>
        private async Task LoadResults()
        {
            await _loadResultsLock.WaitAsync();
            try
            {
                await GetWeekInfo();
                await RefreshPage();
            }
            finally
            {
                // Released in finally so that a throwing load cannot block every later load.
                _loadResultsLock.Release();
            }
        }

        /// <summary>
        /// Order matters: totals before bar values, and SetupAccordions before the list methods,
        /// which hide the sections that turn out empty. WeekSelectorChosen calls this directly,
        /// outside _loadResultsLock.
        /// </summary>
        private async Task RefreshPage()
        {
            await GetTotalWeeklyActivityTime();
            await PopulateTotalsText();
            await PopulateCompletionBarImg();
            // Placed after the totals and before the lists so the visibility reset does not undo
            // the list methods' empty checks.
            SetupAccordions();
            await PopulateActivityCompletedList();
            await PopulateMicrowaveMovesCompletedList();
            await PopulateCustomCompletedList();
        }

        /// <summary>
        /// Opens a confirmation sheet. Any choice other than Cancel or dismissing the sheet goes
        /// on to the questions page flagged as the end of the current program.
        /// </summary>
        private async Task<bool> ProgressProgram()
        {
            bool didDelete = false;

            try
            {
                // In Prism's DisplayActionSheetAsync the third argument is the destructive button.
                // The result is the text of the tapped button, or null when the sheet is
                // dismissed.
                var areYouSure = await PageDialogs.DisplayActionSheetAsync(Resources.Strings.AreYouSure,
                    Resources.Strings.Cancel, "Progress to a new program and end the existing one");

                if (areYouSure == null || areYouSure == Resources.Strings.Cancel)
                {
                    return false;
                }

                // The flags are passed as the strings "true", along with the page name to return
                // to.
                var navParams = new NavigationParameters();
                navParams.Add("ReturnPageForQuestion", "TrackingHomePage");
                navParams.Add("IsEnd", "true");
                navParams.Add("QuestionsTriggeredFromTrackingTab", "true");

                // The two flags are Prism's useModalNavigation and animated, so the questions page
                // opens modally with animation.
                await Navigation.NavigateAsync("ActiveAteQuestionsPage", navParams, true, true);
            }
            catch (Exception e)
            {
                new Logger().LogException(e);
                didDelete = false;
            }

            return didDelete;
        }

        /// <summary>
        /// Sends the session's connection token and app release to the reset call. Failures are
        /// logged and not rethrown, so the caller cannot tell whether the reset happened.
        /// </summary>
        public async Task ResetActiveAteTrackingInfoRemotely()
        {
            var resetRequest = new ResetActivityDataRequest
            {
                ConnectionToken = UserSession.ConnectionToken,
                AppRelease = UserSession.AppRelease
            };

            try
            {
                // First reset the tracker on the remote DB
                await Api.ResetActivityData(resetRequest);

            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

        }

        private async Task<INavigationResult> OpenAddCustomActivity()
        {
            // have to go back to home tab here because when a user adds activity the activity associated
            // with the tab changes
            return await Navigation.SelectTabAsync("ActiveAteHomePage");
        }

        /// <summary>
        /// The id picks the section: "Completed", "MicrowaveMoves", "Custom" or "More", and any
        /// other string changes nothing. A null id throws at ToString before any branch is taken.
        /// </summary>
        private Task ToggleCompletedWorkoutAccordion(object id)
        {
            string theId = id.ToString();

            if (theId == "Completed")
            {
                if (CompletedWorkoutsArrow == "\uF0DD")
                {
                    
                    CompletedWorkoutsArrow = "\uF0DE";

                    if (ActivityCompletedWorkoutsList.Count == 0)
                    {
                        return Task.CompletedTask;
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Task.Delay(50);
                            ActivityCompletedWorkoutsListIsVisible = true;
                            await Task.Delay(50);
                        });
                                              
                    }
                    
                }
                else
                {
                    
                    
                    CompletedWorkoutsArrow = "\uF0DD";

                    if (ActivityCompletedWorkoutsList.Count == 0)
                    {
                        return Task.CompletedTask;
                    }
                    ActivityCompletedWorkoutsListIsVisible = false;                    
                }
            }
            else if (theId == "MicrowaveMoves")
            {
                // Same rule as the completed section: the arrow always flips, and the list is
                // shown after a delay only when it has items.
                if (MicrowaveMovesCompletedWorkoutsArrow == "\uF0DD")
                {
                   
                    
                    
                    MicrowaveMovesCompletedWorkoutsArrow = "\uF0DE";

                    if (MicrowaveMovesCompletedWorkoutsList.Count == 0)
                    {
                        return Task.CompletedTask;
                    }

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(50);
                        MicrowaveMovesCompletedWorkoutsListIsVisible = true;
                        await Task.Delay(50);
                    });

                }
                else
                {
                    MicrowaveMovesCompletedWorkoutsArrow = "\uF0DD";

                    if (MicrowaveMovesCompletedWorkoutsList.Count == 0)
                    {
                        return Task.CompletedTask;
                    }
                    MicrowaveMovesCompletedWorkoutsListIsVisible = false;
                    
                }
            }
            else if (theId == "Custom")
            {
                // Same pattern for custom activities, using ActivityCustomCompletedWorkoutsList.
                if (CustomCompletedWorkoutsArrow == "\uF0DD")
                {
                    CustomCompletedWorkoutsArrow = "\uF0DE";

                    if (ActivityCustomCompletedWorkoutsList.Count == 0)
                    {
                        return Task.CompletedTask;
                    }

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(50);
                        ActivityCustomCompletedWorkoutsListIsVisible = true;
                        await Task.Delay(50);
                    });

                }
                else
                {
                    CustomCompletedWorkoutsArrow = "\uF0DD";

                    if (ActivityCustomCompletedWorkoutsList.Count == 0)
                    {
                        return Task.CompletedTask;
                    }
                    ActivityCustomCompletedWorkoutsListIsVisible = false;
                }
            }
            else if (theId == "More")
            {
                // Flips the arrow and visibility together at once, without checking how many items
                // the list holds.
                if (MoreWorkoutsArrow == "\uF0DD")
                {
                    MoreWorkoutsArrow = "\uF0DE";
                    MoreWorkoutsListIsVisible = true;
                }
                else
                {
                    MoreWorkoutsArrow = "\uF0DD";
                    MoreWorkoutsListIsVisible = false;
                }
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// Parses the id, moves SELECTED to the chosen week and refreshes. A non-number id throws
        /// before anything changes. A number missing from the selector makes First throw after the
        /// old week has already been set to NEW, leaving nothing selected while
        /// GlobalSelectedWkNumber is unchanged.
        /// </summary>
        private async Task WeekSelectorChosen(object id)
        {
            try
            {
                int weekNumChosen = Int32.Parse(Convert.ToString(id));

                var oldWeekSelected = WeekSelectorList.FirstOrDefault(dl => dl.CurrentState == WEEK_SELECTOR_SELECTED);

                if (oldWeekSelected != null)
                {
                    oldWeekSelected.CurrentState = WEEK_SELECTOR_NEW;
                }

                var newWeekSelected = WeekSelectorList.First(ds => ds.WeekNum == weekNumChosen);

                newWeekSelected.CurrentState = WEEK_SELECTOR_SELECTED;

                this.GlobalSelectedWkNumber = weekNumChosen;

                // Refreshes without GetWeekInfo, so the selector is not rebuilt and the current
                // week is not updated.
                await RefreshPage();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }


        public ICommand UpdateTileRequested { get; }

        /// <summary>
        /// Set from the "ClickedBack" navigation parameter and false when the parameter is absent.
        /// It is left unchanged when the level-up flag sends the page back to root.
        /// </summary>
        public bool ClickedBack { get; private set; }

        /// <summary>
        /// Consumes the "RecentLevelUpOrRedo2" preference: when it is true, the key is removed and
        /// navigation returns to the root. Because the key is removed, only one of OnNavigatedTo
        /// and RaiseIsActiveChanged reacts to a given setting.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            bool settingPresent = false;

            if (Preferences.ContainsKey("RecentLevelUpOrRedo2"))
            {
                settingPresent = Preferences.Get("RecentLevelUpOrRedo2", false);
            }

            if (settingPresent == true)
            {
                Preferences.Remove("RecentLevelUpOrRedo2");
                await Navigation.GoBackToRootAsync();
            }
            else
            {
                if (parameters.ContainsKey("ClickedBack"))
                {
                    ClickedBack = parameters.GetValue<bool>("ClickedBack");
                }
                else
                {
                    ClickedBack = false;
                }
            }
        }
      


        /// <summary>
        /// Runs when the tab is activated or deactivated, and does nothing on deactivation. A set
        /// level-up flag is consumed by switching to TrackingHomePage; otherwise the questions page
        /// opens when no answer has been chosen yet, and the results load in both of those cases.
        /// </summary>
        protected override async void RaiseIsActiveChanged()
        {
            base.RaiseIsActiveChanged();

            if (!IsActive)
            {
                return;
            }

            bool settingPresent = false;

            if (Preferences.ContainsKey("RecentLevelUpOrRedo2"))
            {
                settingPresent = Preferences.Get("RecentLevelUpOrRedo2", false);
            }

            if (settingPresent == true)
            {
                Preferences.Remove("RecentLevelUpOrRedo2");
                await Navigation.SelectTabAsync("TrackingHomePage");
            }
            else
            {
                // A lookup error also returns false here, so an error sends the user to the
                // questions page.
                if (!await CheckIfActiveAteResetBtnAvailableAsync())
                {
                    var navParams = new NavigationParameters();

                    navParams.Add("QuestionsTriggeredFromTrackingTab", "true");

                    await Navigation.NavigateAsync(
                        "ActiveAteQuestionsPage", navParams);
                }

                await LoadResults();
            }
        }

        /// <summary>
        /// Appearing and tab activation can both load; _loadResultsLock runs the two loads one
        /// after the other.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            await LoadResults();
        }

        /// <summary>
        /// True once any stored answer for this member has HasAnswerBeenChosen set. Errors are
        /// logged and give false.
        /// </summary>
        private async Task<bool> CheckIfActiveAteResetBtnAvailableAsync()
        {
            try
            {
                var activeAteAnswers =
                    await activeAteAnswerDataStore.GetAllWithQueryAsync(UserSession.UserProfile.MemberID);

                return activeAteAnswers.Any(aa => aa.HasAnswerBeenChosen);
            }
            catch (Exception e)
            {
                new Logger().LogException(e);
                return false;
            }
        }


        /// <summary>
        /// Sums TimeTakenRawInMilliseconds over every record whose OriginalWeekNumber is the week,
        /// whether completed or not, skipping STRETCHES and progressed records. Records of 600000,
        /// 900000 and 300000 ms give 1800000, which TimeConversion formats. The sum is an int,
        /// whose range ends a little under 24.9 days of milliseconds.
        /// </summary>
        private async Task<bool> GetTotalWeeklyActivityTime()
        {
            int curWk = this.GlobalSelectedWkNumber;

            // Zero is treated as week 1 here only; the other queries use GlobalSelectedWkNumber as
            // it stands.
            if (curWk == 0)
            {
                curWk = 1;
            }

            var rawHistoryOfActivityForMember = (await _activityCompletedRepository.GetAllWithFilterAsync<ActivityCompleted>(a => a.MemberId == UserSession.UserProfile.MemberID)).Where(b => b.OriginalWeekNumber == curWk).Where(c=>c.ActivityType != "STRETCHES").Where(d => d.HasProgressedProgram == false);

            int totalTimeInMilliseconds = 0;

            foreach (var activityWeHave in rawHistoryOfActivityForMember)
            {               
                totalTimeInMilliseconds = totalTimeInMilliseconds + activityWeHave.TimeTakenRawInMilliseconds;
            }

            this.TotalWeeklyTimeString = DradaLio.Functions.TimeConversion.ConvertIntMillisecondsToString(totalTimeInMilliseconds);
            
            return true;
        }


        /// <summary>
        /// Navigates to TrackingHomePage when the user came back, otherwise to the questions page.
        /// </summary>
        private async Task StartActiveAteSetup(bool clickedBack)
        {
            if (clickedBack)
            {
                await Navigation.NavigateAsync("TrackingHomePage");
            }
            else
            {
                await Navigation.NavigateAsync("ActiveAteQuestionsPage");
            }
        }

        /// <summary>
        /// Visibility flags for the accordion headers and their lists. SetupAccordions resets the
        /// header flags on each refresh, and the populate and toggle methods change them
        /// afterwards.
        /// </summary>
        public bool CompletedWorkoutsAccordionIsVisible
        {
            get => _completedWorkoutsAccordionIsVisible;
            set => SetProperty(ref _completedWorkoutsAccordionIsVisible, value);
        }


        public bool CustomTotalIsVisible
        {
            get => _customTotalIsVisible;
            set => SetProperty(ref _customTotalIsVisible, value);
        }

        public bool MoreWorkoutsAccordionIsVisible
        {
            get => _moreWorkoutsAccordionIsVisible;
            set => SetProperty(ref _moreWorkoutsAccordionIsVisible, value);
        }

        public bool MicrowaveMovesCompletedWorkoutsAccordionIsVisible
        {
            get => _microwaveMovesCompletedWorkoutsAccordionIsVisible;
            set => SetProperty(ref _microwaveMovesCompletedWorkoutsAccordionIsVisible, value);
        }

        public bool CustomCompletedWorkoutsAccordionIsVisible
        {
            get => _customCompletedWorkoutsAccordionIsVisible;
            set => SetProperty(ref _customCompletedWorkoutsAccordionIsVisible, value);
        }

        public bool ActivityCompletedWorkoutsListIsVisible
        {
            get => _activityCompletedWorkoutsListIsVisible;
            set => SetProperty(ref _activityCompletedWorkoutsListIsVisible, value);
        }

        public bool MicrowaveMovesCompletedWorkoutsListIsVisible
        {
            get => _microwaveMovesCompletedWorkoutsListIsVisible;
            set => SetProperty(ref _microwaveMovesCompletedWorkoutsListIsVisible, value);
        }

        public bool ActivityCustomCompletedWorkoutsListIsVisible
        {
            get => _activityCustomCompletedWorkoutsListIsVisible;
            set => SetProperty(ref _activityCustomCompletedWorkoutsListIsVisible, value);
        }

        public bool MoreWorkoutsListIsVisible
        {
            get => _moreWorkoutsListIsVisible;
            set => SetProperty(ref _moreWorkoutsListIsVisible, value);
        }



        /// <summary>
        /// Rebuilt by GetWeekInfo, and its item states are edited in place by WeekSelectorChosen.
        /// </summary>
        public ObservableCollection<WeekSelector> WeekSelectorList
        {
            get => _weekSelectorList;
            set => SetProperty(ref _weekSelectorList, value);
        }

        public ObservableCollection<ActivityCompletedWorkout> ActivityCompletedWorkoutsList
        {
            get => _activityCompletedWorkoutsList;
            set => SetProperty(ref _activityCompletedWorkoutsList, value);
        }

        public ObservableCollection<ActivityCompletedWorkout> MicrowaveMovesCompletedWorkoutsList
        {
            get => _microwaveMovesCompletedWorkoutsList;
            set => SetProperty(ref _microwaveMovesCompletedWorkoutsList, value);
        }

        public ObservableCollection<ActivityCompletedWorkout> ActivityCustomCompletedWorkoutsList
        {
            get => _activityCustomCompletedWorkoutsList;
            set => SetProperty(ref _activityCustomCompletedWorkoutsList, value);
        }

        public ObservableCollection<ActivityCompletedWorkout> MoreWorkoutsList
        {
            get => _moreWorkoutsList;
            set => SetProperty(ref _moreWorkoutsList, value);
        }

        public string ActivityProgressLinkImg
        {
            get => _activityProgressLinkImg;
            set => SetProperty(ref _activityProgressLinkImg, value);
        }

        public string PlaceHoldeActivityProgressImg
        {
            get => _placeHoldeActivityProgressImg;
            set => SetProperty(ref _placeHoldeActivityProgressImg, value);
        }

        public string PlaceHolderActivityCompletedWorkoutImg
        {
            get => _placeHolderActivityCompletedWorkoutImg;
            set => SetProperty(ref _placeHolderActivityCompletedWorkoutImg, value);
        }


        /// <summary>
        /// Integer bar values derived from the two count strings by PopulateCompletionBarImg.
        /// </summary>
        public int NumOfGraphMaxValue
        {
            get => _numOfGraphMaxValue;
            set => SetProperty(ref _numOfGraphMaxValue, value);
        }

        public int NumOfGraphCompleted
        {
            get => _numOfGraphCompleted;
            set => SetProperty(ref _numOfGraphCompleted, value);
        }

        /// <summary>
        /// Plain integer text written by PopulateTotalsText and parsed back by
        /// PopulateCompletionBarImg.
        /// </summary>
        public string NumOfCompletedStandardWorkouts
        {
            get => _numOfCompletedStandardWorkouts;
            set => SetProperty(ref _numOfCompletedStandardWorkouts, value);
        }

        public string NumOfStandardWorkoutsTotal
        {
            get => _numOfStandardWorkoutsTotal;
            set => SetProperty(ref _numOfStandardWorkoutsTotal, value);
        }

        public string NumOfCompletedCustomWorkoutsTotal
        {
            get => _numOfCompletedCustomWorkoutsTotal;
            set => SetProperty(ref _numOfCompletedCustomWorkoutsTotal, value);
        }

        /// <summary>
        /// Formatted total time written by GetTotalWeeklyActivityTime on each refresh.
        /// </summary>
        public string TotalWeeklyTimeString
        {
            get => _totalWeeklyTimeString;
            set => SetProperty(ref _totalWeeklyTimeString, value);
        }

        public string CompletedWorkoutsArrow
        {
            get => _completedWorkoutsArrow;
            set => SetProperty(ref _completedWorkoutsArrow, value);
        }

        public string MicrowaveMovesCompletedWorkoutsArrow
        {
            get => _microwaveMovesCompletedWorkoutsArrow;
            set => SetProperty(ref _microwaveMovesCompletedWorkoutsArrow, value);
        }

        public string CustomCompletedWorkoutsArrow
        {
            get => _customCompletedWorkoutsArrow;
            set => SetProperty(ref _customCompletedWorkoutsArrow, value);
        }

        public string MoreWorkoutsArrow
        {
            get => _moreWorkoutsArrow;
            set => SetProperty(ref _moreWorkoutsArrow, value);
        }






    }
}
