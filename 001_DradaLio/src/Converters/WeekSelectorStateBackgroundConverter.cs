/*
 * Maps a week selector state string (OLD, SELECTED or NEW) to a background color hex string. Any
 * other value, null included, gets the NEW color. The OLD value's eight-digit form carries an
 * alpha pair before the RGB digits.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class WeekSelectorStateBackgroundConverter : IValueConverter
    {
        const string CurrentStateOLD = "OLD";
        const string CurrentStateSELECTED = "SELECTED";
        const string CurrentStateNEW = "NEW";

        const string CurrentStateOLDBgColor = "#50f9f9f8";
        const string CurrentStateSELECTEDBgColor = "#ff9057";
        const string CurrentStateNEWBgColor = "#FFFFFF";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast sends non-string values such as an enum to the default, as does any
            // unmatched or lowercase string.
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
