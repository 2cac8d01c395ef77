/*
 * Turns a bound answer-status string into one of three selected-state icon file names. It searches
 * the upper-cased text for emoji markers, and null, empty or unmatched text gives the just-right
 * icon.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class AnswerStatusToSvgConverter : IValueConverter

    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return "JustRightSelected.svg";
            }

            // Upper-casing makes the match case-insensitive. The negative marker is tested first,
            // so text holding both markers, such as "negative_emoji neutral_emoji", gives
            // TooHardSelected.svg.
            if (value.ToString().ToUpper().Contains("NEGATIVE_EMOJI"))
            {
                return "TooHardSelected.svg";
            }

            if (value.ToString().ToUpper().Contains("NEUTRAL_EMOJI"))
            {
                return "TooEasySelected.svg";
            }

            return "JustRightSelected.svg";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
