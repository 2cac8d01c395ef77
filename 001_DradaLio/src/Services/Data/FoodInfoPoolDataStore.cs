/*
 * Stores and reads FoodInfoPool rows in the local SQLite database, using the connection that
 * LocalDatabase opens and every data store reuses. Plain add, update, find and delete calls go
 * straight to sqlite-net by primary key. The query methods build SQL text to look rows up by
 * member, date and meal type. They catch exceptions and hand back an empty or partial result
 * instead of throwing, so a caller cannot tell a failed query from one that found no rows.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace DradaLio.Services.Data
{
    public class FoodInfoPoolDataStore : IFoodInfoPoolDataStore
    {
        /// <summary>
        /// Taken from ILocalDatabase rather than opened here, so all stores share one connection
        /// and its write-ahead-logging setup.
        /// </summary>
        readonly SQLiteAsyncConnection _connection;

        public FoodInfoPoolDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(FoodInfoPool item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(FoodInfoPool item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<FoodInfoPool> GetOneAsync(string foodInfoPoolId)
        {
            return await _connection.FindAsync<FoodInfoPool>(foodInfoPoolId);
        }

        public async Task<IList<FoodInfoPool>> GetAllAsync()
        {
            return await _connection.Table<FoodInfoPool>().ToListAsync();
        }

        public async Task<bool> DeleteAsync(string foodInfoPoolId)
        {
            // Looking the row up first lets the method return false for an unknown id.
            var fipToDelete = await GetOneAsync(foodInfoPoolId);
            if(fipToDelete != null)
            {
                await _connection.DeleteAsync(fipToDelete);
                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task<FoodInfoPool> GetOneWithQueryAsync(int memberId, string date, string mealType)
        {
            // If the query throws, this blank instance is returned rather than null.
            var result = new FoodInfoPool();

            try
            {
                // memberId is an int, so it is formatted straight into the SQL text; date and
                // mealType fill the two ? placeholders, in that order.
                string query = $"SELECT * FROM FoodInfoPool WHERE FoodInfoId = {memberId} AND Date = ? AND MealType = ? LIMIT 1";
                result = await _connection.FindWithQueryAsync<FoodInfoPool>(query, date, mealType);
            }
            catch (Exception ex)
            {
                return result;
            }

            return result;
        }

        public async Task<IList<FoodInfoPool>> GetAllWithQueryAsync(int memberId, string fullDateTime, int maxNumberOfDays)
        {
            // The cutoff is built as text: midnight maxNumberOfDays before today, in the form
            // yyyy-MM-ddT00:00:00, so a value of 7 gives midnight seven days ago. It is compared
            // with Date as a string, so it only orders correctly against Date values stored in the
            // same format.
            string oldestDateFilter= $"{DateTimeOffset.Now.Date.AddDays(-maxNumberOfDays).ToString("yyyy-MM-dd")}";
            string oldestDateFilterSeperator = "T";
            string oldestDateFilterTime = $"{DateTimeOffset.Now.Date.AddDays(-maxNumberOfDays).ToString("00:00:00")}";
            string oldestDatePossible = $"{oldestDateFilter}{oldestDateFilterSeperator}{oldestDateFilterTime}";
            var result = new List<FoodInfoPool>();

            try
            {

                // Both queries take this member's newest Date at or after the cutoff,
                // then keep this member's delivered rows on that date. GROUP BY MealType returns
                // one row per meal type.
                string queryDinner = $"SELECT * FROM FoodInfoPool WHERE FoodInfoId = {memberId} AND MealType = 'Dinner' AND Delivered = true AND Date = ((SELECT MAX(Date) FROM FoodInfoPool Where FoodInfoId = {memberId} AND Date >= '{oldestDatePossible}')) GROUP BY MealType";
                // This assignment replaces the empty list, so Dinner rows come first and the rows
                // for the other meal types are appended after them.
                result = await _connection.QueryAsync<FoodInfoPool>(queryDinner);

                string queryLunch = $"SELECT * FROM FoodInfoPool WHERE FoodInfoId = {memberId} AND MealType != 'Dinner' AND Delivered = true AND Date = ((SELECT MAX(Date) FROM FoodInfoPool Where FoodInfoId = {memberId} AND Date >= '{oldestDatePossible}')) GROUP BY MealType";
                result.AddRange(await _connection.QueryAsync<FoodInfoPool>(queryLunch));

            }
            catch (Exception ex)
            {
                // If the second query throws, the Dinner rows already read are still returned.
                return result;
            }

            return result;
        }

        public async Task<bool> DeleteAllWithMemberIdQuery(int memberId)
        {
            try
            {
                string query = $"DELETE FROM FoodInfoPool WHERE FoodInfoId = {memberId}";
                await _connection.FindWithQueryAsync<FoodInfoPool>(query);
            }
            catch(Exception ex)
            {
                return false;
            }
            // Returns true once the statement has run without throwing.
            return true;
        }
    }
}
