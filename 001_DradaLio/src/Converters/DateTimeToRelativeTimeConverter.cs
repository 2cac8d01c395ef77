/*
 * Turns a DateTime into a relative-time phrase built from localized resource strings. It measures
 * the absolute number of seconds between now and the value and picks a bracket, from seconds up to
 * years. A null or default DateTime gives an empty string.
 */
using DradaLio.Services;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class DateTimeToRelativeTimeConverter : IValueConverter
    {
        /// <summary>
        /// Unit sizes are in seconds, and a month is counted as 30 days.
        /// </summary>
        private const int _second = 1;
        private const int _minute = 60;
        private const int _hour = _minute * 60;
        private const int _day = _hour * 24;
        private const int _month = _day * 30;


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || ((DateTime)value) == default) return string.Empty;
				
            // The difference is now minus the value, so past times give positive components and
            // future times give negative ones.
            var ts = new TimeSpan(DateTime.Now.Ticks - ((DateTime) value).Ticks);
            // Brackets compare the absolute distance, so a future time falls into the same bracket
            // as a past time of equal size.
            var delta = Math.Abs(ts.TotalSeconds);
			
            if (delta < 1 * _minute)
            {
	            if (ts.Seconds < 0)
	            {
		            return Resources.Strings.Sometime;
	            }
	            // The number is joined directly to Strings.Seconds; for example, 30 seconds gives
	            // "30" followed by that string.
	            return ts.Seconds == 1 ? Resources.Strings.Second : ts.Seconds + Resources.Strings.Seconds;
            }
            if (delta < 2 * _minute) 
	            return Resources.Strings.Minute;
            if (delta < 45 * _minute)
            {
	            return ts.Minutes < 0 ? Resources.Strings.Sometime : ts.Minutes + Resources.Strings.Minutes;
            }
            // Distances from 45 to 90 minutes inclusive read as Hour; at 100 minutes the next
            // bracket sees ts.Hours as 1 and also returns Hour.
            if (delta <= 90 * _minute) 
	            return Resources.Strings.Hour;
            if (delta < _day)
            {
				if (ts.Hours < 0)
				{
					return Resources.Strings.Sometime;
				}
                return ts.Hours == 1 ? Resources.Strings.Hour : ts.Hours + Resources.Strings.Hours;
            }
            if (delta < 2 * _day)
            {
                // Between one and two days, the phrase is Yesterday plus the value's short time
                // pattern.
                return $"{Resources.Strings.Yesterday} {((DateTime) value):t}";
            }
            if (delta < 30 * _day)
            {
                return ts.Days == 1 ? Resources.Strings.Day : ts.Days + Resources.Strings.Days;
            }
            if (delta < 12 * _month)
            {
                // For example, 75 days floors 75/30 to 2, giving "2" plus Months, while 30 to 59
                // days give Month.
                var months = ((int)System.Math.Floor((double) ts.Days / 30));
                return months > 1 ? months + Resources.Strings.Months : Resources.Strings.Month;
            }
            else
            {
                // Past 360 days, years are counted as 365 days, so 360 to 729 days give Year.
                var years = ((int)System.Math.Floor(ts.Days / 365d));
                return years > 1 ? years + Resources.Strings.Years : Resources.Strings.Year;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack Function Not Supported");
        }
    }
}
