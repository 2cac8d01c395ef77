using System.Threading.Tasks;
using Xamarin.Auth;

namespace DradaLio.Services
{
    /// <summary>
    /// Provides services to store and access saved user credentials.
    /// </summary>
    public interface ISavedLoginService
    {
        /// <summary>
        /// Saves a username/password combination.
        /// </summary>
        /// <param name="username">Username of user to Save</param>
        /// <param name="password">Password of the user to save.</param>
        Task SaveCredentialsAsync(string username, string password);

        /// <summary>
        /// Returns the stored Xamarin.Auth Account, which holds the username and properties.
        /// </summary>
        Task<Account> GetCredentialsAsync();

        /// <summary>
        /// Tests whether credentials are saved for this specific username.
        /// </summary>
        Task<bool> HasSavedUserLoginAsync(string username);

        /// <summary>
        /// True when any credentials are saved, whatever the username.
        /// </summary>
        Task<bool> AnySavedUserLoginAsync();

        /// <summary>
        /// Synchronous, unlike the other members.
        /// </summary>
        void ClearSavedCredentials();
    }
}
