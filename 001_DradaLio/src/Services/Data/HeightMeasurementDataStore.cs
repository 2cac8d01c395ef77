/*
 * Keeps HeightMeasurement rows in the local SQLite database, with the same shape as the goal
 * weight store. A private query builder filters by member for the member-scoped read and delete
 * methods. The other methods work by primary key or on the whole table.
 */
using DradaLio.Models;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace DradaLio.Services.Data
{
    public class HeightMeasurementDataStore : IHeightMeasurementDataStore
    {
        private readonly SQLiteAsyncConnection _connection;

        /// <summary>
        /// Deferred query over rows whose Id equals memberId; it only runs when a caller adds
        /// ToListAsync or DeleteAsync.
        /// </summary>
        private AsyncTableQuery<HeightMeasurement> QueryForMemberId(string memberId)
        {
            return _connection.Table<HeightMeasurement>().Where(pd => pd.Id == memberId);
        }

        public HeightMeasurementDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(HeightMeasurement item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(HeightMeasurement item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            // Fetching first lets the method report false for an unknown id.
            var pdToDelete = await GetOneAsync(id);
            if(pdToDelete != null)
            {
                await _connection.DeleteAsync(pdToDelete);
                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task DeleteAllAsync()
        {
            // Clears heights for all members, not just one.
            await _connection.DeleteAllAsync<HeightMeasurement>();
        }

        public async Task<int> DeleteAllForMemberIdAsync(string memberId)
        {
            // The result is the count of deleted rows.
            return await QueryForMemberId(memberId).DeleteAsync();
        }

        public async Task<HeightMeasurement> GetOneAsync(string id)
        {
            return await _connection.FindAsync<HeightMeasurement>(id);
        }

        public async Task<IList<HeightMeasurement>> GetAllAsync()
        {
            return await _connection.Table<HeightMeasurement>().ToListAsync();
        }

        public async Task<IList<HeightMeasurement>> GetAllForMemberIdAsync(string memberId)
        {
            return await QueryForMemberId(memberId).ToListAsync();
        }

        public async Task<HeightMeasurement> GetMostRecentForMemberIdAsync(string memberId)
        {
            // The sort happens in SQL, but every matching row is loaded into a list before
            // FirstOrDefault picks the newest in memory. An empty list gives null.
            return (await QueryForMemberId(memberId)
                .OrderByDescending(h => h.CreatedOn)
                .ToListAsync())
                .FirstOrDefault();
        }
    }
}
