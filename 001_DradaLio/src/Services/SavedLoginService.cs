/*
 * Keeps one saved username and password pair in platform secure storage under fixed keys, and
 * reads it back as an Xamarin.Auth Account with the password in Properties under PasswordKey.
 * Saving overwrites any earlier pair, and clearing removes both keys. Whether a given user has a
 * saved login is answered from the user profile store instead of secure storage, so
 * HasSavedUserLoginAsync and AnySavedUserLoginAsync draw on different sources.
 */
using DradaLio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Xamarin.CommunityToolkit.Extensions;

namespace DradaLio.Services
{
    public class SavedLoginService : ISavedLoginService
    {

        public const string UsernameKey = "USERNAME";
        public const string PasswordKey = "PASSWORD";
        private readonly IUserProfileDataStore _userProfileDataStore;

        public SavedLoginService(IUserProfileDataStore userProfileDataStore)
        {
            _userProfileDataStore = userProfileDataStore;

        }

        public  async Task<bool> HasSavedUserLoginAsync(string username)
        {
            if (username.IsEmpty())
                throw new ArgumentNullException(nameof(username));

            UserProfile userProfile = await _userProfileDataStore.GetOneAsync(username);

            // A missing profile counts as no saved login rather than an error.
            return (userProfile == null) ? false : userProfile.HasSavedLogin;
        }

        public async Task<bool> AnySavedUserLoginAsync()
        {
            var username = await SecureStorage.GetAsync(UsernameKey);

            return username.IsNotEmpty();
        }

        public void ClearSavedCredentials()
        {
            SecureStorage.Remove(UsernameKey);
            SecureStorage.Remove(PasswordKey);
        }

        public async Task SaveCredentialsAsync(string username, string password)
        {

            // Password is validated first, so when both are empty the exception names password.
            if(password.IsEmpty())
                throw new ArgumentNullException(nameof(password));

            if(username.IsEmpty())
                throw new ArgumentNullException (nameof(username));

            var savedAccount = new Account(username);
            savedAccount.Properties.Add(PasswordKey, password);

            await SecureStorage.SetAsync(UsernameKey, username);
            await SecureStorage.SetAsync(PasswordKey, password);
        }

        public async Task<Account> GetCredentialsAsync()
        {
            // Nothing checks that values were found; with no saved pair both reads come back null
            // and go into the Account as they are.
            var savedUsername = await SecureStorage.GetAsync(UsernameKey);
            var savedPassword = await SecureStorage.GetAsync(PasswordKey);

            var savedAccount = new Account(savedUsername);
            savedAccount.Properties.Add(PasswordKey, savedPassword);

            return savedAccount;
        }
    }
}
