/*
 * Combines several bound values with a logical AND. It returns true only when every value is a
 * boxed true; any false, any non-bool, a null array or a target that cannot take a bool gives
 * false, and an empty array gives true. ConvertBack can only push true back to every source.
 */
using System;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class MultiBoolValueBindingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The target must accept a bool, such as bool or object; a string target returns
            // false.
            if (values == null || !targetType.IsAssignableFrom(typeof(bool)))
            {
                return false;
            }

            foreach (var value in values)
            {
                bool valueBool;
                if (value is bool)
                {
                    valueBool = (bool)value;
                }
                else
                {
                    return false;
                }

                if (!valueBool)
                {
                    return false;
                }
            }

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (!(value is bool valueBool) || targetTypes.Any(t => !t.IsAssignableFrom(typeof(bool))))
            {
                return null;
            }

            // False maps back to null because no single set of source values follows from it.
            return valueBool ? targetTypes.Select(t => (object) true).ToArray() : null;
        }
    }
}
