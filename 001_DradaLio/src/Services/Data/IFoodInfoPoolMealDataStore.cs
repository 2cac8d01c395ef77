using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///  Get, update or delete meals that a customer had in the past or meals that are yet to have
    /// </summary>
    /// <remarks>
    ///  The criteria for when meals are had is basically those which have a meal prepare time before the current time
    /// </remarks>
    public interface IFoodInfoPoolMealDataStore : IDataStore<FoodInfoPoolMeal>
    {
        /// <summary>
        /// maxNumberofDays limits the range searched from mealHadDate.
        /// </summary>
        Task<IList<FoodInfoPoolMeal>> GetAllWithQueryAsync(int memberID, string mealtype, bool delivered, string mealHadDate, int maxNumberofDays);

        /// <summary>
        /// Get a single meal for a customer based on type, delivered and time criteria
        /// </summary>
        Task<FoodInfoPoolMeal> GetOneWithQueryAsync(int memberID, string mealtype, bool delivered, bool mealHad, string mealHadDate);

        /// <summary>
        /// Removes only undelivered meals of the pool, keeping delivered ones.
        /// </summary>
        Task<bool> DeleteAllNonDeliveredMealsWithFoodInfoPoolIdQueryAsync(int foodInfoPoolId);

        /// <summary>
        /// The parameter is named foodInfoPoolId, but the method deletes by member id.
        /// </summary>
        Task<bool> DeleteAllWithMemberIdQuery(int foodInfoPoolId);
    }
}
