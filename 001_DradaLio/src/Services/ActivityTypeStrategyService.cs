/*
 * Builds one instance each of the microwave-moves, stretches and movement-program activity
 * services from the injected repositories and API services, then returns whichever one reports an
 * ActivityType equal to the requested string.
 */
using DradaLio.Models;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using System.Collections.Generic;
using System.Linq;

namespace DradaLio.Services
{
    /// <summary>
    /// Selects the activity service that handles a given activity type
    /// </summary>
    public class ActivityTypeStrategyService : IActivityTypeStrategyService
    {
        private readonly IEnumerable<IActivityService> _activityServices;

        public ActivityTypeStrategyService(IDataRepository<Workout> workoutRepository, IDataRepository<WorkoutEquipment> workoutEquipmentRepository, IDataRepository<WorkoutBodyTarget> workoutBodyTargetRepository, IApiService apiService, IMovementProgramService movementProgramService, IDataRepository<MovementProgramWeek> movementProgramWeekRepository, IDataRepository<ActivityCompleted> activityCompletedRepository, IDataRepository<MicrowaveMovesWorkout> microwaveMovesWorkoutRepository, IDataRepository<StretchesWorkout> stretchesWorkoutRepository)
        {
            // The list is built once per strategy instance; if two services ever reported the same
            // ActivityType, the earlier entry in this list would win.
            _activityServices = new List<IActivityService>()
            {
                new MicrowaveMovesActivityService(microwaveMovesWorkoutRepository, apiService,movementProgramWeekRepository, activityCompletedRepository),
                new StretchesActivityService(stretchesWorkoutRepository, apiService,movementProgramWeekRepository, activityCompletedRepository),
                new MovementProgramActivityService(workoutRepository, workoutBodyTargetRepository, workoutEquipmentRepository, movementProgramService, apiService, movementProgramWeekRepository, activityCompletedRepository),
            };
        }

        public IActivityService GetActivityService(string activityType)
        {
            // Matching is an exact, case-sensitive string comparison, and an unknown or null type
            // yields null, so callers must check the result.
            return _activityServices.FirstOrDefault(e => e.ActivityType == activityType);
        }
    }
}
