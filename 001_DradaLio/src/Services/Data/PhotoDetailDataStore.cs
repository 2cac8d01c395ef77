/*
 * Stores PhotoDetail records in the local SQLite database through the async connection taken from
 * ILocalDatabase at construction. Writes and single-row lookups go straight to the connection by
 * primary key. The list and bulk-delete methods that take memberId share one deferred query built
 * by QueryForMemberId.
 */
using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class PhotoDetailDataStore : IPhotoDetailDataStore
    {
        private readonly SQLite.SQLiteAsyncConnection _connection;

        public PhotoDetailDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(PhotoDetail item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(PhotoDetail item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            // Looking the row up first lets the method return false when the id has no row, since
            // FindAsync gives null then.
            PhotoDetail item = await GetOneAsync(id);
            if (item != null)
            {
                await _connection.DeleteAsync(item);
                return true;
            }
            return false;
        }

        public async Task<PhotoDetail> GetOneAsync(string id)
        {
            return await _connection.FindAsync<PhotoDetail>(id);
        }

        public async Task<IList<PhotoDetail>> GetAllAsync()
        {
            return await _connection.Table<PhotoDetail>().ToListAsync();
        }

        /// <summary>
        /// Builds the query without running it; calling ToListAsync or DeleteAsync on the result
        /// sends it to SQLite.
        /// </summary>
        private SQLite.AsyncTableQuery<PhotoDetail> QueryForMemberId(string memberId)
        {
            return _connection.Table<PhotoDetail>().Where(pd => pd.Id == memberId);
        }

        public async Task<IList<PhotoDetail>> GetAllForMemberIdAsync(string memberId)
        {
            return await QueryForMemberId(memberId).ToListAsync();
        }

        public async Task<int> DeleteAllForMemberIdAsync(string memberId)
        {
            // Deletes in one statement and returns the number of rows removed, which is 0 when
            // nothing matches.
            return await QueryForMemberId(memberId).DeleteAsync();
        }
    }
}
