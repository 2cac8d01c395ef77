/*
 * Maps a week selector state string to a font family name. SELECTED gets the bold font, while OLD,
 * NEW and any unmatched value get the regular one.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class WeekSelectorStateTextFontFamilyConverter : IValueConverter
    {
        const string CurrentStateOLD = "OLD";
        const string CurrentStateSELECTED = "SELECTED";
        const string CurrentStateNEW = "NEW";

        const string CurrentStateOLDFont = "BaseFontRegular";
        const string CurrentStateSELECTEDFont = "BaseFontBold";
        const string CurrentStateNEWFont = "BaseFontRegular";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values become null through the as-cast and, like unknown strings, end at
            // the regular-font default.
            switch (value as string)
            {
                case CurrentStateOLD: return CurrentStateOLDFont;
                case CurrentStateSELECTED: return CurrentStateSELECTEDFont;
                case CurrentStateNEW: return CurrentStateNEWFont;
            }
            return CurrentStateNEWFont;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
