/*
 * Persists TrackingDetail records in the local SQLite database. Each insert, update, key lookup
 * and full-table read passes straight to the connection taken from ILocalDatabase in the
 * constructor.
 */
using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class TrackingDetailDataStore : ITrackingDetailDataStore
    {
        private readonly SQLite.SQLiteAsyncConnection _connection;

        public TrackingDetailDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(TrackingDetail item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(TrackingDetail item)
        {
            // The row count the library returns is dropped, so an item with no matching row
            // updates nothing and raises no error.
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            TrackingDetail item = await GetOneAsync(id);
            if (item != null)
            {
                await _connection.DeleteAsync(item);
                return true;
            }
            return false;
        }

        public async Task<TrackingDetail> GetOneAsync(string id)
        {
            return await _connection.FindAsync<TrackingDetail>(id);
        }

        public async Task<IList<TrackingDetail>> GetAllAsync()
        {
            // Reads the whole table into memory as one list.
            return await _connection.Table<TrackingDetail>().ToListAsync();
        }
    }
}
