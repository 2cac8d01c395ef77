/*
 * Persists WeightLossProgressDetail records in the local SQLite database through the connection
 * taken from ILocalDatabase at construction. Key lookups, inserts and updates go straight to the
 * connection. GetAllForMemberIdAsync and DeleteAllForMemberIdAsync both start from
 * QueryForMemberId, so a read and a delete with the same argument apply the same filter.
 */
using DradaLio.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class WeightLossProgressDetailDataStore : IWeightLossProgressDetailDataStore
    {
        private readonly SQLite.SQLiteAsyncConnection _connection;

        private SQLite.AsyncTableQuery<WeightLossProgressDetail> QueryForMemberId(string memberId)
        {
            // The query is deferred: nothing reaches SQLite until ToListAsync or DeleteAsync is
            // called on it.
            return _connection.Table<WeightLossProgressDetail>().Where(pd => pd.Id == memberId);
        }

        public WeightLossProgressDetailDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(WeightLossProgressDetail item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(WeightLossProgressDetail item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            // FindAsync returns null for an unknown id, and the method turns that into false.
            WeightLossProgressDetail item = await GetOneAsync(id);
            if (item != null)
            {
                await _connection.DeleteAsync(item);
                return true;
            }
            return false;
        }

        public async Task DeleteAllAsync()
        {
            // Clears the table in full; the library's deleted count is not passed on.
            await _connection.DeleteAllAsync<WeightLossProgressDetail>();
        }

        public async Task<int> DeleteAllForMemberIdAsync(string memberId) {
            // Returns how many rows were deleted, which is 0 when the query matched nothing.
            return await QueryForMemberId(memberId).DeleteAsync();
        }


        public async Task<WeightLossProgressDetail> GetOneAsync(string id)
        {
            return await _connection.FindAsync<WeightLossProgressDetail>(id);
        }

        public async Task<IList<WeightLossProgressDetail>> GetAllAsync()
        {
            return await _connection.Table<WeightLossProgressDetail>().ToListAsync();
        }

        public async Task<IList<WeightLossProgressDetail>> GetAllForMemberIdAsync(string memberId) {
            return await QueryForMemberId(memberId).ToListAsync();
        }

    }
}
