using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Record a customers goal weight to be able to find out how many kg they need to 
    ///     lose or gain to achieve a healthy weight
    /// </summary> 
    public interface IGoalWeightMeasurementDataStore
    {
        /// <summary>
        ///     Add a customers goal weight to the database
        /// </summary>
        /// <param name="item">The record to persist</param>
        Task AddAsync(GoalWeightMeasurement item);
        
        /// <summary>
        ///     Update a customers goal weight in the database
        /// </summary>
        /// <param name="item">The record to update</param>
        Task UpdateAsync(GoalWeightMeasurement item);
        
        /// <summary>
        ///     Delete a customers goal weight based on member ID
        /// </summary>
        /// <param name="id">The id record to be deleted</param>
        Task<bool> DeleteAsync(string id);
        
        /// <summary>
        ///     Delete all the goal weights for a specific member from the database
        /// </summary>
        Task<int> DeleteAllForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets a specific goalweight break based on member ID
        /// </summary>
        /// <param name="id">The id of the customer</param>
        Task<GoalWeightMeasurement> GetOneAsync(string id);

        /// <summary>
        ///     Gets the most recent added record based on a customer ID
        /// </summary>
        /// <param name="memberId">The id of the customer</param>
        Task<GoalWeightMeasurement> GetMostRecentForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets a list of all goal weights in the database
        /// </summary>
        Task<IList<GoalWeightMeasurement>> GetAllForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets a list of all goal weights in the database 
        /// </summary>
        Task<IList<GoalWeightMeasurement>> GetAllAsync();

        /// <summary>
        ///     Deletes a calculation for a customer
        /// </summary>
        Task DeleteAllAsync();
    }
}
