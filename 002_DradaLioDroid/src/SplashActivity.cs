using Android.App;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace DradaLio.Droid
{
    /// <summary>
    /// if adding a splash screen image make sure to change theme property "AndroidManifest.xml"
    /// example: android:theme="@style/MainTheme.Splash"
    /// </summary>
    [Activity(Theme = "@style/MainTheme.Splash",
        MainLauncher = true,
        NoHistory = true)]
    public class SplashActivity : FormsAppCompatActivity
    {
        #region LIFECYCLE OVERRIDES

        /// <summary>
        /// NoHistory plus Finish keep the splash out of the back stack, so Back from the main
        /// screen leaves the app.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The splash theme shows only while this activity loads. The main screen uses its own
            // theme.
            base.OnCreate(savedInstanceState);

            // this is a dummy activity because for some reason
            // java won't find the initial activity for app start
            Intent mainPageIntent = new Intent(this, typeof(MainActivity));

            // this activity will exist when app starts
            StartActivity(mainPageIntent);

            // remove splash screen activity from back stack 
            Finish();
        }

        #endregion
    }
}
