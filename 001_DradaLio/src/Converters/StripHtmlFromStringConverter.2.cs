/*
 * Turns any bound value into text with HTML removed, first through RemoveHtml and then through
 * CleanString(true), and returns null when there is nothing to convert.
 */
using DradaLio.StaticExtensions;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class StripHtmlFromStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-strings are converted with ToString; a null value stays null and is passed on to
            // IsEmpty.
            var newString = value as string ?? value?.ToString();

            // Empty input yields null rather than an empty string.
            if (newString.IsEmpty()) return null;

            return newString.RemoveHtml().CleanString(true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
