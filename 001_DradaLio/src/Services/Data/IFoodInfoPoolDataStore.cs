/*
 * Extends the generic data store for FoodInfoPool with a lookup by food info ID, date and meal
 * type, a day-limited list query, and deletion by member ID.
 */
using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    public interface IFoodInfoPoolDataStore : IDataStore<FoodInfoPool>
    {
        Task<FoodInfoPool> GetOneWithQueryAsync(int foodInfoId, string date, string mealType);

        Task<IList<FoodInfoPool>> GetAllWithQueryAsync(int foodInfoId, string fullDateTime, int maxNumberOfDays);

        Task<bool> DeleteAllWithMemberIdQuery(int memberId);
    }
}
