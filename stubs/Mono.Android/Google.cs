// Stand-in for Google Play services (Android.Gms.Common) and the Material tab and bottom
// navigation types the head's tabbed page renderer names.
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    /// <summary>Answers from <see cref="PhoneState.PlayServicesAvailable"/>.</summary>
    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return PhoneState.PlayServicesAvailable ? ConnectionResult.Success : ConnectionResult.ServiceMissing;
        }

        public bool IsUserResolvableError(int errorCode)
        {
            return errorCode == ConnectionResult.ServiceMissing;
        }

        public string GetErrorString(int errorCode)
        {
            // Any code but Success gives SERVICE_MISSING here; Play services names each error code
            // by its own meaning.
            return errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
        }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : global::Android.Views.ViewGroup
    {
        public interface IOnTabSelectedListener
        {
            void OnTabSelected(Tab tab);

            void OnTabUnselected(Tab tab);

            void OnTabReselected(Tab tab);
        }

        public class Tab
        {
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : global::Android.Views.ViewGroup
    {
    }
}
