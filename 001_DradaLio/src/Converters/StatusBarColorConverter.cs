/*
 * Maps a key that names both a message kind and a part, such as "INFO-BACKGROUND" or
 * "ERROR-TEXTCOLOR", to a color hex string. The match is exact and case-sensitive.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class StatusBarColorConverter : IValueConverter
    {
        const string InfoText = "INFO-TEXTCOLOR";
        const string InfoBackground = "INFO-BACKGROUND";
        const string ErrorText = "ERROR-TEXTCOLOR";
        const string ErrorBackground = "ERROR-BACKGROUND";

        const string InfoTextColor = "#ffffff";
        const string InfoBackgroundColor = "#347cad";
        const string ErrorTextColor = "#bc304e";
        /// <summary>
        /// The eight-digit value puts an alpha pair in front of the RGB digits.
        /// </summary>
        const string ErrorBackgroundColor = "#20bc304F";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case InfoText: return InfoTextColor;
                case InfoBackground: return InfoBackgroundColor;
                case ErrorText: return ErrorTextColor;
                case ErrorBackground: return ErrorBackgroundColor;
            }
            // Unmatched keys, null and non-string values all fall back to the error text color.
            return ErrorTextColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack Function Not Supported");
        }
    }
}
