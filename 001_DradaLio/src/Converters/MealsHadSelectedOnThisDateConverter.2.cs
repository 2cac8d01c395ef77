/*
 * Maps the strings "TRUE" and "FALSE" to a highlight or a plain color hex string. Matching is
 * exact and case-sensitive, so "True", a boxed bool or null all fall back to the not-selected
 * color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class MealsHadSelectedOnThisDateConverter : IValueConverter
    {
        const string MEAL_SELECTED_ON_THIS_DATE = "TRUE";
        const string MEAL_NOT_SELECTED_ON_THIS_DATE = "FALSE";

        const string MealOnThisDateColor = "#FF0000";
        const string MealNotOnThisDateColor = "#ffffff";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case MEAL_SELECTED_ON_THIS_DATE: return MealOnThisDateColor;
                case MEAL_NOT_SELECTED_ON_THIS_DATE: return MealNotOnThisDateColor;
            }
            return MealNotOnThisDateColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
