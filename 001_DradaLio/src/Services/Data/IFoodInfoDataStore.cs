using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores the marker row of a member's weekly food info, keyed by member id
    /// </summary>
    public interface IFoodInfoDataStore : IDataStore<FoodInfo>
    {
    }
}
