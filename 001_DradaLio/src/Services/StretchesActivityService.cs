/*
 * Implements the activity-service operations for stretch workouts on top of three local
 * repositories and the remote API. UpdateActivityTrackingDetailsAsync sends progress to the server
 * and saves the workout locally. It then either updates the matching ActivityCompleted record or
 * creates one through CompleteActivityAsync, which stamps the member's current program week on it.
 * The two WorkoutGeneric builders map a stored StretchesWorkout into a shared shape, one flat and
 * one with child lists converted. UpdateProgressAndNavigateAsync only picks a relative route back
 * to the workout list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DradaLio.Extensions;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using Prism.Navigation;
using Prism.Services;

namespace DradaLio.Services
{
    public class StretchesActivityService : IActivityService
    {
        private readonly IDataRepository<StretchesWorkout> _stretchesWorkoutRepository;
        private readonly IDataRepository<MovementProgramWeek> _movementProgramWeekRepository;
        private readonly IDataRepository<ActivityCompleted> _activityCompletedRepository;
        private readonly IApiService _apiService;

        public StretchesActivityService(
            IDataRepository<StretchesWorkout> stretchesWorkoutRepository
            , IApiService apiService
            , IDataRepository<MovementProgramWeek> movementProgramWeekRepository
            , IDataRepository<ActivityCompleted> activityCompletedRepository)
        {
            _stretchesWorkoutRepository = stretchesWorkoutRepository;
            _apiService = apiService;
            _movementProgramWeekRepository = movementProgramWeekRepository;
            _activityCompletedRepository = activityCompletedRepository;
        }

        /// <summary>
        /// This value is written as ActivityType on every ActivityCompleted record this service
        /// inserts.
        /// </summary>
        public string ActivityType => "STRETCHES";

        public async Task UpdateActivityTrackingDetailsAsync(int workoutId,
                                                       string appRelease,
                                                       string connectionToken,
                                                       bool isWorkoutCompleted,
                                                       string activityFeedback = null,
                                                       string workoutFeedback = null,
                                                       int activityCompletionStatus = -1, //have to use '-1' because 0 is actually a meaningful value that needs to be passed if provided
                                                       int actualTimeSpentInSeconds = 1)
        {
            var workout = await _stretchesWorkoutRepository.GetAsync(workoutId);
            workout.IsCompleted = isWorkoutCompleted;

            // -1 means "not supplied". A value of 0 passes this test and overwrites the stored
            // response, while the default -1 keeps whatever ActivityResponse the workout already
            // had.
            if (activityCompletionStatus > -1)
            {
                workout.ActivityResponse = activityCompletionStatus;
            }

            var stretcheRequestDto = new SetActivityRequestDto
            {
                Activity = new ActiveAteActivityRequestDto { ActivityID = workout.ActivityId, ActualTimeSpent = actualTimeSpentInSeconds },
                AppRelease = appRelease,
                ConnectionToken = connectionToken,
                IsCompleted = isWorkoutCompleted
            };

            // Empty or null feedback strings are not assigned to the request.
            if (!string.IsNullOrEmpty(activityFeedback))
            {
                stretcheRequestDto.ActivityFeedback = activityFeedback;
            }

            if (!string.IsNullOrEmpty(workoutFeedback))
            {
                stretcheRequestDto.WorkoutFeedback = workoutFeedback;
            }

            // The server is updated before the local save, so if the API call throws, the new
            // completion state and response are not persisted locally.
            await _apiService.UpdateActivityTrackingDetailsAsync(stretcheRequestDto);
            await _stretchesWorkoutRepository.UpdateAsync(workout);

            // Looks for an existing completion record for this member and activity, ordered by
            // TimeStamp, so repeated tracking updates edit that record instead of adding another.
            var existingActivityRecord = await _activityCompletedRepository.GetFirstAsync(
                a => a.MemberId == workout.MemberID && a.ActivityId == workout.ActivityId, c => c.TimeStamp);

            if (existingActivityRecord != null)
            {
                existingActivityRecord.ActivityResponse = workout.ActivityResponse;
                existingActivityRecord.IsCompleted = workout.IsCompleted;

                await _activityCompletedRepository.UpdateAsync(existingActivityRecord);
            }
            else
            {
                // With no record yet, one is created with time taken "0" and 0 milliseconds, since
                // no timing is known here. CompleteActivityAsync reloads the workout and saves it
                // again with the same completion flag.
                await CompleteActivityAsync(workout.MemberID, workoutId, workout.ActivityResponse, "0", 0, isWorkoutCompleted);
            }
        }

        /// <summary>
        /// Reads the workout without children, so TipsAndTricks is copied as stored and body
        /// targets and equipment stay unset. The caller supplies the response and the time taken.
        /// </summary>
        public async Task<WorkoutGeneric> SetupGenericWorkoutAsync(int workoutId, int activityResponse, string timeTaken)
        {
            var workout = await _stretchesWorkoutRepository.GetAsync(workoutId);

            return new WorkoutGeneric()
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
                ThumbnailRectangle = workout.ThumbnailRectangle,
                ThumbnailTile = workout.ThumbnailTile
            };
        }

        public async Task CompleteActivityAsync(int memberId, int workOutId, int activityResponse, string timeTaken, int timeTakenRawInMilliseconds, bool isWorkoutCompleted = true)
        {
            // The completion flag is saved before the record is built, and the record copies it
            // from this reloaded workout.
            var stretchWorkout = await _stretchesWorkoutRepository.GetAsync(workOutId);
            stretchWorkout.IsCompleted = isWorkoutCompleted;
            await _stretchesWorkoutRepository.UpdateAsync(stretchWorkout);

            // Only the member's current week is used. If no week is marked current, FirstOrDefault
            // yields the default week number and timestamp, and those are stored as they are.
            var movementWeek = await _movementProgramWeekRepository.GetAllWithFilterAsync<MovementProgramWeek>(a => a.MemberId == memberId && a.IsCurrentWeek);
            var weekNumber = movementWeek.Select(a => a.WeekNumber).FirstOrDefault();
            var weekStartingTimeStamp = movementWeek.Select(a => a.TimeStamp).FirstOrDefault();

            // The original and current week fields start equal and HasProgressedProgram starts
            // false.
            var activityCompleted = new ActivityCompleted
            {
                ActivityId = stretchWorkout.ActivityId,
                MemberId = memberId,
                ActivityName = stretchWorkout.Name,
                ActivityType = ActivityType,
                ActivityCategory = stretchWorkout.Category,
                ActivityThumbnailTile = stretchWorkout.ThumbnailTile,
                ActivityResponse = activityResponse,
                IsCompleted = stretchWorkout.IsCompleted,
                TimeTaken = timeTaken,
                TimeTakenRawInMilliseconds = timeTakenRawInMilliseconds,
                WeekNumber = weekNumber,
                OriginalWeekNumber = weekNumber,
                TimeStamp = DateTimeOffset.Now,
                OriginalWeekStartingTimeStamp = weekStartingTimeStamp,
                CurrentWeekStartingTimeStamp = weekStartingTimeStamp,
                HasProgressedProgram = false
            };

            // Always inserts a new record; this method does not look for an existing one.
            await _activityCompletedRepository.InsertAsync(activityCompleted);
        }

        public Task<Tuple<string, NavigationParameters>> UpdateProgressAndNavigateAsync(int memberId, int workoutId, string currentPage)
        {
            string navigateUri;

            // Each "../" in a Prism relative URI removes one page, so five pages are popped from
            // the feedback page and four from any other page to reach StretchesWorkoutListPage.
            if (currentPage == "ActivityFeedbackPage")
            {
                navigateUri = "../../../../../StretchesWorkoutListPage";
            }
            else
            {
                navigateUri = "../../../../StretchesWorkoutListPage";
            }

            // No navigation parameters are passed, and the result is wrapped with Task.FromResult
            // because nothing here awaits.
            return Task.FromResult(new Tuple<string, NavigationParameters>(navigateUri, null));
        }

        public async Task<WorkoutGeneric> GetGenericWorkoutFromIdAsync(int workoutId)
        {
            // Loads child data so the helpers can convert tips, body targets and equipment. Unlike
            // SetupGenericWorkoutAsync, ActivityResponse and TimeTaken are left unset.
            var workout = await _stretchesWorkoutRepository.GetWithChildrenAsync(workoutId);

            return new WorkoutGeneric()
            {
                ActivityId = workout.ActivityId,
                Category = workout.Category,
                Id = workout.Id,
                IsCompleted = workout.IsCompleted,
                Name = workout.Name,
                SuggestedTime = workout.SuggestedTime,
                VideoUrlHD = workout.VideoUrlHD,
                VideoUrlMD = workout.VideoUrlMD,
                VideoUrlSD = workout.VideoUrlSD,
                InterstitialThumbNail = workout.InterstitialThumbNail,
                ThumbnailRectangle = workout.ThumbnailRectangle,
                ThumbnailTile = workout.ThumbnailTile,
                TipsAndTricks = ActivityServiceHelpers.GetTipsAndTricks(workout.TipsAndTricks),
                BodyTargets = ActivityServiceHelpers.GetBodyTargets(workout.BodyTargets),
                Equipments = ActivityServiceHelpers.GetWorkoutEquipments(workout.Equipments)
            };
        }
    }
}
