/*
 * Persists WeightMeasurement records in the local SQLite database and answers per-Id questions
 * about them. QueryAllForMemberId builds the shared filtered query, and the list, delete, oldest
 * and most-recent methods each extend it. That way sorting and the single-row limit run inside
 * SQLite rather than in memory. Single-row lookups, inserts and updates use the primary key
 * directly.
 */
using DradaLio.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class WeightMeasurementDataStore : IWeightMeasurementDataStore
    {
        private readonly SQLite.SQLiteAsyncConnection _connection;

        public WeightMeasurementDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(WeightMeasurement item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(WeightMeasurement item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            // Returning false for a missing key depends on this lookup, so calling again with an
            // id that is already deleted also returns false.
            WeightMeasurement item = await GetOneAsync(id);
            if (item != null)
            {
                await _connection.DeleteAsync(item);
                return true;
            }
            return false;
        }

        public async Task<int> DeleteAllForMemberIdAsync(string memberId)
        {
            // Returns the number of rows removed, which is 0 when none match.
            return await QueryAllForMemberId(memberId).DeleteAsync();
        }

        public async Task<WeightMeasurement> GetOneAsync(string id)
        {
            return await _connection.FindAsync<WeightMeasurement>(id);
        }

        /// <summary>
        /// Get the oldest one for a member.
        /// </summary>
        public async Task<WeightMeasurement> GetOldestOneForMemberIdAsync(string memberId)
        {
            // OrderBy plus FirstOrDefaultAsync becomes ORDER BY CreatedOn with LIMIT 1, so only
            // one row is fetched. With no matching rows the result is null, and when several rows
            // share the earliest CreatedOn, SQLite may return any of them.
            return await QueryAllForMemberId(memberId)
                // earliest created date first
                .OrderBy(wm => wm.CreatedOn)
                // first available from the selection
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Get the most recent one for a member.
        /// </summary>
        public async Task<WeightMeasurement> GetMostRecentOneForMemberIdAsync(string memberId)
        {
            // Mirrors the oldest lookup with a descending sort. For two rows created at 9:00 and
            // 10:00 it returns the 10:00 one, and it returns null when nothing matches.
            return await QueryAllForMemberId(memberId)
                // newest created date first
                .OrderByDescending(wm => wm.CreatedOn)
                // first available from the selection
                .FirstOrDefaultAsync();
        }

        public async Task<IList<WeightMeasurement>> GetAllAsync()
        {
            return await _connection.Table<WeightMeasurement>().ToListAsync();
        }

        private SQLite.AsyncTableQuery<WeightMeasurement> QueryAllForMemberId(string memberId)
        {
            // Deferred until a terminal call such as ToListAsync, DeleteAsync or
            // FirstOrDefaultAsync runs it.
            return _connection.Table<WeightMeasurement>().Where(wm => wm.Id == memberId);
        }

        public async Task<IList<WeightMeasurement>> GetAllForMemberIdAsync(string memberId)
        {
            return await QueryAllForMemberId(memberId).ToListAsync();
        }

        public async Task DeleteAllAsync()
        {
            // Empties the whole table regardless of Id.
            await _connection.DeleteAllAsync<WeightMeasurement>();
        }
    }
}
