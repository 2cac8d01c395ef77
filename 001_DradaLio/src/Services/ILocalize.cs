/*
 * Exposes the current CultureInfo and a call that applies the locale.
 */
using System.Globalization;

namespace DradaLio.Services
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCulture();

        void SetLocale();
    }
}
