/*
 * One-way Xamarin.Forms binding converter that shows only the first two characters of the bound
 * value's string form, such as "B) Yes" becoming "B)". Null or empty values give an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using DradaLio.StaticExtensions; 

namespace DradaLio.Converters
{
    public class AnswerJustLetterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return string.Empty; 
            }

            // Text shorter than two characters is shown whole.
            return value.ToString().Substring(0, Math.Min(2, value.ToString().Length));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back throws, so any binding that uses this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
