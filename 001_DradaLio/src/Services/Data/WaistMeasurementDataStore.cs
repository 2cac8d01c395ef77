/*
 * Persists WaistMeasurement records in the local SQLite database. Single-row methods go through
 * the primary key, and DeleteAllAsync empties the whole table. The list and delete methods that
 * take memberId both run the deferred query from QueryForMemberId, so they apply exactly the same
 * filter.
 */
using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class WaistMeasurementDataStore : IWaistMeasurementDataStore
    {
        private readonly SQLite.SQLiteAsyncConnection _connection;

        /// <summary>
        /// Only builds the query. The filter compares Id with the argument and becomes SQL when
        /// ToListAsync or DeleteAsync runs it.
        /// </summary>
        private SQLite.AsyncTableQuery<WaistMeasurement> QueryForMemberId(string memberId)
        {
            return _connection.Table<WaistMeasurement>().Where(pd => pd.Id == memberId);
        }

        public WaistMeasurementDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(WaistMeasurement item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(WaistMeasurement item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            WaistMeasurement item = await GetOneAsync(id);
            if (item != null)
            {
                await _connection.DeleteAsync(item);
                return true;
            }
            return false;
        }

        public async Task DeleteAllAsync()
        {
            // Removes every row of the table, whatever its Id, and does not pass on the deleted
            // count.
            await _connection.DeleteAllAsync<WaistMeasurement>();
        }

        public async Task<int> DeleteAllForMemberIdAsync(string memberId)
        {
            // Deletes in one statement and returns the number of rows removed, which is 0 when
            // none match.
            return await QueryForMemberId(memberId).DeleteAsync();
        }

        public async Task<WaistMeasurement> GetOneAsync(string id)
        {
            return await _connection.FindAsync<WaistMeasurement>(id);
        }

        public async Task<IList<WaistMeasurement>> GetAllAsync()
        {
            return await _connection.Table<WaistMeasurement>().ToListAsync();
        }

        public async Task<IList<WaistMeasurement>> GetAllForMemberIdAsync(string memberId)
        {
            return await QueryForMemberId(memberId).ToListAsync();
        }
    }

}
