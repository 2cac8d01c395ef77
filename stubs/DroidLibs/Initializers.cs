// Stand-in for the Android Init calls of Rg.Plugins.Popup, Forms9Patch and FFImageLoading:
// each only records that it ran.
using Android.App;
using Android.OS;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Only sets the flag; the library's Init also prepares its popups for the activity.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            IsInitialized = true;
        }
    }
}

namespace Forms9Patch.Droid
{
    public static class Settings
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(Activity activity)
        {
            IsInitialized = true;
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            IsInitialized = true;
        }
    }
}
