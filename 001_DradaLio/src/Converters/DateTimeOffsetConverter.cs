/*
 * Formats a bound DateTimeOffset as day/month/four-digit-year text after moving it into the
 * device's local time zone. The invariant culture keeps the slashes literal whatever the device
 * culture is.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class DateTimeOffsetConverter : IValueConverter
    {
        string format = "dd/MM/yyyy";
        /// <summary>
        /// Holds the most recent formatted string, which is shared by every binding that uses this
        /// converter instance.
        /// </summary>
        string result = String.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(DateTimeOffset) && !(value is DateTimeOffset))
                throw InvalidOperationException;

            var offset = (DateTimeOffset)value;

            // Because the value is converted first, a late-evening UTC instant can show as the
            // next day on a device ahead of UTC.
            offset = TimeZoneInfo.ConvertTime(offset, TimeZoneInfo.Local);

            result = offset.ToString(format, CultureInfo.InvariantCulture);

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back gives null rather than parsing the text.
            return null;
        }
        private static readonly InvalidOperationException InvalidOperationException = new InvalidOperationException("The target must be a DateTimeOffset and only DateTimeOffset values can be converted!");
    }
}
