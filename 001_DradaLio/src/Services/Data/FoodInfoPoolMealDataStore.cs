/*
 * Stores and reads FoodInfoPoolMeal rows, the per-meal entries tied to a FoodInfoPool by
 * FoodInfoPoolId, through the shared connection from LocalDatabase. Basic add, update, find and
 * delete go through sqlite-net by primary key. The query methods filter by member, meal type and
 * delivered or eaten state. GetAllWithQueryAsync ties meals to the newest FoodInfoPool date within
 * a day window, built the same way as in FoodInfoPoolDataStore. Exceptions in the query and bulk
 * delete methods are caught and turned into an empty result or false.
 */
using DradaLio.Models;
using SQLite;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace DradaLio.Services.Data
{
    public class FoodInfoPoolMealDataStore : IFoodInfoPoolMealDataStore
    {
        readonly SQLiteAsyncConnection _connection;

        public FoodInfoPoolMealDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(FoodInfoPoolMeal item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(FoodInfoPoolMeal item)
        {
            await _connection.UpdateAsync(item);
        }

        public async Task<FoodInfoPoolMeal> GetOneAsync(string foodInfoPoolMealId)
        {
            return await _connection.FindAsync<FoodInfoPoolMeal>(foodInfoPoolMealId);
        }

        public async Task<IList<FoodInfoPoolMeal>> GetAllAsync()
        {
            return await _connection.Table<FoodInfoPoolMeal>().ToListAsync();
        }

        public async Task<bool> DeleteAsync(string foodInfoPoolMealId)
        {
            // Returns false without touching the table when no row has this id.
            var fipmToDelete = await GetOneAsync(foodInfoPoolMealId);
            if (fipmToDelete != null)
            {
                await _connection.DeleteAsync(fipmToDelete);
                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task<IList<FoodInfoPoolMeal>> GetAllWithQueryAsync(int memberId, string mealtype, bool delivered, string mealHadDate, int maxNumberOfDays)
        {
            // The cutoff text is midnight maxNumberOfDays before today, as yyyy-MM-ddT00:00:00. It
            // is matched against Date as a string, so it relies on Date being stored in the same
            // format.
            string oldestDateFilter= $"{DateTimeOffset.Now.Date.AddDays(-maxNumberOfDays).ToString("yyyy-MM-dd")}";
            string oldestDateFilterSeperator = "T";
            string oldestDateFilterTime = $"{DateTimeOffset.Now.Date.AddDays(-maxNumberOfDays).ToString("00:00:00")}";
            string oldestDatePossible = $"{oldestDateFilter}{oldestDateFilterSeperator}{oldestDateFilterTime}";
            var result = new List<FoodInfoPoolMeal>();

            try
            {

                // The innermost subquery finds this member's newest pool Date on or after the
                // cutoff, and the middle one collects every pool id on that date. The outer query
                // keeps this member's meals of the given type and delivery state that belong to
                // those pools. mealtype fills the single ? placeholder.
                string query = $"SELECT * FROM FoodInfoPoolMeal WHERE MemberId = {memberId} " +
                    $"AND MealType = ? AND Delivered = {delivered} " +
                    $"and FoodInfoPoolId IN (SELECT FoodInfoPoolId FROM FoodInfoPool Where Date = (Select max(Date) FROM FoodInfoPool Where FoodInfoId = {memberId} AND Date >= '{oldestDatePossible}'))";

                result.AddRange(await _connection.QueryAsync<FoodInfoPoolMeal>(query, mealtype));

            }
            catch (Exception ex)
            {
                return result;
            }

            return result;
        }

        public async Task<bool> DeleteAllNonDeliveredMealsWithFoodInfoPoolIdQueryAsync(int foodInfoPoolId)
        {
            try
            {
                // Only undelivered meals of this pool are removed; delivered meals of the same
                // pool are kept.
                string query = $"DELETE FROM FoodInfoPoolMeal " +
                    $"WHERE FoodInfoPoolId = {foodInfoPoolId} AND Delivered = {false}";

                // The DELETE is sent through QueryAsync; reaching the next line means it ran
                // without throwing.
                await _connection.QueryAsync<FoodInfoPoolMeal>(query);

                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> DeleteAllWithMemberIdQuery(int memberId)
        {
            try
            {
                string query = $"DELETE FROM FoodInfoPoolMeal WHERE MemberId = {memberId}";
                await _connection.QueryAsync<FoodInfoPoolMeal>(query);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        public async Task<FoodInfoPoolMeal> GetOneWithQueryAsync(int memberID, string mealtype, bool delivered, bool mealHad, string MealHadDate)
        {
            // If the query throws, this blank instance is returned rather than null.
            var result = new FoodInfoPoolMeal();

            try
            {
                // mealtype and MealHadDate fill the two ? placeholders, in that order; the int and
                // bool values are formatted into the text.
                string query = $"SELECT * FROM FoodInfoPoolMeal WHERE MemberId = {memberID} " +
                    $"AND MealType = ? AND Delivered = {delivered} " +
                    $"AND MealHad = {mealHad} AND MealHadDate = ? LIMIT 1";

                result = await _connection.FindWithQueryAsync<FoodInfoPoolMeal>(query, mealtype, MealHadDate);
            }
            catch (Exception ex)
            {
                return result;
            }

            return result;
        }
    }
}
