/*
 * Strips HTML tags from a bound string and shortens it to a preview for display. Non-string input
 * throws, and converting back passes the value through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

using DradaLio.Extensions;

namespace DradaLio.Converters
{
    /// <summary>
    /// Strips HTML from incoming string, and converts incoming string to a maximized preview.
    /// </summary>
    [ContentProperty("Source")]
    public class StripHtmlFromStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string context)
            {
                // Tags are removed first, so the preview is built from the remaining text.
                return context.StripHtmlFromString().PreviewIncomingText(maximized: true);
            }

            // A null value also ends up here, because it fails the string check.
            throw new InvalidCastException($"The passed in object could not be converted to a string " +
                $"in {nameof(StripHtmlFromStringConverter)}");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
