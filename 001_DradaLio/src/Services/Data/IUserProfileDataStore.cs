using DradaLio.Models;

namespace DradaLio.Services.Data
{
    /// <summary>
    ///     Stores the profile of each member who logged in, keyed by member id
    /// </summary>
    public interface IUserProfileDataStore : IDataStore<UserProfile>
    {
    }
}
