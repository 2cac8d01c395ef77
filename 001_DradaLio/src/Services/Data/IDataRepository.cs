using DradaLio.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    /// Declares the generic methods and properties for a <see cref="IEntity"/> repository.
    /// </summary>
    /// <typeparam name="T">Item of type <see cref="IEntity"/></typeparam>
    public interface IDataRepository<T> where T : class, IEntity, new()
    {
        /// <summary>
        /// Insert a given entity
        /// </summary>
        Task<int> InsertAsync(T model);

        /// <summary>
        /// Insert a given list of entitys
        /// </summary>
        Task<int> InsertBulkAsync(IEnumerable<T> model);

        /// <summary>
        /// Update a list of an item with another list of child records
        /// </summary>
        Task UpdateBulkWithChildrenAsync(IEnumerable<T> model);

        /// <summary>
        /// Update a given entity
        /// </summary>
        Task<int> UpdateAsync(T model);

        /// <summary>
        /// Update a given list of entity
        /// </summary>
        Task<int> UpdateBulkAsync(IEnumerable<T> model);

        /// <summary>
        /// Delete a given entity 
        /// </summary>
        Task<int> DeleteAsync(T model);

        /// <summary>
        /// Get a given item
        /// </summary>
        /// <param name="pk">The primary key that refers to the item to get</param>
        Task<T> GetAsync(int pk);

        /// <summary>
        /// Get a given item with child items
        /// </summary>
        /// <param name="pk">The primary key that refers to the item to get</param>
        Task<T> GetWithChildrenAsync(int pk);

        /// <summary>
        /// Get all entity
        /// </summary>
        /// <param name="orderBy">The column to order the list</param>
        /// <param name="isAscending">If order should be ascending or not</param>
        /// <param name="includeChildren">If related child records should be loaded too</param>
        Task<List<T>> GetAllAsync<TValue>(Expression<Func<T, TValue>> orderBy = null, bool isAscending = true, bool includeChildren = false);

        /// <summary>
        /// Gets all with filter async
        /// </summary>
        /// <param name="predicate">Filter</param>
        /// <param name="orderBy">The column to order the list</param>
        /// <param name="isAscending">If order should be ascending or not</param>
        /// <param name="includeChildren">If related child records should be loaded too</param>
        /// <param name="saveChanges">If the records read should be written back</param>
        Task<List<T>> GetAllWithFilterAsync<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null, bool isAscending = true, bool includeChildren = false, bool saveChanges = false);

        /// <summary>
        /// Get with filter and children async
        /// </summary>
        /// <param name="predicate">Filter</param> 
        Task<List<T>> GetWithChildrenAsync(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Get with filter async
        /// </summary>
        /// <param name="predicate">Filter</param> 
        Task<T> GetAsync(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Return the table as a queryable
        /// Call the ToListAsync or FirstOrDefaultAsync to execute the query
        /// </summary>
        AsyncTableQuery<T> AsQueryable();

        /// <summary>
        /// Delete all records associated with the entity
        /// </summary>
        Task<int> DeleteAllAsync();

        /// <summary>
        /// Bulk delete records indicated by Primary Key
        /// </summary>
        Task BulkDeleteAsync(IEnumerable<T> entities);

        /// <summary>
        /// Returns the first match after ordering; with a null predicate it applies to the whole
        /// table.
        /// </summary>
        Task<T> GetFirstAsync<TValue>(
            Expression<Func<T, bool>> predicate = null,
            Expression<Func<T, TValue>> orderBy = null,
            bool isAscending = true,
            bool includeChildren = false);

        /// <summary>
        /// Returns the first match ordered by Id.
        /// </summary>
        Task<T> GetFirstAsync(Expression<Func<T, bool>> predicate = null, bool isAscending = true);

        /// <summary>
        /// Perform a raw SQL query
        /// </summary>
        Task<List<T>> RawQuery(string strSql, params object[] args);
    }
}
