using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Register a record in the database that captures customers answer to an activity question
    ///     therefore captures user activity
    /// </summary> 
    public interface IActiveAteAnswerDataStore : IDataStore<ActiveAteAnswer>
    {
        /// <summary>
        ///     Gets a specific customer ans based on  customer id, the question they answered, and 
        ///     the answer they gave.
        /// </summary>
        ///  <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="questionID">the question that was asked as part of an activity</param>
        /// <param name="answerDisplay">the answer the customer gave as part of the activity</param>
        /// <param name="isEnd"> if question is an end of week activity</param>
        Task<ActiveAteAnswer> GetOneWithQueryAsync(int memberID, string questionID, string answerDisplay, bool isEnd = false);
        
        /// <summary>
        ///     Gets a list of all recorded answers for a specific customer.  This is 
        ///     likely a query that is required when showing data after a login is 
        ///     performed.
        /// </summary>
        /// <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="isEnd"> if question is an end of week activity</param>
        Task<IList<ActiveAteAnswer>> GetAllWithQueryAsync(int memberID, bool isEnd = false);

        /// <summary>
        ///     Remove all records for a specific customers answers to activities
        /// </summary>
        /// <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="isEnd"> if question is an end of week activity</param>
        Task<IList<ActiveAteAnswer>> ClearAllAnswersForMember(int memberID, bool isEnd = false);

        /// <summary>
        ///     Remove all records for a specific customers answers to activities
        /// </summary>
        /// <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="isEnd"> if question is an end of week activity</param>
        Task<bool> RemoveAllActiveAteTrackingAs(int memberID, bool isEnd = false);
    }
}
