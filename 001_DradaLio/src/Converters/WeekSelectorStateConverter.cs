/*
 * Maps a week selector state string (OLD, SELECTED or NEW) to a color hex string, with the OLD
 * color in eight-digit form carrying alpha. Unknown values, non-strings and null all receive the
 * NEW color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class WeekSelectorStateConverter : IValueConverter
    {
        const string CurrentStateOLD = "OLD";
        const string CurrentStateSELECTED = "SELECTED";
        const string CurrentStateNEW = "NEW";

        const string CurrentStateOLDColor = "#8002593D";
        const string CurrentStateSELECTEDColor = "#67A040";
        const string CurrentStateNEWColor = "#02593D";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching is exact and case-sensitive, so "selected" falls through to the default.
            switch (value as string)
            {
                case CurrentStateOLD: return CurrentStateOLDColor;
                case CurrentStateSELECTED: return CurrentStateSELECTEDColor;
                case CurrentStateNEW: return CurrentStateNEWColor;
            }
            return CurrentStateNEWColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
