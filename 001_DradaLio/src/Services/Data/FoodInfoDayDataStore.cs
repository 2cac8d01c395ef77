/*
 * Stores FoodInfoDay rows in SQLite over the ILocalDatabase connection. Besides the key-based
 * calls it offers two member queries on the FoodInfoId column: one takes every day from a cut-off
 * date onward, and one fetches a single day. Both swallow any exception without logging and return
 * a default.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

// The FoodInfoDayDataStore is a class that is used to perform CRUD operations against SQLite specifically)
// for the FoodInfoDay collection it will process.

namespace DradaLio.Services.Data
{
    public class FoodInfoDayDataStore : IFoodInfoDayDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public FoodInfoDayDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(FoodInfoDay item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(FoodInfoDay item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<FoodInfoDay> GetOneAsync(string foodInfoDayId)
        {
            return await _connection.FindAsync<FoodInfoDay>(foodInfoDayId);
        }

        public async Task<IList<FoodInfoDay>> GetAllAsync()
        {
            return await _connection.Table<FoodInfoDay>().ToListAsync();
        }

        /// <summary>
        /// Builds a cut-off at local midnight daysBeforeToday days ago, as text of the form
        /// yyyy-MM-ddT00:00:00, and compares DayDate to it as text, so DayDate must be stored in
        /// that layout for the &gt;= test and the ascending order to hold; daysBeforeToday 0 starts
        /// the range at today's midnight.
        /// </summary>
        public async Task<IList<FoodInfoDay>> GetAllWithQueryAsync(int memberId, bool delivered, int daysBeforeToday)
        {
            // Create a Day Date query argument.
            var dayDateYMD = DateTimeOffset.Now.Date.AddDays(-daysBeforeToday).ToString("yyyy-MM-dd");
            var dayDateDelimeter = "T";
            // The format holds only zeros and colons, which DateTime formatting copies unchanged,
            // so this always yields 00:00:00.
            var dayDateHMS = DateTimeOffset.Now.Date.AddDays(-daysBeforeToday).ToString("00:00:00");

            var minDateWithOffsetTime = $"{dayDateYMD}{dayDateDelimeter}{dayDateHMS}";

            List<FoodInfoDay> result = new List<FoodInfoDay>();
            try
            {
                var sqlQuery = string.Format("SELECT * FROM FoodInfoDay WHERE FoodInfoId = {0} AND Delivered = {1} AND DayDate >= '{2}' ORDER BY DayDate Asc",
                    memberId, delivered, minDateWithOffsetTime);

                // Any error leaves result as the empty list created above.
                result = await _connection.QueryAsync<FoodInfoDay>(sqlQuery);
            }
            catch (Exception)
            {
            }

            return result;
        }

        public async Task<bool> DeleteAsync(string foodInfoDayId)
        {
            var data = await GetOneAsync(foodInfoDayId);

            if (data is not null)
            {
                await _connection.DeleteAsync(data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// dayDate binds to the ? parameter and must match DayDate exactly; the result is null when
        /// no row matches and a blank FoodInfoDay when the query throws.
        /// </summary>
        public async Task<FoodInfoDay> GetOneWithQueryAsync(int memberId, string dayDate)
        {
            FoodInfoDay result = new FoodInfoDay();
            try
            {
                var sqlQuery = string.Format("SELECT * FROM FoodInfoDay WHERE FoodInfoId = {0} AND DayDate = ? LIMIT 1",
                    memberId);

                result = await _connection.FindWithQueryAsync<FoodInfoDay>(sqlQuery, dayDate);
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
