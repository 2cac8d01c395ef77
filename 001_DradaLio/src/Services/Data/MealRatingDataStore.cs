/*
 * Stores member meal ratings in a local SQLite table and looks them up, using one shared async
 * connection. Dinner ratings are keyed by member, meal and FoodInfoPoolMealId. Breakfast and lunch
 * ratings are keyed by member, meal and FoodInfoDayId. The public Query builders compose these
 * filters, and the lookup, existence, "is rated" and create-or-update methods run them with a
 * terminal call such as ToListAsync, FirstOrDefaultAsync or CountAsync. Each create-or-update
 * method first fetches the matching row, then either changes its Rating and updates it or inserts
 * a new row.
 */
using DradaLio.Models;
using DradaLio.StaticExtensions;
using SQLite;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{



    public class MealRatingDataStore : IMealRatingDataStore
    {
        /// <summary>
        /// Taken from ILocalDatabase, so every read and write in this store runs against that one
        /// shared database connection.
        /// </summary>
        private readonly SQLiteAsyncConnection _connection;

        public MealRatingDataStore(ILocalDatabase localDatabase)
        {
            _connection = localDatabase.Connection;
        }

        public async Task AddAsync(MealRating item)
        {
            await _connection.InsertAsync(item);
        }

        public async Task UpdateAsync(MealRating item)
        {
            // The type is passed explicitly so the row maps to the MealRating table; the match is
            // by primary key, so the item must carry its existing key.
            await _connection.UpdateAsync(item, typeof(MealRating));
        }

        public async Task<MealRating> GetOneAsync(string mealRatingId)
        {
            // GetAsync looks the row up by primary key and throws when no row matches, whereas
            // FindAsync in the other stores returns null.
            return await _connection.GetAsync<MealRating>(mealRatingId);
        }

        public async Task<bool> DeleteAsync(string idString)
        {
            // Deleting by primary key returns the number of rows removed, so zero means no row had
            // this id and the method returns false.
            return await _connection.DeleteAsync<MealRating>(idString) > 0;
        }

        public async Task<IList<MealRating>> GetAllAsync()
        {
            // Loads every rating row into memory, for all members and meals.
            return await _connection.Table<MealRating>().ToListAsync();
        }

        public async Task<List<MealRating>> GetAllForMember(int memberRef)
        {
            return await QueryForMemberId(memberRef).ToListAsync();
        }

        public async Task<List<MealRating>> GetAllForMemberAndMealType(int memberId, int mealType)
        {
            // Adds an AND condition to the member query; the mealType argument is compared
            // directly with MealId.
            return await QueryForMemberId(memberId).Where(mr => mr.MealId == mealType).ToListAsync();
        }

        public async Task<MealRating> GetMealRatingForMemberAndPoolMealId(int memberRef, int mealId, int foodPoolMealId)
        {
            // Returns null when no row matches; when several match, the first the query yields is
            // returned. ConfigureAwait(false) lets the continuation run off the caller's context.
            return await QueryMealRatingForMemberIdMealIdFoodPoolId(memberRef, mealId, foodPoolMealId).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<int?> GetMealRatingValueForMemberAndDinnerMealId(int memberRef, int mealId, int foodPoolMealId)
        {
            // The null-conditional gives null both when no row exists and when the row's Rating is
            // null.
            return (await GetMealRatingForMemberAndPoolMealId(memberRef, mealId, foodPoolMealId))?.Rating;
        }

        public async Task<MealRating> GetMealRatingForMemberAndBreakfastOrLunchMealId(int memberId, int mealId, int foodInfoDayId)
        {
            return await QueryMealRatingForMemberAndBreakfastOrLunchMealId(memberId, mealId, foodInfoDayId).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<int?> GetMealRatingValueForMemberAndBreakfastOrLunchMealId(int memberRef, int mealId, int foodDayInfoId)
        {
            return (await GetMealRatingForMemberAndBreakfastOrLunchMealId(memberRef, mealId, foodDayInfoId))?.Rating;
        }

        public async Task<bool> DoesMealRatingExistForDinner(int memberRef, int mealId, int foodPoolMealId)
        {
            // Counts rows without loading them, so this is true whenever a row matches, even if
            // its Rating is null.
            return await QueryMealRatingForMemberIdMealIdFoodPoolId(memberRef, mealId, foodPoolMealId).CountAsync() != 0;
        }

        public async Task<bool> DoesMealRatingExistForBreakfastOrLunch(int memberRef, int mealId, int foodInfoDayId)
        {
            return await QueryMealRatingForMemberAndBreakfastOrLunchMealId(memberRef, mealId, foodInfoDayId).CountAsync() != 0;
        }

        public async Task<List<MealRating>> GetAllForMealType(int mealTypeId)
        {
            // Filters on MealId alone, across all members.
            return await QueryForAllMealIds(mealTypeId).ToListAsync();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<bool> IsDinnerMealRated(int memberId, int mealId, int foodPoolMealId) =>
            (await GetMealRatingForMemberAndPoolMealId(memberId, mealId, foodPoolMealId))?.Rating != null;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<bool> IsDinnerMealRated(int memberId, FoodInfoPoolMeal foodInfoPoolMeal) =>
            (await GetMealRatingForMemberAndPoolMealId(memberId, foodInfoPoolMeal.MealsMealId, foodInfoPoolMeal.FoodInfoPoolMealId))?.Rating != null;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<bool> IsDinnerMealRated(int memberId, int foodInfoPoolMealId) =>
            (await QueryMealRatingForMemberIdFoodPoolId(memberId, foodInfoPoolMealId).FirstOrDefaultAsync().ConfigureAwait(false))?.Rating != null;
        public async Task<bool> IsBreakfastOrLunchMealRated(int memberId, int mealId, int foodInfoDayId) =>
            (await GetMealRatingForMemberAndBreakfastOrLunchMealId(memberId, mealId, foodInfoDayId))?.Rating != null;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<bool> IsBreakfastMealRated(int memberId, FoodInfoDay foodInfoDay) =>
            (await GetMealRatingForMemberAndBreakfastOrLunchMealId(memberId, foodInfoDay.BreakfastMealID.ToInt(), foodInfoDay.FoodInfoDayId))?.Rating != null;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async Task<bool> IsLunchMealRated(int memberId, FoodInfoDay foodInfoDay) =>
            (await GetMealRatingForMemberAndBreakfastOrLunchMealId(memberId, foodInfoDay.LunchMealID.ToInt(), foodInfoDay.FoodInfoDayId))?.Rating != null;

        /// <summary>
        /// For example, (7, 3, 42, 5): if member 7 already has a row for meal 3 and pool meal 42,
        /// its Rating becomes 5 and the row is updated; otherwise a new row with FoodInfoPoolMealId
        /// 42 and Rating 5 is inserted.
        /// </summary>
        public async Task CreateOrUpdateRatingForMeal(int memberId, int mealId, int foodPoolMealId, int rating)
        {
            var dbMealRating = await GetMealRatingForMemberAndPoolMealId(memberId, mealId, foodPoolMealId);
            if (dbMealRating != null)
            {
                // Only Rating is changed on this path; ClientModifiedOn keeps the value stored
                // when the row was inserted.
                dbMealRating.Rating = rating;
                await UpdateAsync(dbMealRating);
            }
            else
            {
                // FoodInfoDayId is left unset here because dinner rows are found by
                // FoodInfoPoolMealId.
                var newMealRating = new MealRating
                {
                    ClientModifiedOn = DateTimeOffset.Now,
                    FoodInfoPoolMealId = foodPoolMealId,
                    MemberId = memberId,
                    MealId = mealId,
                    Rating = rating
                };

                await AddAsync(newMealRating);
            }
        }

        /// <summary>
        /// Follows the same fetch-then-update-or-insert flow as CreateOrUpdateRatingForMeal, but
        /// the key is the breakfast meal id together with the day's FoodInfoDayId.
        /// </summary>
        public async Task CreateOrUpdateRatingForBreakfast(int memberId, FoodInfoDay foodDay, int rating)
        {
            var breakfastMealId = foodDay.BreakfastMealID.ToInt();
            var dbMealRating = await GetMealRatingForMemberAndBreakfastOrLunchMealId(memberId, breakfastMealId, foodDay.FoodInfoDayId);
            if (dbMealRating != null)
            {
                dbMealRating.Rating = rating;
                await UpdateAsync(dbMealRating);
            }
            else
            {
                // FoodInfoPoolMealId is left unset, because breakfast rows are found by
                // FoodInfoDayId.
                var newMealRating = new MealRating
                {
                    ClientModifiedOn = DateTimeOffset.Now,
                    FoodInfoDayId = foodDay.FoodInfoDayId,
                    MemberId = memberId,
                    MealId = breakfastMealId,
                    Rating = rating
                };

                await AddAsync(newMealRating);
            }
        }

        /// <summary>
        /// Mirrors the breakfast method, but takes the meal id from LunchMealID, so a day's
        /// breakfast and lunch ratings are stored as separate rows.
        /// </summary>
        public async Task CreateOrUpdateRatingForLunch(int memberId, FoodInfoDay foodDay, int rating)
        {
            var lunchMealId = foodDay.LunchMealID.ToInt();
            var dbMealRating = await GetMealRatingForMemberAndBreakfastOrLunchMealId(memberId, lunchMealId, foodDay.FoodInfoDayId);
            if (dbMealRating != null)
            {
                dbMealRating.Rating = rating;
                await UpdateAsync(dbMealRating);
            }
            else
            {
                var newMealRating = new MealRating
                {
                    ClientModifiedOn = DateTimeOffset.Now,
                    FoodInfoDayId = foodDay.FoodInfoDayId,
                    MemberId = memberId,
                    MealId = lunchMealId,
                    Rating = rating
                };

                await AddAsync(newMealRating);
            }
        }

        /// <summary>
        /// Returns a query that has not run yet; callers chain further Where clauses, which
        /// sqlite-net joins with AND, and execute it with a terminal call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AsyncTableQuery<MealRating> QueryForMemberId(int memberId) =>
            _connection.Table<MealRating>().Where(mr => mr.MemberId == memberId);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AsyncTableQuery<MealRating> QueryForAllMealIds(int mealTypeId) =>
            _connection.Table<MealRating>().Where(mr => mr.MealId == mealTypeId);

        /// <summary>
        /// The dinner key, used by both the fetch and the existence check so that they agree on
        /// which row counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AsyncTableQuery<MealRating> QueryMealRatingForMemberIdMealIdFoodPoolId(int memberRef, int mealId, int foodPoolMealId) =>
        QueryForMemberId(memberRef).Where(mr => mr.MealId == mealId && mr.FoodInfoPoolMealId == foodPoolMealId);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AsyncTableQuery<MealRating> QueryMealRatingForMemberIdFoodPoolId(int memberRef, int foodPoolMealId) =>
            QueryForMemberId(memberRef).Where(mr => mr.FoodInfoPoolMealId == foodPoolMealId);

        /// <summary>
        /// The breakfast and lunch key; sharing it keeps the lookup, existence and create-or-update
        /// paths consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AsyncTableQuery<MealRating> QueryMealRatingForMemberAndBreakfastOrLunchMealId(int memberRef, int mealId, int foodInfoDayId) =>
        QueryForMemberId(memberRef).Where(mr => mr.MealId == mealId && mr.FoodInfoDayId == foodInfoDayId);
    }
}
