/*
 * Shared push-notification logic for platform-specific messaging services: subclasses supply tag
 * setting, the registration check, token registration and the Azure hub listener. This base keeps
 * one stored PushNotificationMemberConfig record in step with the device's permission state and
 * the signed-in member. RequestPermissionForPushNotificationsAsync records prompt acceptance and
 * can show an in-app alert on iOS. ShouldNotificationTokenBeReRegisteredAsync takes a login result
 * and profile and, when the member details differ from the stored ones, clears the
 * registered-token preference and rewrites the record so registration can run again.
 */
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Resources;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DradaLio.Services
{
    public abstract class AppMessagingBase : IAppMessaging
    {
        protected readonly IDataRepository<PushNotificationMemberConfig> PushmemberconfigRepository;
        private readonly IPageDialogService _dialogService;

        public abstract Task SetTags(IEnumerable<string> tags);
        public abstract bool IsRegisteredForNotifications();
        public abstract Task RegisterPushNotificationsTokenAsync(IEnumerable<string> memberIds);
        public abstract void SetupAzureHubListener();

        public AppMessagingBase(IPageDialogService dialogService, IDataRepository<PushNotificationMemberConfig> pushmemberconfigRepository)
        {
            _dialogService = dialogService;
            PushmemberconfigRepository = pushmemberconfigRepository;
        }
        public virtual async Task<bool> RequestPermissionForPushNotificationsAsync()
        {
            try
            {
                // Takes the first stored record with a positive Id; when none exists, a new
                // default record is used instead of null.
                var accessDetails = await PushmemberconfigRepository.GetFirstAsync(e => e.Id > 0, true) ?? new PushNotificationMemberConfig();
                var userResponse = false;

                // When the device is already registered, both prompt flags are saved as accepted
                // and false is returned, because no prompt was shown.
                if (IsRegisteredForNotifications())
                {
                    accessDetails.HasUserAcceptedInitialPrompt = true;
                    accessDetails.HasUserAcceptedOsPrompt = true;
                    await PushmemberconfigRepository.UpdateAsync(accessDetails);
                    return userResponse;
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS the in-app alert is shown only when both stored flags are already
                    // true; otherwise false is returned and nothing is saved.
                    if (accessDetails.HasUserAcceptedInitialPrompt == false)
                        return false;

                    if (accessDetails.HasUserAcceptedOsPrompt == false)
                        return false;

                    userResponse = await _dialogService.DisplayAlertAsync("Let Acme Meals send you Push Notifications?", "This will ensure you receive important messages and alerts.", "Give Access", "Not Now");

                    // The user's choice overwrites the initial-prompt flag, so answering Not Now
                    // stores false and makes later calls return false before reaching this alert.
                    accessDetails.HasUserAcceptedInitialPrompt = userResponse;
                    await PushmemberconfigRepository.UpdateAsync(accessDetails);
                    return userResponse;
                }
                else
                {
                    // Unregistered devices on platforms other than iOS return false without
                    // touching the stored record.
                    return false;
                }             
            }
            catch (Exception e)
            {
                // Any failure, including repository errors, is logged and reported as false rather
                // than thrown.
                new Logger().LogException(e);
                return false;
            }                       
        }
        public async Task ShouldNotificationTokenBeReRegisteredAsync(int loginResponse, UserProfile profile)
        {
            // Only the two successful login results continue; any other result leaves the stored
            // config untouched.
            if (loginResponse != (int)BasicLoginResult.SucceededOnlyOneMember && loginResponse != (int)BasicLoginResult.SucceededMultipleMember)
                return;

            var config = await PushmemberconfigRepository.GetFirstAsync(e => e.Id > 0, true) ?? new PushNotificationMemberConfig();

            //The stored config belongs to a different user, so it is discarded
            if (!string.IsNullOrWhiteSpace(config.MemberLogin) && config.MemberLogin != profile.MemberLogin)
            {
                await PushmemberconfigRepository.DeleteAsync(config);
                config = new PushNotificationMemberConfig();
            }

            // An empty member list counts as one member, so a stored count of 1 matches both an
            // empty list and a single-member list.
            var memberCount = profile.MemberList.Count == 0 ? 1 : profile.MemberList.Count;           

            // Any missing or changed login, office or member count triggers re-association; for
            // example, a stored OfficeId of 5 against a profile OfficeId of 7 qualifies.
            if (string.IsNullOrWhiteSpace(config.MemberLogin) || config.OfficeId == 0 || config.OfficeId != profile.OfficeId
                || config.MemberCount == 0 || config.MemberCount != memberCount)
            {
                //A push notification token needs to be related to new member details
                Preferences.Remove(SharedConstants.NotificationConstants.IsNotificationTokenRegistered);

                //Relate the stored record to the current member details
                config.MemberLogin = profile.MemberLogin;
                config.OfficeId = profile.OfficeId;
                config.MemberCount = memberCount;
                // The stored hub registration id is emptied along with the member details being
                // replaced.
                config.AzureRegistrationId = String.Empty;
                // A new record (Id 0), including the one that replaces another user's deleted
                // config, is inserted; a loaded record is updated in place.
                if (config.Id > 0)
                    await PushmemberconfigRepository.UpdateAsync(config);
                else
                    await PushmemberconfigRepository.InsertAsync(config);
            }
        }
    }
}
