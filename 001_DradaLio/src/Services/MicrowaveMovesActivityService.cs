/*
 * Implements the activity service for one workout kind and ties its local workout, program-week
 * and completed-activity repositories to the remote API. UpdateActivityTrackingDetailsAsync sends
 * tracking data to the API and saves the workout's completion state. It then either updates the
 * member's matching ActivityCompleted record or creates one through CompleteActivityAsync, which
 * stamps the new record with the member's current program week. The remaining methods map a stored
 * workout into a WorkoutGeneric for shared screens and choose the relative route back to the
 * workout list.
 */
using DradaLio.Extensions;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    public class MicrowaveMovesActivityService : IActivityService
    {
        private readonly IDataRepository<MicrowaveMovesWorkout> _microwaveMovesWorkoutRepository;
        private readonly IDataRepository<MovementProgramWeek> _movementProgramWeekRepository;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        private readonly IApiService _apiService;

        public MicrowaveMovesActivityService(
            IDataRepository<MicrowaveMovesWorkout> microwaveMovesWorkoutRepository,
            IApiService apiService,
            IDataRepository<MovementProgramWeek> movementProgramWeekRepository,
            IDataRepository<ActivityCompleted> activityCompletedRepository)
        {
            _microwaveMovesWorkoutRepository = microwaveMovesWorkoutRepository;
            _apiService = apiService;
            _movementProgramWeekRepository = movementProgramWeekRepository;
            _activityCompletedRepository = activityCompletedRepository;
        }

        /// <summary>
        /// This string is written into every ActivityCompleted record this class creates.
        /// </summary>
        public string ActivityType => "MICROWAVE_MOVES";

        /// <summary>
        /// The API call runs before the local save, so if it throws, the in-memory change to the
        /// workout is never persisted.
        /// </summary>
        public async Task UpdateActivityTrackingDetailsAsync(int workoutId, string appRelease, string connectionToken,
            bool isWorkoutCompleted, string activityFeedback = null, string workoutFeedback = null,
            int activityCompletionStatus = -1, int actualTimeSpentInSeconds = 1)
        {
            var workout = await _microwaveMovesWorkoutRepository.GetAsync(workoutId);
            workout.IsCompleted = isWorkoutCompleted;
            // The default of -1 leaves the stored response unchanged; any value of 0 or more
            // overwrites it.
            if (activityCompletionStatus > -1)
            {
                workout.ActivityResponse = activityCompletionStatus;
            }
            var request = new SetActivityRequestDto
            {
                Activity = new ActiveAteActivityRequestDto
                {
                    ActivityID = workout.ActivityId,
                    ActualTimeSpent = actualTimeSpentInSeconds
                },
                AppRelease = appRelease,
                ConnectionToken = connectionToken,
                IsCompleted = isWorkoutCompleted
            };
            // Each feedback field is set only when a non-empty value is supplied, so the request
            // carries only the feedback that was given.
            if (!string.IsNullOrEmpty(activityFeedback))
            {
                request.ActivityFeedback = activityFeedback;
            }
            if (!string.IsNullOrEmpty(workoutFeedback))
            {
                request.WorkoutFeedback = workoutFeedback;
            }
            await _apiService.UpdateActivityTrackingDetailsAsync(request);
            await _microwaveMovesWorkoutRepository.UpdateAsync(workout);
            // Takes the first record matching this member and activity, ordered by TimeStamp in
            // whatever direction the repository applies.
            var completedActivity =
                await _activityCompletedRepository.GetFirstAsync<DateTimeOffset>(a =>
                    a.MemberId == workout.MemberID
                    && a.ActivityId == workout.ActivityId, c => c.TimeStamp);

            // On an existing record only the response and the completion flag are refreshed; its
            // time-taken fields stay as they were.
            if (completedActivity != null)
            {
                completedActivity.ActivityResponse = workout.ActivityResponse;
                completedActivity.IsCompleted = workout.IsCompleted;
                await _activityCompletedRepository.UpdateAsync(completedActivity);
            }
            else
            {
                // With no record yet, one is created with "0" and 0 as the time taken.
                // CompleteActivityAsync reloads the workout by ID and saves it again.
                await CompleteActivityAsync(workout.MemberID, workoutId, workout.ActivityResponse, "0", 0, isWorkoutCompleted);
            }
        }

        /// <summary>
        /// Builds the result from the stored workout plus the caller's response and time. Unlike
        /// GetGenericWorkoutFromIdAsync, TipsAndTricks is copied as stored, and body targets and
        /// equipment are left unset.
        /// </summary>
        public async Task<WorkoutGeneric> SetupGenericWorkoutAsync(int workoutId,
            int activityResponse, string timeTaken)
        {
            var mmWorkout = await _microwaveMovesWorkoutRepository.GetAsync(workoutId);

            return new WorkoutGeneric
            {
                ActivityId = mmWorkout.ActivityId,
                ActivityResponse = activityResponse,
                Category = mmWorkout.Category,
                Id = mmWorkout.Id,
                IsCompleted = mmWorkout.IsCompleted,
                Name = mmWorkout.Name,
                SuggestedTime = mmWorkout.SuggestedTime,
                TimeTaken = timeTaken,
                TipsAndTricks = mmWorkout.TipsAndTricks,
                VideoUrlHD = mmWorkout.VideoUrlHD,
                VideoUrlMD = mmWorkout.VideoUrlMD,
                VideoUrlSD = mmWorkout.VideoUrlSD,
                ThumbnailRectangle = mmWorkout.ThumbnailRectangle,
                InterstitialThumbNail = mmWorkout.InterstitialThumbNail,
                ThumbnailTile = mmWorkout.ThumbnailTile
            };
        }

        public async Task CompleteActivityAsync(int memberId, int workOutId, int activityResponse,
            string timeTaken, int timeTakenRawInMilliseconds, bool isWorkoutCompleted = true)
        {
            // The completion flag is saved on the workout first, and the new record below reads
            // IsCompleted back from it.
            var mmWorkout = await _microwaveMovesWorkoutRepository.GetAsync(workOutId);
            mmWorkout.IsCompleted = isWorkoutCompleted;
            await _microwaveMovesWorkoutRepository.UpdateAsync(mmWorkout);

            // We need to fetch movement program details such as week number and week start timestamp in order to use it to build
            // the ActivityCompleted object
            var movementProgramWeeks = await _movementProgramWeekRepository.GetAllWithFilterAsync<MovementProgramWeek>(
                x => x.MemberId == memberId && x.IsCurrentWeek, saveChanges: true);

            // With no current week, weekNumber and weekStartTimeStamp take their types' defaults.
            // With several, both values come from the first result, because both Select calls walk
            // the same list.
            var weekNumber = movementProgramWeeks
                    .Select(a => a.WeekNumber)
                    .FirstOrDefault();

            var weekStartTimeStamp = movementProgramWeeks
                .Select(a => a.TimeStamp)
                .FirstOrDefault();

            // Both week numbers and both week-start stamps begin equal and HasProgressedProgram
            // starts false. TimeStamp records the moment of completion.
            var completedActivity = new ActivityCompleted
            {
                ActivityId = mmWorkout.ActivityId,
                MemberId = memberId,
                ActivityName = mmWorkout.Name,
                ActivityType = ActivityType,
                ActivityCategory = mmWorkout.Category,
                ActivityThumbnailTile = mmWorkout.ThumbnailTile,
                ActivityResponse = activityResponse,
                IsCompleted = mmWorkout.IsCompleted,
                TimeTaken = timeTaken,
                TimeTakenRawInMilliseconds = timeTakenRawInMilliseconds,
                WeekNumber = weekNumber,
                OriginalWeekNumber = weekNumber,
                TimeStamp = DateTimeOffset.Now,
                OriginalWeekStartingTimeStamp = weekStartTimeStamp,
                CurrentWeekStartingTimeStamp = weekStartTimeStamp,
                HasProgressedProgram = false
            };

            await _activityCompletedRepository.InsertAsync(completedActivity);
        }

        public Task<Tuple<string, NavigationParameters>> UpdateProgressAndNavigateAsync(int memberId, int workoutId, string currentPage)
        {
            // Each "../" pops one page, so this route goes four levels back to the workout list.
            const string destination = "../../../../MicrowaveMovesWorkoutListPage";
            // No parameters are sent on either route, so callers always receive null here.
            NavigationParameters navigationParameters = null;
            if(currentPage == "ActivityFeedbackPage")
            {
                // The feedback page sits one level deeper in the stack, so it pops five levels
                // back to the workout list instead of four.
                return Task.FromResult(new Tuple<string, NavigationParameters>("../../../../../MicrowaveMovesWorkoutListPage", navigationParameters));
            }
            return Task.FromResult(new Tuple<string, NavigationParameters>(destination, navigationParameters));
        }

        public async Task<WorkoutGeneric> GetGenericWorkoutFromIdAsync(int workoutId)
        {
            // GetWithChildrenAsync loads the related collections that the extension calls below
            // convert into their generic shapes. ActivityResponse and TimeTaken are left at their
            // defaults.
            var mmWorkout = await _microwaveMovesWorkoutRepository.GetWithChildrenAsync(workoutId);

            return new WorkoutGeneric
            {
                ActivityId = mmWorkout.ActivityId,
                Category = mmWorkout.Category,
                Id = mmWorkout.Id,
                IsCompleted = mmWorkout.IsCompleted,
                Name = mmWorkout.Name,
                SuggestedTime = mmWorkout.SuggestedTime,
                VideoUrlHD = mmWorkout.VideoUrlHD,
                VideoUrlMD = mmWorkout.VideoUrlMD,
                VideoUrlSD = mmWorkout.VideoUrlSD,
                InterstitialThumbNail = mmWorkout.InterstitialThumbNail,
                ThumbnailRectangle = mmWorkout.ThumbnailRectangle,
                ThumbnailTile = mmWorkout.ThumbnailTile,
                TipsAndTricks = mmWorkout.TipsAndTricks.GetTipsAndTricks(),
                BodyTargets = mmWorkout.BodyTargets.GetBodyTargets(),
                Equipments = mmWorkout.Equipments.GetWorkoutEquipments()
            };
        }
    }
}
