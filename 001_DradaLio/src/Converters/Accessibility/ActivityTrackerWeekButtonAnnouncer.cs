/*
 * Builds screen-reader text for a week button from a WeekSelector. When the binding parameter is
 * AutomationProperties.NameProperty, it returns a "Button for" name with the long date. Otherwise
 * it returns a hint that says "today" for the current week and quotes the date for any other week.
 */
using DradaLio.Models;
using DradaLio.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters.Accessibility
{
    public class ActivityTrackerWeekButtonAnnouncer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ws = (WeekSelector)value;
            // Casting null to a class succeeds, so this check turns a missing selector into an
            // empty announcement instead of an exception.
            if (ws == null) return string.Empty;

            // ToString("D") with no culture argument uses the current thread culture, not the
            // culture passed to Convert.
            var date = ws.Date.ToString("D");

            // The comparison is by reference, so the parameter must be the NameProperty object
            // itself; any other parameter, null included, gets the hint text.
            if (parameter == AutomationProperties.NameProperty)
                return "Button for " + date;

            return ws.IsCurentWeek ? $"{Strings.AccessibilityActivityTapWeekButtonPrelude} today." : $"{Strings.AccessibilityActivityTapWeekButtonPrelude} '{date}'";

            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
