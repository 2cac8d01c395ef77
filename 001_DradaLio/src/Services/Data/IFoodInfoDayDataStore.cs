using DradaLio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores and retrieves a list of a customers deliveries on a given day
    /// </summary>
    /// <remarks> This is not meals they are delivered, but rather the list of deliveries</remarks>
    public interface IFoodInfoDayDataStore : IDataStore<FoodInfoDay>
    {
        /// <summary>
        ///     Gets a customers deliveries on a given day
        /// </summary>
        Task<FoodInfoDay> GetOneWithQueryAsync(int memberID, string dayDate);
        
        /// <summary>
        ///     Gets a customers delivered meals based on criteria which includes the current date which is an
        ///     important part to not fetching too many records
        /// </summary>
        Task<IList<FoodInfoDay>> GetAllWithQueryAsync(int memberId, bool delivered, int daysBeforeToday);
    }
}
