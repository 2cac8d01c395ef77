/*
 * Handles Firebase Cloud Messaging callbacks. OnNewToken keeps the latest device token in secure
 * storage. OnMessageReceived turns each incoming message into a local notification that opens
 * MainActivity. A changed token clears the IsNotificationTokenSaved preference, which makes
 * AndroidAppMessagingService register the new token with the notification hub on its next call.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using AndroidX.Core.App;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Xaml;
using static Plugin.FirebaseAnalytics.CrossFirebaseAnalytics;

namespace DradaLio.Droid
{
    [Service(Exported = false, Enabled = true, DirectBootAware = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseService : Firebase.Messaging.FirebaseMessagingService
    {
        public async override void OnNewToken(string token)
        {

            var _token = await Xamarin.Essentials.SecureStorage.GetAsync("NotificationToken");
            // Only a missing or different token is written; an unchanged one leaves the saved flag
            // in place, so no new hub registration is triggered.
            if (string.IsNullOrWhiteSpace(_token) || !_token.Equals(token))
            {
                await Xamarin.Essentials.SecureStorage.SetAsync("NotificationToken", token);
               
                Xamarin.Essentials.Preferences.Remove("IsNotificationTokenSaved");

            }
        }

        public override void OnMessageReceived(Firebase.Messaging.RemoteMessage message)
        {
            base.OnMessageReceived(message);

            string body;
            string title = string.Empty;

            // Notification messages carry their title and body in the notification payload;
            // data-only messages are expected to carry them under the body and title keys.
            if (message.GetNotification() != null)
            {
                body = message.GetNotification().Body;
                title = message.GetNotification().Title;
            }
            else
            {
                body = message.Data["body"];
                title = message.Data["title"];
            }

            SendLocalNotification(body, title);
        }


        void SendLocalNotification(string body, string title)
        {
            var intent = new Intent(Xamarin.Essentials.Platform.AppContext, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

            PendingIntent pendingIntent;
            // The Immutable flag exists only from API 23, so older versions fall back to a
            // one-shot intent.
            if ((int) Android.OS.Build.VERSION.SdkInt < 23)
                pendingIntent = PendingIntent.GetActivity(Xamarin.Essentials.Platform.AppContext, 0, intent, PendingIntentFlags.OneShot);
            else
                pendingIntent = PendingIntent.GetActivity(Xamarin.Essentials.Platform.AppContext, 0, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);

            var notificationBuilder = new NotificationCompat.Builder(Xamarin.Essentials.Platform.AppContext, "JumpStartNotifyChannel")
                 .SetContentTitle(title)
                 .SetSmallIcon(Resource.Drawable.ic_notification)
                 .SetColor(Xamarin.Forms.Color.FromHex("#085a3d").ToAndroid().ToArgb())
                 .SetContentText(body)
                 .SetShowWhen(false)
                 .SetStyle(new NotificationCompat.BigTextStyle())
                 .SetAutoCancel(true).SetContentIntent(pendingIntent);

            // From API 26 on, importance comes from the notification channel, so priority is set
            // only on older versions.
            if ((int) Android.OS.Build.VERSION.SdkInt < 26)
                notificationBuilder.SetPriority(1);

            var notificationManager = NotificationManager.FromContext(Xamarin.Essentials.Platform.AppContext);

            // Every notification uses id 0, so a new one replaces the one already shown.
            notificationManager?.Notify(0, notificationBuilder.Build());
        }
    }
}
