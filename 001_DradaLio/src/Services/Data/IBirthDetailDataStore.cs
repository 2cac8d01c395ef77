using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    /// Record a captured birth date, based on customer ID
    /// </summary> 
    public interface IBirthDetailDataStore
    {
        /// <summary>
        ///     Add a birthdate to the database
        /// </summary>
        /// <param name="item">The record to persist</param>
        Task AddAsync(BirthDetail item);
       
       /// <summary>
        ///     Update a birthdate in the database
        /// </summary>
        /// <param name="item">The record to update</param>
        Task UpdateAsync(BirthDetail item);
       
        /// <summary>
        ///     Delete a birthdate based on member ID
        /// </summary>
        /// <param name="id">The id record to be deleted</param>
        Task<bool> DeleteAsync(string id);
        
        /// <summary>
        ///     Delete all the birthdates 
        /// </summary>
        Task DeleteAllAsync();

        /// <summary>
        ///     Gets a specific birthdate break based on member ID
        /// </summary>
        /// <param name="id">The id of the customer</param>
        Task<BirthDetail> GetOneAsync(string id);
        
        /// <summary>
        ///     Gets a list of all birthdates in the database 
        /// </summary>
        Task<IList<BirthDetail>> GetAllAsync();

        /// <summary>
        ///     Gets a list of all birthdates with a query based on member ID
        /// </summary>
        /// <param name="memberId">The id of the customer</param>
        Task<IList<BirthDetail>> GetAllForMemberIdAsync(string memberId);

        /// <summary>
        ///     Gets the most recent added record based on a customer ID
        /// </summary>
        /// <param name="memberId">The id of the customer</param>
        Task<BirthDetail> GetMostRecentForMemberIdAsync(string memberId);

        /// <summary>
        ///     Clear all birthdates based on customer ID
        /// </summary>
        /// <param name="memberId">The id of the customer</param>
        Task<int> DeleteAllForMemberIdAsync(string memberId);
    }
}
