using System.Collections.Generic;
using System.Threading.Tasks;
using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///      Stores a very generic list, so use generics to define data store.  Add, update and delete records
    /// </summary> 
    public interface IDataStore<T>
    {
        /// <summary>
        ///     Add a record to the database
        /// </summary>
        /// <param name="item">The record to persist</param>
        Task AddAsync(T item);
        
        /// <summary>
        ///     Update a record to the database
        /// </summary>
        /// <param name="item">The record to persist</param>
        Task UpdateAsync(T item);        
        
        /// <summary>
        ///     Gets a record with a specific name or identifier
        /// </summary>
        /// <param name="Name">The identifier for the record</param>
        Task<T> GetOneAsync(string Name);
       
        /// <summary>
        ///     Delete a record with a specific name or identifier
        /// </summary>
        /// <param name="Name">The identifier for the record</param>
        Task<bool> DeleteAsync(string Name);

        /// <summary>
        ///     Gets a list of all records in the store
        /// </summary>
        Task<IList<T>> GetAllAsync();
    }
}
