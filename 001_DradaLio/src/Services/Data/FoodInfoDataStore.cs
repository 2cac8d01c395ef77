/*
 * Keeps FoodInfo rows in SQLite through the connection supplied by ILocalDatabase, with add,
 * update, list, and lookup or delete by primary key.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

// The FoodInfoDataStore is a class that is used to perform CRUD operations against SQLite specifically)
// for the FoodInfo collection it will process.

namespace DradaLio.Services.Data
{
    public class FoodInfoDataStore : IFoodInfoDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public FoodInfoDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(FoodInfo item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(FoodInfo item)
        {
            await _connection.UpdateAsync(item);
        }

        /// <summary>
        /// The memberId is used as the primary key value; null comes back when no row has it.
        /// </summary>
        public async Task<FoodInfo> GetOneAsync(string memberId)
        {
            return await _connection.FindAsync<FoodInfo>(memberId);
        }

        public async Task<IList<FoodInfo>> GetAllAsync()
        {
            return await _connection.Table<FoodInfo>().ToListAsync();
        }

        /// <summary>
        /// Returns false without deleting when the key is absent, true once the found row is
        /// removed.
        /// </summary>
        public async Task<bool> DeleteAsync(string memberId)
        {
            var data = await GetOneAsync(memberId);

            if (data is not null)
            {
                await _connection.DeleteAsync(data);
                return true;
            }

            return false;
        }
    }
}
