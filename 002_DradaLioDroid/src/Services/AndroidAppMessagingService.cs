/*
 * Registers the device with an Azure Notification Hub and tags the registration so pushes can
 * target all users, single members or an office. The Firebase token comes from secure storage,
 * where FirebaseService stores it. The IsNotificationTokenSaved preference records that the
 * current token is registered, so RegisterPushNotificationsTokenAsync does its work once per
 * token. SetTags re-registers with member tags only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using AndroidX.Core.App;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using Prism.Services;
using WindowsAzure.Messaging;
using Xamarin.Essentials;
using static Plugin.FirebaseAnalytics.CrossFirebaseAnalytics;

namespace DradaLio.Droid.Services
{
    public class AndroidAppMessagingService : AppMessagingBase
    {
        private readonly NotificationHub hub;
        private readonly ILogger _logger;
        private readonly IApplicationSettings _configuration;

        public AndroidAppMessagingService(IPageDialogService dialogService, ILogger logger, IApplicationSettings configuration,IDataRepository<Models.PushNotificationMemberConfig> pushmemberconfigRepository) : base(dialogService, pushmemberconfigRepository)
        {
            _logger = logger;
            _configuration = configuration;
            hub = new NotificationHub(_configuration.NotificationHubName, _configuration.NotificationHubConnectionString, Xamarin.Essentials.Platform.AppContext);
        }

        public async override Task SetTags(IEnumerable<string> tags)
        {
            var token = await Xamarin.Essentials.SecureStorage.GetAsync("NotificationToken");

            if (token == null) return;

            // For example, tags "12" and "7" give default, member-12 and member-7; with no stored
            // token nothing is registered.
            var newtags = new List<string>{"default"};
            newtags.AddRange(tags.Select(e => "member-" + e));


            // Registration is a blocking call, so it runs on a thread-pool thread.
            await Task.Run(() => { hub.Register(token, newtags.ToArray()); });

        }
        public override bool IsRegisteredForNotifications()
        {
            var notificationChannel = NotificationManagerCompat.From(Android.App.Application.Context);
            if (notificationChannel is null)
                return false;


            var canUseNotifications = notificationChannel.AreNotificationsEnabled();
            return canUseNotifications;
        }
        public async override Task RegisterPushNotificationsTokenAsync(IEnumerable<string> memberIds)
        {
            try
            {
                if (Preferences.Get("IsNotificationTokenSaved", false)) return;

                await Task.Run(async () =>
                {
                    var token = await SecureStorage.GetAsync("NotificationToken");

                    // Uses the first stored config with a positive Id. Its OfficeId adds an office
                    // tag, and the config receives the new registration id.
                    var _config = await PushmemberconfigRepository.GetFirstAsync(e => e.Id > 0);



                    var newtags = new List<string>{"default"};
                    newtags.AddRange(memberIds.Select(e => "member-" + e));
                    if (_config.OfficeId > 0)
                    {
                        newtags.Add("office-" + _config.OfficeId);
                    }

                    hub.Unregister();

                    var registration = hub.Register(token, newtags.ToArray());

                   _config.AzureRegistrationId = registration.RegistrationId;

                    await PushmemberconfigRepository.UpdateAsync(_config);
                }).ContinueWith((t) =>
                {
                    // Faults inside the task are handled here, not by the catch below. The flag is
                    // set only on success, so a failed attempt is tried again on the next call.
                    if (t.IsFaulted)
                    {
                        _logger.LogException(t.Exception);
                    }
                    else
                    {
                        Preferences.Set("IsNotificationTokenSaved", true);
                    }
                });
            }
            catch (Exception e)
            {
                _logger.LogException(e);
            }
        }


        public override void SetupAzureHubListener()
        {
        }
    }
}
