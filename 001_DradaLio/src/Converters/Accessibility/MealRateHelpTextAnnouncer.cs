/*
 * Returns a "rate this meal" help text while the meal given as the parameter is still unrated, and
 * null otherwise. Breakfast and lunch read their rated flags from MyMealsPageViewModel, and dinner
 * reads MealRatingVisible from MyMealsOptionsPageViewModel.
 */
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.ViewModels;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DradaLio.Converters.Accessibility
{
    public class MealRateHelpTextAnnouncer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed MealType; unboxing a null or a value of another type
            // throws.
            var mealType = (MealType)parameter;
            var helpText = $"{string.Format(Strings.AccessibilityRateMealHelpText, mealType.ToString())}";
            

			if (value is MyMealsPageViewModel vm)
			{

				switch (mealType)
				{
					case MealType.Breakfast:
						if (!vm.BreakfastIsRated)
							return helpText;
						// A rated meal breaks out and falls through to the return of null at the
						// end.
						break;
					case MealType.Lunch:
						if (!vm.LunchIsRated)
							return helpText;
						break;
					// Any other meal type bound to this view model gets no help text.
					default:
						return null;
				}
			}
		
			if (value is MyMealsOptionsPageViewModel vm2)
			{
				if (mealType == MealType.Dinner && !vm2.MealRatingVisible)
					return helpText;
			}

			return null;

		}

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
