using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores meal ratings: dinners by member, meal and pool meal; breakfasts and lunches by
    ///     member, meal and day
    /// </summary>
    public interface IMealRatingDataStore : IDataStore<MealRating>
    {
        Task<List<MealRating>> GetAllForMember(int memberRef);

        Task<List<MealRating>> GetAllForMemberAndMealType(int memberId, int mealType);

        Task<List<MealRating>> GetAllForMealType(int mealTypeId);

        Task<MealRating> GetMealRatingForMemberAndPoolMealId(int memberRef, int mealId, int foodPoolMealId);

        Task<int?> GetMealRatingValueForMemberAndDinnerMealId(int memberRef, int mealId, int foodPoolMealId);

        Task<MealRating> GetMealRatingForMemberAndBreakfastOrLunchMealId(int memberId, int mealId, int foodInfoDayId);

        Task<int?> GetMealRatingValueForMemberAndBreakfastOrLunchMealId(int memberRef, int mealId, int foodDayInfoId);

        Task<bool> DoesMealRatingExistForDinner(int memberRef, int mealId, int foodPoolMealId);

        Task<bool> DoesMealRatingExistForBreakfastOrLunch(int memberRef, int mealId, int foodInfoDayId);

        Task<bool> IsDinnerMealRated(int memberId, int mealId, int foodPoolMealId);

        Task<bool> IsDinnerMealRated(int memberId, FoodInfoPoolMeal foodInfoPoolMeal);

        /// <summary>
        ///     Any rating of the pool meal counts, whatever the meal id
        /// </summary>
        Task<bool> IsDinnerMealRated(int memberId, int foodInfoPoolMealId);

        Task<bool> IsBreakfastOrLunchMealRated(int memberId, int mealId, int foodInfoDayId);

        Task<bool> IsBreakfastMealRated(int memberId, FoodInfoDay foodInfoDay);

        Task<bool> IsLunchMealRated(int memberId, FoodInfoDay foodInfoDay);

        /// <summary>
        ///     Rates a dinner, adding the rating or changing the stored one
        /// </summary>
        Task CreateOrUpdateRatingForMeal(int memberId, int mealId, int foodPoolMealId, int rating);

        Task CreateOrUpdateRatingForBreakfast(int memberId, FoodInfoDay foodDay, int rating);

        Task CreateOrUpdateRatingForLunch(int memberId, FoodInfoDay foodDay, int rating);
    }
}
