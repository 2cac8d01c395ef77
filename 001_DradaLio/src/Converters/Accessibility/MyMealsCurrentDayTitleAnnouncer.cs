/*
 * Wraps a string name into a spoken title, so "Monday" becomes Showing "Monday's" menu. Non-string
 * values pass through unchanged, and null throws.
 */
using DradaLio.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters.Accessibility
{
    public class MyMealsCurrentDayTitleAnnouncer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            _ = value ?? throw new ArgumentNullException(nameof(value));

            return value is string name ? $"Showing \"{name}'s\" menu" : value;


        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
