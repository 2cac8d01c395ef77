/*
 * Maps a week selector state string to a font color hex string. SELECTED gets its own value, while
 * OLD and NEW share one, so the fallback for unmatched values gives the same result as both.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class WeekSelectorStateFontColourConverter : IValueConverter
    {
        const string CurrentStateOLD = "OLD";
        const string CurrentStateSELECTED = "SELECTED";
        const string CurrentStateNEW = "NEW";

        const string CurrentStateOLDBgColor = "#4A4A4A";
        const string CurrentStateSELECTEDBgColor = "#FFFFFF";
        const string CurrentStateNEWBgColor = "#4A4A4A";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case CurrentStateOLD: return CurrentStateOLDBgColor;
                case CurrentStateSELECTED: return CurrentStateSELECTEDBgColor;
                case CurrentStateNEW: return CurrentStateNEWBgColor;
            }
            // The fallback returns the OLD constant; it equals NEW, so unknown and null inputs
            // read like either state.
            return CurrentStateOLDBgColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
