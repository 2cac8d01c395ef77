/*
 * Generic repository over one SQLite connection for any entity type with an Id and a parameterless
 * constructor. Writes go straight to sqlite-net, and the bulk updates and deletes run inside one
 * transaction so a failure part way undoes the batch. Reads build an AsyncTableQuery from an
 * optional filter and ordering, cap it at SearchLimit rows on the ordered and filtered paths, and
 * load children when asked through the private ToListAsync or a second lookup by Id.
 */
using DradaLio.Models;
using SQLite;
using SQLiteNetExtensions.Extensions;
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class DataRepository<T> : IDataRepository<T>
        where T : class, IEntity, new()
    {
        /// <summary>
        /// Row cap for the ordered and filtered list reads; GetAllAsync without orderBy does not
        /// apply it.
        /// </summary>
        public const int SearchLimit = 200;
        private readonly SQLiteAsyncConnection _db;

        public DataRepository(ILocalDatabase localDatabase)
        {
            _db = localDatabase.Connection;
        }

        public Task<int> InsertAsync(T model) => _db.InsertAsync(model);

        /// <summary>
        /// The true argument runs all inserts in one transaction; the result is the count inserted.
        /// </summary>
        public Task<int> InsertBulkAsync(IEnumerable<T> modelCollection)
            => _db.InsertAllAsync(modelCollection, true);

        /// <summary>
        /// Runs synchronously on the connection inside one transaction, so if any
        /// UpdateWithChildren throws, none of the updates are kept.
        /// </summary>
        public Task UpdateBulkWithChildrenAsync(IEnumerable<T> entities)
            => _db.RunInTransactionAsync(db =>
            {
                foreach (var entity in entities)
                {
                    db.UpdateWithChildren(entity);
                }
            });


        public Task<int> UpdateAsync(T model) => _db.UpdateAsync(model);

        public Task<int> UpdateBulkAsync(IEnumerable<T> modelCollection)
            => _db.UpdateAllAsync(modelCollection, true);

        public Task<int> DeleteAsync(T model) => _db.DeleteAsync(model);

        /// <summary>
        /// Same transaction pattern as UpdateBulkWithChildrenAsync: the entities are deleted
        /// together or not at all.
        /// </summary>
        public Task BulkDeleteAsync(IEnumerable<T> entities)
            => _db.RunInTransactionAsync(db =>
            {
                foreach (var entity in entities)
                {
                    db.Delete(entity);
                }
            });

        /// <summary>
        /// Primary-key lookup that gives null when the key is absent.
        /// </summary>
        public Task<T> GetAsync(int pk) => _db.FindAsync<T>(pk);

        public Task<T> GetWithChildrenAsync(int pk)
            => _db.FindWithChildrenAsync<T>(pk);

        public Task<List<T>> GetAllAsync<TValue>(
            Expression<Func<T, TValue>> orderBy = default,
            bool isAscending = true,
            bool includeChildren = false)
        {
            // Without an ordering the whole table is read, with no SearchLimit cap.
            if (orderBy is null)
            {
                return ToListAsync(_db.Table<T>(), includeChildren);
            }

            var query = _db.Table<T>();

            return isAscending
                ? ToListAsync(query.OrderBy(orderBy).Take(SearchLimit), includeChildren)
                : ToListAsync(query.OrderByDescending(orderBy).Take(SearchLimit), includeChildren);
        }

        public Task<T> GetAsync(Expression<Func<T, bool>> predicate)
            => _db.FindAsync<T>(predicate);

        /// <summary>
        /// The true argument makes the children load recursively.
        /// </summary>
        public Task<List<T>> GetWithChildrenAsync(Expression<Func<T, bool>> predicate)
            => _db.GetAllWithChildrenAsync(predicate, true);

        /// <summary>
        /// Applies the filter, then the ordering, then the SearchLimit cap, in that order; e.g. a
        /// predicate matching 500 rows sorted descending returns the first 200 of that sort.
        /// </summary>
        public async Task<List<T>> GetAllWithFilterAsync<TValue>(
            Expression<Func<T, bool>> predicate = null,
            Expression<Func<T, TValue>> orderBy = default,
            bool isAscending = true,
            bool includeChildren = false,
            bool saveChanges = false)
        {
            var query = _db.Table<T>();

            if (predicate is not null)
            {
                query = query.Where(predicate);
            }

            if (orderBy is not null)
            {
                query = isAscending
                    ? query.OrderBy(orderBy)
                    : query.OrderByDescending(orderBy);
            }

            var items = await ToListAsync(query.Take(SearchLimit), includeChildren);

            // Writes the just-read items back unchanged, in one transaction.
            if (saveChanges)
            {
                await _db.UpdateAllAsync(items, true);
            }

            return items;
        }

        /// <summary>
        /// Passing a null orderBy, with int only as a placeholder type, sends the call into the
        /// Id-ordered branch of the generic overload.
        /// </summary>
        public Task<T> GetFirstAsync(Expression<Func<T, bool>> predicate = null, bool isAscending = true)
            => GetFirstAsync<int>(predicate, null, isAscending);

        public async Task<T> GetFirstAsync<TValue>(Expression<Func<T, bool>> predicate = null,
            Expression<Func<T, TValue>> orderBy = default,
            bool isAscending = true,
            bool includeChildren = false)
        {
            var query = _db.Table<T>();

            if (predicate is not null)
            {
                query = query.Where(predicate);
            }

            if (orderBy is not null)
            {
                query = isAscending
                    ? query.OrderBy(orderBy)
                    : query.OrderByDescending(orderBy);
            }
            else
            {
                // With no orderBy, Id decides which row is first: the lowest Id when ascending,
                // the highest when descending.
                query = isAscending
                    ? query.OrderBy(x => x.Id)
                    : query.OrderByDescending(x => x.Id);
            }

            var first = await query.FirstOrDefaultAsync();

            // The children lookup runs only for a found row, so an empty result still returns
            // null.
            return includeChildren && first is not null
                ? await _db.FindWithChildrenAsync<T>(first.Id)
                : first;
        }

        public AsyncTableQuery<T> AsQueryable() => _db.Table<T>();

        /// <summary>
        /// Runs the query; with includeChildren each row is read again with its children, in the
        /// same order.
        /// </summary>
        private async Task<List<T>> ToListAsync(AsyncTableQuery<T> query, bool includeChildren)
        {
            var items = await query.ToListAsync();

            if (!includeChildren)
            {
                return items;
            }

            // Each row costs one more query to load its children, so a 200-row result issues 201
            // queries in all.
            var itemsWithChildren = new List<T>(items.Count);
            foreach (var item in items)
            {
                itemsWithChildren.Add(await _db.FindWithChildrenAsync<T>(item.Id));
            }

            return itemsWithChildren;
        }

        public Task<int> DeleteAllAsync()
            => _db.DeleteAllAsync(new TableMapping(typeof(T)));

        /// <summary>
        /// The args are bound to the ? placeholders in strSql, in order.
        /// </summary>
        public async Task<List<T>> RawQuery(string strSql, params object[] args)
            => await _db.QueryAsync<T>(strSql, args);
    }
}
