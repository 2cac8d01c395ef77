/*
 * Returns an icon glyph string for a notification type by matching its lowercased ToString text
 * against the Warning, Urgent and General constants. Unknown types and null get the same glyph as
 * General.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class NotificationTypeToIconConverter : IValueConverter
    {
        public const string Warning = "warning";
        public const string Urgent = "urgent";
        public const string General = "general";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Lowercasing makes the match case-insensitive, for example "URGENT" selects the
            // Urgent glyph.
            var param = value != null ? value.ToString().ToLower() : null;
            switch (param)
            {
                case Warning:
                    return "\uF06A";

                case Urgent:
                    return "\uF071";

                case General:
                    return "\uF05A";

                default:
                    return "\uF05A";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack Function Not Supported");
        }
    }
}
