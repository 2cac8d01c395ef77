/*
 * Maps a day selector state string (OLD, SELECTED or NEW) to a background color hex string.
 * Anything else, null included, gets the NEW color. The eight-digit values carry an alpha pair
 * before the RGB digits, as Xamarin.Forms reads color strings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class DaySelectorStateBackgroundConverter : IValueConverter
    {
        const string CurrentStateOLD = "OLD";
        const string CurrentStateSELECTED = "SELECTED";
        const string CurrentStateNEW = "NEW";

        const string CurrentStateOLDBgColor = "#50f9f9f8";
        const string CurrentStateSELECTEDBgColor = "#5067A040";
        const string CurrentStateNEWBgColor = "#33757575";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast makes non-string values, such as an enum, become null and fall to the
            // default NEW color.
            switch (value as string)
            {
                case CurrentStateOLD: return CurrentStateOLDBgColor;
                case CurrentStateSELECTED: return CurrentStateSELECTEDBgColor;
                case CurrentStateNEW: return CurrentStateNEWBgColor;
            }
            return CurrentStateNEWBgColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
