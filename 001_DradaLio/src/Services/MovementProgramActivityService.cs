/*
 * Handles movement-program workouts: it reads workouts from local repositories, reports tracking
 * to the remote API and keeps per-member completion records. UpdateActivityTrackingDetailsAsync
 * sends the tracking request, saves the workout locally, then updates the member's existing
 * ActivityCompleted record for that activity or falls back to CompleteActivityAsync to insert one.
 * CompleteActivityAsync tags each record with current and original week numbers and starting
 * timestamps from the member's MovementProgramWeek rows. The remaining methods build
 * WorkoutGeneric views from stored workouts and return a navigation target after program progress
 * is recalculated.
 */
using DradaLio.Extensions;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    public class MovementProgramActivityService : IActivityService
    {
        private readonly IDataRepository<Workout> _workoutRepository;
        private readonly IDataRepository<WorkoutBodyTarget> _workoutBodyTargetRepository;
        private readonly IDataRepository<WorkoutEquipment> _workoutEquipmentRepository;
        private readonly IApiService _apiService;
        private readonly IMovementProgramService _movementProgramService;
        private readonly IDataRepository<MovementProgramWeek> _movementProgramWeekRepository;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;

        public MovementProgramActivityService(IDataRepository<Workout> workoutRepository, IDataRepository<WorkoutBodyTarget> workoutBodyTargetRepository, IDataRepository<WorkoutEquipment> workoutEquipmentRepository, IMovementProgramService movementProgramService, IApiService apiService, IDataRepository<MovementProgramWeek> movementProgramWeekRepository, IDataRepository<ActivityCompleted> activityCompletedRepository)
        {
            _workoutRepository = workoutRepository;
            _workoutBodyTargetRepository = workoutBodyTargetRepository;
            _workoutEquipmentRepository = workoutEquipmentRepository;
            _movementProgramService = movementProgramService;
            _apiService = apiService;
            _movementProgramWeekRepository = movementProgramWeekRepository;
            _activityCompletedRepository = activityCompletedRepository;
        }

        /// <summary>
        /// Written into every ActivityCompleted record this service inserts, marking which activity
        /// service produced it.
        /// </summary>
        public string ActivityType => "MOVEMENT_PROGRAM_WORKOUT";

        /// <summary>
        /// Optional arguments are applied only when set: feedback strings only when non-empty, and
        /// the completion status only when it is not the default of -1.
        /// </summary>
        public async Task UpdateActivityTrackingDetailsAsync(int workoutId, string appRelease, string connectionToken, bool isWorkoutCompleted, string activityFeedback = null, string workoutFeedback = null, int activityCompletionStatus = -1, int actualTimeSpentInSeconds = 1)
        {
            var workout = await _workoutRepository.GetAsync(workoutId);

            // Set before the API call and the local save, so both see the new completion flag.
            workout.IsCompleted = isWorkoutCompleted;

            var request = new SetActivityRequestDto()
            {
                Activity = new ActiveAteActivityRequestDto()
                {
                    ActivityID = workout.ActivityId,
                    ActualTimeSpent = actualTimeSpentInSeconds
                },
                AppRelease = appRelease,
                ConnectionToken = connectionToken,
                IsCompleted = isWorkoutCompleted
            };

            if (!string.IsNullOrEmpty(activityFeedback))
            {
                request.ActivityFeedback = activityFeedback;
            }

            if (!string.IsNullOrEmpty(workoutFeedback))
            {
                request.WorkoutFeedback = workoutFeedback;
            }

            // Any value of 0 or more overwrites the stored status; it is saved locally and copied
            // into the completion record, but it is not part of the API request.
            if (activityCompletionStatus > -1)
            {
                workout.CompletionStatus = activityCompletionStatus;
            }

            // The API call runs before the local save, so if it throws, the workout's changed
            // flags are not persisted.
            await _apiService.UpdateActivityTrackingDetailsAsync(request);
            await _workoutRepository.UpdateAsync(workout);

            // The returned week supplies the MemberId used to scope the completion-record lookup
            // below.
            var week = await _movementProgramService.GetMovementProgramFromWorkoutAsync(workout.Id);

            // Looks for a completion record for this member and activity, ordered by TimeStamp.
            // When one exists it is updated in place instead of a second record being added.
            var activityCompleted = await _activityCompletedRepository.GetFirstAsync(a => a.MemberId == week.MemberId && a.ActivityId == workout.ActivityId, a => a.TimeStamp, false);
            if (activityCompleted != null)
            {
                activityCompleted.ActivityResponse = workout.CompletionStatus;
                activityCompleted.IsCompleted = workout.IsCompleted;

                await _activityCompletedRepository.UpdateAsync(activityCompleted);
            }
            else
            {
                // No record yet, so one is inserted with time taken "0" and 0 ms.
                // CompleteActivityAsync loads and saves the workout again with the same completion
                // flag.
                await CompleteActivityAsync(week.MemberId, workoutId, workout.CompletionStatus, "0", 0,isWorkoutCompleted);
            }
        }

        /// <summary>
        /// Copies the stored workout's fields and takes the response and time taken from the
        /// caller. Equipment and body targets are left unset, and TipsAndTricks is copied without
        /// the GetTipsAndTricks conversion used in GetGenericWorkoutFromIdAsync.
        /// </summary>
        public async Task<WorkoutGeneric> SetupGenericWorkoutAsync(int workoutId, int activityResponse, string timeTaken)
        {
            var workout = await _workoutRepository.GetAsync(workoutId);
            var genericWorkout = new WorkoutGeneric()
            {
                ActivityId = workout.ActivityId,
                ActivityResponse = activityResponse,
                Category = workout.Category,
                Id = workout.Id,
                IsCompleted = workout.IsCompleted,
                Name = workout.Name,
                SuggestedTime = workout.SuggestedTime,
                TimeTaken = timeTaken,
                TipsAndTricks = workout.TipsAndTricks,
                VideoUrlHD = workout.VideoUrlHD,
                VideoUrlMD = workout.VideoUrlMD,
                VideoUrlSD = workout.VideoUrlSD,
                InterstitialThumbNail = workout.InterstitialThumbNail,
                ThumbnailTile = workout.ThumbnailTile,
                ThumbnailRectangle = workout.ThumbnailRectangle,
                MovementProgramId = workout.MovementProgramId

            };

            return genericWorkout;
        }

        /// <summary>
        /// Marks the workout and always inserts a new ActivityCompleted record. It does not check
        /// for an existing one; UpdateActivityTrackingDetailsAsync does that before falling back
        /// here.
        /// </summary>
        public async Task CompleteActivityAsync(int memberId, int workOutId, int activityResponse, string timeTaken, int timeTakenRawInMilliseconds, bool isWorkoutCompleted = true)
        {
            var workout = await _workoutRepository.GetAsync(workOutId);
            workout.IsCompleted = isWorkoutCompleted;

            await _workoutRepository.UpdateAsync(workout);

            // All of the member's weeks are loaded once and the four lookups below filter them in
            // memory.
            var weeks = await _movementProgramWeekRepository.GetAllWithFilterAsync<MovementProgramWeek>(a => a.MemberId == memberId);
            // The current week and the workout's own week can differ. Example: weeks {Id 9, week
            // 2} and {Id 10, week 3, current} with workout.MovementProgramId 9 give WeekNumber 3
            // and OriginalWeekNumber 2. With no matching week, FirstOrDefault yields the type's
            // default, such as 0 for the week number.
            var week = weeks.Where(b => b.IsCurrentWeek).Select(a => a.WeekNumber).FirstOrDefault();
            var originalWeek = weeks.Where(a => a.Id == workout.MovementProgramId).Select(a => a.WeekNumber).FirstOrDefault();
            var originalweekStartingDate = weeks.Where(a => a.Id == workout.MovementProgramId).Select(a => a.TimeStamp).FirstOrDefault();
            var currentweekStartingDate = weeks.Where(b => b.IsCurrentWeek).Select(a => a.TimeStamp).FirstOrDefault();

            var activity = new ActivityCompleted()
            {
                ActivityId = workout.ActivityId,
                MemberId = memberId,
                ActivityName = workout.Name,
                ActivityType = ActivityType,
                ActivityCategory = workout.Category,
                ActivityThumbnailTile = workout.ThumbnailTile,
                ActivityResponse = activityResponse,
                IsCompleted = workout.IsCompleted,
                TimeTaken = timeTaken,
                TimeTakenRawInMilliseconds = timeTakenRawInMilliseconds,
                WeekNumber = week,
                OriginalWeekNumber = originalWeek,
                TimeStamp = DateTimeOffset.Now,
                OriginalWeekStartingTimeStamp = originalweekStartingDate,
                CurrentWeekStartingTimeStamp = currentweekStartingDate,
                HasProgressedProgram = false
            };
            // The record's TimeStamp is the local time now, which the record lookup in
            // UpdateActivityTrackingDetailsAsync orders by.
            await _activityCompletedRepository.InsertAsync(activity);
        }

        /// <summary>
        /// Progress is updated first, and only then is the workout's program read to build the
        /// navigation parameters.
        /// </summary>
        public async Task<Tuple<string, NavigationParameters>> UpdateProgressAndNavigateAsync(int memberId, int workoutId, string currentPage)
        {
            await _movementProgramService.UpdateMovementProgramProgressAsync(memberId);
            var programForWorkout = await _movementProgramService.GetMovementProgramFromWorkoutAsync(workoutId);

            // Both values are strings; for example, WeekNumber 4 becomes "Week 4".
            var parameter = new NavigationParameters
            {
                { "ProgramId", programForWorkout.Id.ToString() },
                { "WeekNumber", "Week " + programForWorkout.WeekNumber.ToString() }
            };

            // Each "../" removes one page from the stack in Prism relative navigation. From
            // ActivityFeedbackPage the list page is reached five levels back instead of four.
            string navigationUri = currentPage == "ActivityFeedbackPage" ? "../../../../../MovementProgramWorkoutListPage" : "../../../../MovementProgramWorkoutListPage";

            return new Tuple<string, NavigationParameters>(navigationUri, parameter);
        }

        public async Task<WorkoutGeneric> GetGenericWorkoutFromIdAsync(int workoutId)
        {

            // Any exception in loading or mapping returns an empty WorkoutGeneric, so callers get
            // default values instead of an error.
            try
            {
                var workout = await _workoutRepository.GetWithChildrenAsync(workoutId);

                // Equipment and body targets are matched on the workout's ActivityId, not its Id.
                var selectedEquipments = await _workoutEquipmentRepository.GetAllWithFilterAsync<WorkoutEquipment>(a => a.WorkoutId == workout.ActivityId);

                var finalEquipmentList = new List<WorkoutEquipment>();
                // Keeps the first item for each WorkoutId and Description pair. Because the filter
                // fixes WorkoutId, this dedupes by Description; for example, "Mat", "Band", "Mat"
                // becomes "Mat", "Band".
                foreach (var item in selectedEquipments) //remove duplicates
                {
                    if (finalEquipmentList.Count == 0)
                    {
                        finalEquipmentList.Add(item);
                    }
                    else if (finalEquipmentList.Where(a => a.WorkoutId == item.WorkoutId && a.Description == item.Description).ToList().Count == 0)
                    {
                        finalEquipmentList.Add(item);
                    }
                }
                // An empty result gets one descriptive entry, so the view always has at least one
                // equipment item.
                if (finalEquipmentList.Count == 0)
                {
                    finalEquipmentList.Add(new WorkoutEquipment() { Description = "No Equipment Required" });
                }

                // Same ActivityId key and the same dedupe as the equipment list above.
                var workoutBodyTargets = await _workoutBodyTargetRepository.GetAllWithFilterAsync<WorkoutBodyTarget>(a => a.WorkoutId == workout.ActivityId);

                var finalBodyTargetList = new List<WorkoutBodyTarget>();
                foreach (var item in workoutBodyTargets) //remove duplicates
                {
                    if (finalBodyTargetList.Count == 0)
                    {
                        finalBodyTargetList.Add(item);
                    }
                    else if (finalBodyTargetList.Where(a => a.WorkoutId == item.WorkoutId && a.Description == item.Description).ToList().Count == 0)
                    {
                        finalBodyTargetList.Add(item);
                    }
                }
                // As with equipment, an empty list gets a single descriptive entry.
                if (finalBodyTargetList.Count == 0)
                {
                    finalBodyTargetList.Add(new WorkoutBodyTarget() { Description = "No specific Body Targets" });
                }

                // Unlike SetupGenericWorkoutAsync, TipsAndTricks goes through the GetTipsAndTricks
                // extension, and the deduped lists are attached.
                return new WorkoutGeneric()
                {
                    ActivityId = workout.ActivityId,
                    Category = workout.Category,
                    Id = workout.Id,
                    IsCompleted = workout.IsCompleted,
                    MovementProgramId = workout.MovementProgramId,
                    Name = workout.Name,
                    SuggestedTime = workout.SuggestedTime,
                    VideoUrlHD = workout.VideoUrlHD,
                    VideoUrlMD = workout.VideoUrlMD,
                    VideoUrlSD = workout.VideoUrlSD,
                    InterstitialThumbNail = workout.InterstitialThumbNail,
                    ThumbnailRectangle = workout.ThumbnailRectangle,
                    ThumbnailTile = workout.ThumbnailTile,
                    TipsAndTricks = workout.TipsAndTricks.GetTipsAndTricks(),
                    BodyTargets = finalBodyTargetList,
                    Equipments = finalEquipmentList,
                };
            }
            catch (Exception)
            {
                return new WorkoutGeneric();
            }
        }
    }
}
