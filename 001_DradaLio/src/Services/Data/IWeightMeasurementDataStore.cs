using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores a member's weights; rows are matched to a member by Id
    /// </summary>
    public interface IWeightMeasurementDataStore : IDataStore<WeightMeasurement>
    {
        /// <summary>
        ///     Deletes the whole table, for all members
        /// </summary>
        Task DeleteAllAsync();

        /// <summary>
        ///     Deletes all rows of a member and returns how many went
        /// </summary>
        Task<int> DeleteAllForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets all rows of a member
        /// </summary>
        Task<IList<WeightMeasurement>> GetAllForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets the member's oldest row by CreatedOn, or null
        /// </summary>
        Task<WeightMeasurement> GetOldestOneForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets the member's newest row by CreatedOn, or null
        /// </summary>
        Task<WeightMeasurement> GetMostRecentOneForMemberIdAsync(string memberId);
    }
}
