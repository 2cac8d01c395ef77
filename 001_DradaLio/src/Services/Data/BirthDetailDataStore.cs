/*
 * Keeps BirthDetail rows in SQLite over the connection handed in by ILocalDatabase, offering
 * key-based add, update, find and delete plus three queries that share one filter on the Id
 * property.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

// The BirthDetailDataStore is a class that is used to perform CRUD operations against SQLite specifically)
// for the BirthDetail collection it will process.

namespace DradaLio.Services.Data
{
    public class BirthDetailDataStore : IBirthDetailDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public BirthDetailDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        /// <summary>
        /// Shared filter for the three member queries; each caller adds its own ordering or final
        /// operation to the same Where clause.
        /// </summary>
        private AsyncTableQuery<BirthDetail> QueryForMemberId(string memberId)
            => _connection.Table<BirthDetail>().Where(pd => pd.Id == memberId);

        public async Task AddAsync(BirthDetail item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(BirthDetail item)
        {
            await _connection.UpdateAsync(item);
        }

        /// <summary>
        /// Looks the row up first so it can report false for an absent key instead of issuing a
        /// delete.
        /// </summary>
        public async Task<bool> DeleteAsync(string id)
        {
            var data = await GetOneAsync(id);

            if (data is not null)
            {
                await _connection.DeleteAsync(data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every BirthDetail row, for all members at once.
        /// </summary>
        public async Task DeleteAllAsync()
        {
            await _connection.DeleteAllAsync<BirthDetail>();
        }

        public async Task<BirthDetail> GetOneAsync(string id)
        {
            return await _connection.FindAsync<BirthDetail>(id);
        }

        public async Task<IList<BirthDetail>> GetAllAsync()
        {
            return await _connection.Table<BirthDetail>().ToListAsync();
        }

        public async Task<IList<BirthDetail>> GetAllForMemberIdAsync(string memberId)
            => await QueryForMemberId(memberId).ToListAsync();

        /// <summary>
        /// Sorts by CreatedOn newest first and takes one row; returns null when no row matches.
        /// </summary>
        public async Task<BirthDetail> GetMostRecentForMemberIdAsync(string memberId)
            => await QueryForMemberId(memberId)
                .OrderByDescending(bd => bd.CreatedOn)
                .FirstOrDefaultAsync();

        /// <summary>
        /// Returns the number of rows the delete removed, 0 when none matched.
        /// </summary>
        public async Task<int> DeleteAllForMemberIdAsync(string memberId)
            => await QueryForMemberId(memberId).DeleteAsync();
    }
}
