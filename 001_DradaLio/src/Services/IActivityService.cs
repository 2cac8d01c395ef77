using System;
using System.Threading.Tasks;
using DradaLio.Models;
using Prism.Navigation;

namespace DradaLio.Services
{
    /// <summary>
    /// Declares all the properties and methods required for a service that will handle the specified activity.
    /// To be linked to <see cref="IActivityTypeStrategyService"/>, marked with Pipeline flag.
    /// </summary>
    /// <remarks>Follows Strategy Pattern.</remarks>
    public interface IActivityService 
    {
        /// <summary>
        /// The service can be mapped using this id.
        /// </summary>
        string ActivityType { get; }

        /// <summary>
        /// Default -1 for activityCompletionStatus marks that no completion status was supplied;
        /// actualTimeSpentInSeconds defaults to 1 rather than 0.
        /// </summary>
        Task UpdateActivityTrackingDetailsAsync(int workoutId, string appRelease, string connectionToken, bool isWorkoutCompleted, string activityFeedback = null, string workoutFeedback = null, int activityCompletionStatus = -1, int actualTimeSpentInSeconds = 1);

        /// <summary>
        /// timeTaken arrives as text here, while CompleteActivityAsync also takes the raw value in
        /// milliseconds.
        /// </summary>
        Task<WorkoutGeneric> SetupGenericWorkoutAsync(int workoutId, int activityResponse, string timeTaken);

        /// <summary>
        /// isWorkoutCompleted defaults to true, so callers recording a partial activity must pass
        /// false explicitly.
        /// </summary>
        Task CompleteActivityAsync(int memberId, int workOutId, int activityResponse, string timeTaken, int timeTakenRawInMilliseconds, bool isWorkoutCompleted = true);

        /// <summary>
        /// Returns the page to navigate to together with the parameters for that navigation, as a
        /// pair.
        /// </summary>
        Task<Tuple<string, NavigationParameters>> UpdateProgressAndNavigateAsync(int memberId, int workoutId, string currentPage);

        Task<WorkoutGeneric> GetGenericWorkoutFromIdAsync(int workoutId);
    }
}
