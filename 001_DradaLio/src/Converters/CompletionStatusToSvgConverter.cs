/*
 * Multi-binding converter that picks an icon file from two bound values: a completion flag and a
 * numeric feedback code. The flag is checked first, and the feedback value is read only when the
 * flag parses as true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class CompletionStatusToSvgConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null)
                return string.Empty;

            // A flag that does not parse as a boolean, such as "yes", gives no icon instead of
            // throwing.
            if (!Boolean.TryParse(values[0].ToString(), out var isCompleted))
                return string.Empty;

            // An activity that is not completed shows the cross icon, whatever its feedback.
            if (!isCompleted)
                return "redx.svg";

            if (values[1] == null)
                return "Tick.svg";

            if (!int.TryParse(values[1].ToString(), out var intFeedback))
                return "Tick.svg";

            // Codes 1, 2 and 3 map to the easy, just-right and hard icons, so values {true, "3"}
            // give TooHardSelected.svg. Any other number, such as 0 or 4, falls back to the plain
            // tick.
            switch (intFeedback)
            {
                case 1: return "TooEasySelected.svg";
                case 3: return "TooHardSelected.svg";
                case 2: return "JustRightSelected.svg";
                default: return "Tick.svg";

            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack Function Not Supported");
        }
    }
}
