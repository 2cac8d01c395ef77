using DradaLio.Models;
using DradaLio.Models.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services
{
    /// <summary>
    /// Defines an abstraction for a strategy, which enables us to implement different concrete implementations
    /// for each platform we need to support. This couples different implementations at runtime, so that a
    /// call is routed to the right implementation.  It utilizes the interface adapter pattern,
    /// helping us to wrap a common implementation given a specific implementations that may vary.
    /// Since this class is accessed via dependency injection, Prism binds our calls to the 
    /// correct instance of the implementation per platform and not the abstraction, until that 
    /// moment in time.
    /// </summary>
    public interface IMovementProgramService
    {
        /// <summary>
        /// Attempt to download a new movement program from server.
        /// </summary>
        Task<Tuple<List<MovementProgramWeek>, List<Workout>, List<MovementProgramModel>, MovementProgramResponseDto>> CreateMovementProgramAsync(
            int memberId,
            string appRelease,
            string connectionToken,
            int progressProgramID = 0);

        /// <summary>
        /// Clears all movement program data for member.
        /// 
        /// Prompts to clear active ate questions as well.
        /// </summary>
        Task ClearAllMovementDataForMemberAsync(int memberId);

        /// <summary>
        ///     Checks if active ate questions should be activated or not, based on 
        ///     movement program / user progress.
        /// </summary>
        /// <returns>true if questions should show, false otherwise</returns>
        Task<bool> CheckActivateQuestionsAsync(int memberId, bool isEnd = false);

        /// <summary>
        /// Returns the refreshed program list for the member.
        /// </summary>
        Task<List<MovementProgramModel>> UpdateProgramListAsync(int memberId);

        /// <summary>
        /// Updates backing SQLite database for <see cref="MovementProgramWeek"/>, <see cref="Workout"/>,
        /// and <see cref="MovementProgramResponseDto"/>.
        /// </summary>
        /// <param name="entityList">List of movement program items to store.</param>
        /// <param name="workoutentityList">List of workouts to activities.</param>
        /// <param name="response">Movement program response containing associated resources.</param>
        Task AddMovementProgramSqliteDataAsync(int memberId, List<MovementProgramWeek> entityList, List<Workout> workoutentityList, MovementProgramResponseDto response);

        /// <summary>
        /// Must run after AddMovementProgramSqliteDataAsync so that progress is computed from
        /// stored weeks and workouts.
        /// </summary>
        Task UpdateMovementProgramProgressAsync(int memberId);

        Task<MovementProgramWeek> GetMovementProgramFromWorkoutAsync(int workoutId);

        /// <summary>
        /// Stores the program metadata that GetProgramName, GetProgramColour and the other getters
        /// below read back per member.
        /// </summary>
        Task AddMovementProgramInfoAsync(int memberId,
                                        int movementProgramID,
                                        string programName,
                                        string shortProgramName,
                                        string programColour,
                                        int progressProgramID,
                                        string progressProgramText);

        /// <summary>
        /// Getters below take memberID and read what AddMovementProgramInfoAsync saved for that
        /// member.
        /// </summary>
        Task<string> GetProgramName(int memberID);

        Task<string> GetShortProgramName(int memberID);

        Task<string> GetProgramColour(int memberID);

        /// <summary>
        /// Defaults to 0 in CreateMovementProgramAsync, where 0 means no progress program is
        /// passed.
        /// </summary>
        Task<int> GetProgressProgramID(int memberID);

        Task<int> GetMovementProgramID(int memberID);

        Task<string> GetProgressProgramText(int memberID);

    }
}
