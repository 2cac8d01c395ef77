using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Store a record of different activity questions, and fetch them based on a customer id
    /// </summary> 
    public interface IActiveAteQuestionDataStore : IDataStore<ActiveAteQuestion>
    {
        /// <summary>
        ///     Gets a specific ActiveAteQuestion based on the customers ID and the activity question
        ///     contains some question specific logic to show or hide based on activity stream
        /// </summary>
        /// <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="questionID">the question that was asked as part of an activity</param>
        /// <param name="isEndQ"> if question is an end of week activity</param>
        Task<ActiveAteQuestion> GetOneWithQueryAsync(int memberID, string questionID, bool isEndQ = false);

        /// <summary>
        ///     Gets a list of all ActiveAteQuestions based on a customer ID
        /// </summary>
        /// <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="isEndQ"> if question is an end of week activity</param>
        Task<IList<ActiveAteQuestion>> GetAllAsyncWithQuery(int memberID, bool isEndQ = false);

        /// <summary>
        ///     Remove all ActiveAteQuestions based on a customer ID
        /// </summary>
        /// <param name="memberID">The id of the customer who accepted a response to an activity</param>
        /// <param name="isEndQ"> if question is an end of week activity</param>
        Task<bool> RemoveAllActiveAteTrackingQs(int memberID, bool isEndQ = false);
    }
}
