/*
 * Builds screen-reader text for a day button from a DaySelector. It returns a "Button for" name
 * with the long date when the parameter is AutomationProperties.NameProperty, and otherwise a hint
 * that says "today" or quotes the date.
 */
using DradaLio.Models;
using DradaLio.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters.Accessibility
{
    public class MyMealsDayButtonAnnouncer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ws = (DaySelector)value;
            // The cast lets null through, so this gives an empty announcement.
            if (ws == null) return string.Empty;

            var date = ws.Date.ToString("D");

            if (parameter == AutomationProperties.NameProperty)
                return "Button for " + date;

            return ws.IsToday ? $"{Strings.AccessibilityMyMealsTapDayButtonPrelude} today." : $"{Strings.AccessibilityMyMealsTapDayButtonPrelude} '{date}'";


        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
