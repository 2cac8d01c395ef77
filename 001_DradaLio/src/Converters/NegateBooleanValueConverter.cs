/*
 * Inverts a bool in both directions, so one converter serves two-way bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class NegateBooleanValueConverter : IValueConverter
    {
        /// <summary>
        /// A single static exception instance is reused for every throw.
        /// </summary>
        private static readonly InvalidOperationException InvalidOperationException =
            new InvalidOperationException("The target must be a boolean and only boolean values can be converted!");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check passes when either the target type or the value is bool; with a bool
            // target and a non-bool value, the unboxing below throws, and for null it throws
            // NullReferenceException.
            if (targetType != typeof(bool) && !(value is bool))
            {
                throw InvalidOperationException;
            }

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool) && !(value is bool))
            {
                throw InvalidOperationException;
            }

            return !(bool)value;
        }
    }
}
