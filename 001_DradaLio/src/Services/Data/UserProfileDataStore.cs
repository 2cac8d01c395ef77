/*
 * Persists UserProfile records in the local SQLite database through the connection taken from
 * ILocalDatabase. Every update made through this store also stamps ModifiedOn.
 */
using DradaLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public class UserProfileDataStore : IUserProfileDataStore, IDataStore<UserProfile>
    {
        private readonly SQLite.SQLiteAsyncConnection _connection;

        public UserProfileDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(UserProfile item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(UserProfile item)
        {
            // The timestamp is set before the write so it is stored with the row. It uses local
            // time with its offset, and AddAsync leaves ModifiedOn as the caller set it.
            item.ModifiedOn = DateTimeOffset.Now;
            await _connection.UpdateAsync(item);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            // Returns false when no row has this key, because FindAsync gives null.
            UserProfile item = await GetOneAsync(id);
            if (item != null)
            {
                await _connection.DeleteAsync(item);
                return true;
            }
            return false;
        }

        public async Task<UserProfile> GetOneAsync(string id)
        {
            return await _connection.FindAsync<UserProfile>(id);
        }

        public async Task<IList<UserProfile>> GetAllAsync()
        {
            return await _connection.Table<UserProfile>().ToListAsync();
        }
    }
}
