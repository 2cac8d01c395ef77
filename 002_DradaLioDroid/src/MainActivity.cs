/*
 * Hosts the Xamarin.Forms app on Android. OnCreate sets the tab and toolbar layouts, initialises
 * Essentials, image caching, popups, Forms and Forms9Patch, then loads the App with the Android
 * service registrations. It then records Play services availability as a preference flag and
 * creates the notification channel. A new intent delivered to the running activity becomes a
 * messaging-center request to show the notifications list.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Plugin.Media.Abstractions;
using DradaLio.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FFImageLoading.Forms.Platform;
using Rg.Plugins.Popup;
using IPlatformInitializer = Prism.IPlatformInitializer;

using Android.Media;
using Android.Gms.Common;
using Android.Util;
using DradaLio.Droid.Services;
using Android.Webkit;
using Xamarin.Essentials;

namespace DradaLio.Droid
{
    [Activity(Theme = "@style/MainTheme", MainLauncher = false, Icon = "@drawable/launcher_foreground", ConfigurationChanges = ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Essentials sees permission results first; if a MediaPermissionException escapes, the
        /// base handler still runs so the result reaches it.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            try
            {
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch (MediaPermissionException)
            {

                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }

        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Subscribers to this message name, with the activity as sender, handle navigation to
            // the notifications list.
            MessagingCenter.Send(this as object, "GoToNotificationsListPage");
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {

            // Both layouts must be assigned before base.OnCreate, which uses them to build the tab
            // bar and toolbar.
            TabLayoutResource = DradaLio.Droid.Resource.Layout.Tabbar;
            ToolbarResource = DradaLio.Droid.Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            CachedImageRenderer.Init(true);

            global::Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            Forms9Patch.Droid.Settings.Initialize(this);

            LoadApplication(new App(new PlatformInitializer()));

            // The flag exists only while Play services are unavailable, so readers can treat its
            // absence as available.
            if (!IsPlayServiceAvailable())
            {
                Xamarin.Essentials.Preferences.Set("PlayServicesDisabled", true);
            } else
            {
                Xamarin.Essentials.Preferences.Remove("PlayServicesDisabled");
            }
           

            CreateNotificationChannel();
 
        }

        private bool IsPlayServiceAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                // Logs the Play services error text when the user can resolve the problem,
                // otherwise a generic unsupported-device message.
                Log.Debug("XamarinNotify", GoogleApiAvailability.Instance.IsUserResolvableError(resultCode) ? GoogleApiAvailability.Instance.GetErrorString(resultCode) : "This device is not supported");

                return false;
            }
            else {

                return true;
            }
        }

        void CreateNotificationChannel()
        {

            // Notification channels exist only from Android 8.0 (API 26) onward, so older versions
            // skip this.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                string channelId = "JumpStartNotifyChannel";
                string channelDescription = string.Empty;
                // The id doubles as the visible channel name, and creating an existing channel
                // again with the same id adds no second channel.
                NotificationChannel channel = new NotificationChannel(channelId, channelId, NotificationImportance.High)
                {
                    Description = channelDescription
                };

                NotificationManager notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                if (notificationManager != null)
                {
                    notificationManager.CreateNotificationChannel(channel);
                }
            }
        }
    }
}
