// Stand-in for Xamarin.Essentials.Browser and Share: each starts an intent through the app
// context, which the phone records in PhoneState.OpenedIntents.
using System;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1,
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(Uri uri)
        {
            return OpenAsync(uri.OriginalString, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            return OpenAsync(uri.OriginalString, launchMode);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            // launchMode is ignored; Essentials opens SystemPreferred in Custom Tabs.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
            intent.AddFlags(ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }

        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            // Sent without a MIME type or chooser, which Essentials adds.
            var intent = new Intent(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraText, request.Text);
            intent.PutExtra(Intent.ExtraTitle, request.Title);
            intent.AddFlags(ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
            return Task.CompletedTask;
        }
    }
}
