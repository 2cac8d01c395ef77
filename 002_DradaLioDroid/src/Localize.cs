/*
 * Maps the Android device locale to a .NET culture and applies it to the current thread. It falls
 * back to English when .NET has no culture of exactly that name, and it is registered as a
 * Xamarin.Forms dependency.
 */
using System.Linq;
using System.Threading;
using System.Globalization;
using Java.Util;
using DradaLio.Services;

[assembly: Xamarin.Forms.Dependency(typeof(DradaLio.Droid.Localize))]
namespace DradaLio.Droid
{
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCulture()
        {
            // Java locales use underscores while .NET names use hyphens, so en_US becomes en-US
            // before the lookup.
            string language = Locale.Default.ToString().Replace("_", "-");
            // tweaks based on list of available .NET cultures

            var availableCultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

            // no matching culture in list
            if (availableCultures.All(c => c.Name != language))
            {
                // default to English
                language = "en";
            }

            return new CultureInfo(language);

        }

        public void SetLocale()
        {
            CultureInfo currentCulture = this.GetCurrentCulture();
            Thread.CurrentThread.CurrentCulture = currentCulture;
            Thread.CurrentThread.CurrentUICulture = currentCulture;
        }
    }
}
