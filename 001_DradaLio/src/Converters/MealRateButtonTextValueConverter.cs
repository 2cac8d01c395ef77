/*
 * Produces the label for a meal's rate button: the default text when no rating is stored, or
 * "Rated: n/10" once one exists. The meal type arrives as the parameter. Breakfast and lunch look
 * up the current food info day of MyMealsPageViewModel, and dinner uses a MyMealsFromPools or a
 * MealCandidate. Each lookup calls the rating store and blocks until its task completes, because
 * Convert must return synchronously.
 */
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using DradaLio.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradaLio.Converters
{
    public class MealRateButtonTextValueConverter : IValueConverter
    {
        /// <summary>
        /// This rating store, supplied through the constructor, serves every lookup.
        /// </summary>
        private readonly IMealRatingDataStore _mealRatingDataStore;

        public MealRateButtonTextValueConverter(IMealRatingDataStore mealRatingDataStore)
        {
            _mealRatingDataStore = mealRatingDataStore;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a parameter there is no meal type, so the default text is returned before
            // the unboxing cast.
            if (parameter == null)
                return Strings.DefaultRateButtonText;

            var mealType = (MealType)parameter;

			
            switch (mealType)
            {
                case MealType.Breakfast:
	                case MealType.Lunch:
					// The as-cast turns a wrong value type into null, which makes the helper throw
					// ArgumentNullException.
					return GetTextForMyMealsPageViewModel(value as MyMealsPageViewModel, mealType);
	                case MealType.Dinner:
	                {
		                // Dinner tries the pool meal type first and then the candidate; any other
		                // value keeps the default text.
		                if (value is MyMealsFromPools mmfp)
			                return GetTextForMealPoolMeal(mmfp);
						
						if (value is MealCandidate mc)
							return GetTextForDinnerMealCandidate(mc);

						return Strings.DefaultRateButtonText;
	                }
                default:
	                return Strings.DefaultRateButtonText;
            }
        }

	    private string GetTextForMealPoolMeal(MyMealsFromPools mmfp)
	    {
		    // Convert only calls this helper after a successful type test, so the guard is not hit
		    // from there.
		    if (mmfp == null)
			    return Strings.DefaultRateButtonText;

		    var mealRatingTask = _mealRatingDataStore.GetMealRatingForMemberAndPoolMealId(mmfp.MemberId, mmfp.MealId , mmfp.FoodInfoPoolMealId);
		    // WaitAll blocks the calling thread, and a faulted lookup surfaces as an
		    // AggregateException.
		    Task.WaitAll(new[] { mealRatingTask });

		    // A rating record with no Rating value shows as 0, as in "Rated: 0/10".
		    return mealRatingTask.Result == null ? Strings.DefaultRateButtonText : $"Rated: {mealRatingTask.Result.Rating.GetValueOrDefault()}/10";
	    }

	    private string GetTextForMyMealsPageViewModel(MyMealsPageViewModel vm, MealType mealType)
	    {
		    if (vm == null)
			    throw new ArgumentNullException(nameof(vm));


		    var fid = vm.CurrentFoodInfoDay;
		    // The current day's breakfast or lunch meal id is chosen by meal type.
		    var mealId = mealType == MealType.Breakfast ? fid.BreakfastMealID.ToInt() : fid.LunchMealID.ToInt();
		    var mealRatingTask = _mealRatingDataStore.GetMealRatingValueForMemberAndBreakfastOrLunchMealId(vm.MemberId.ToInt(), mealId, fid.FoodInfoDayId);
		    Task.WaitAll(new[] { mealRatingTask });


		    // Here the result is the rating value itself, so a stored 7 shows "Rated: 7/10".
		    return mealRatingTask.Result == null ? Strings.DefaultRateButtonText : $"Rated: {mealRatingTask.Result}/10";
	    }
		
	    
	    private string GetTextForDinnerMealCandidate(MealCandidate mc)
	    {
		    if (mc == null)
			    throw new ArgumentNullException(nameof(mc));
		    
		    var mealRatingTask = _mealRatingDataStore.GetMealRatingForMemberAndPoolMealId(mc.MemberId, mc.MealId, mc.FoodInfoPoolMealId);
		    Task.WaitAll(new[] {mealRatingTask});
		    
		    return mealRatingTask.Result == null ? Strings.DefaultRateButtonText : $"Rated: {mealRatingTask.Result.Rating.GetValueOrDefault()}/10";
	    }
		
	    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	    {
		    throw new NotSupportedException();
	    }
    }
}
