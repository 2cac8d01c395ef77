// Stand-in for Xamarin.Forms.Platform.Android's activity base and Xamarin.Forms.Forms: both hand
// the work on to HeadlessPlatform, which runs Forms without a screen.
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            HeadlessPlatform.LoadApplication(this, application);
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            global::Xamarin.Forms.Platform.Android.HeadlessPlatform.Init(activity, bundle);
        }
    }
}
