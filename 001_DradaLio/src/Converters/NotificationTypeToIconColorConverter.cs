/*
 * Chooses an icon color hex string for a notification type by lowercasing its ToString text, so
 * "Warning" and "WARNING" match the same as "warning". Unknown types and null get the general
 * color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class NotificationTypeToIconColorConverter : IValueConverter
    {
        private const string _warning = "warning";
        private const string _urgent = "urgent";
        private const string _general = "general";

        private const string _warningIconColor = "#0c71e0";
        private const string _urgentIconColor = "#cb0000";
        private const string _generalIconColor = "#558b2f";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToLower without arguments uses the current culture before the comparison with the
            // lowercase constants.
            var param = value != null ? value.ToString().ToLower() : null;
            switch (param)
            {
                case _warning:
                    return _warningIconColor;

                case _urgent:
                    return _urgentIconColor;

                case _general:
                    return _generalIconColor;

                // The default case repeats the general color, so unrecognised types look like
                // general notices.
                default:
                    return _generalIconColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack Function Not Supported");
        }
    }
}
