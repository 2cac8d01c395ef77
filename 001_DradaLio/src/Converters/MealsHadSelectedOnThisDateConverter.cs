using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DradaLio.Extensions;
using System.Collections.ObjectModel;
using DradaLio.Models;

namespace DradaLio.Converters
{
    /// <summary>
    /// Converts a (binding from) an <see cref="ObservableCollection{MealSelection}"/>  
    /// to a <see cref="bool"/> whether the collection has UserDataEntered == true.
    /// </summary> 
    public class MealsHadSelectedOnThisDateConverter : IValueConverter
    {

        /// <summary>
        /// The converter must be defined in XAML as a resource.
        /// Bindings to ObservableCollections must be in OneWay mode.
        /// </summary>
        /// <param name="value">Must be a<see cref="ObservableCollection&lt;MealSelection>"/> </param>
        /// <param name="targetType"></param>
        /// <param name="parameter">withDataEntered bool parameter</param>
        /// <param name="culture"></param>
        /// <returns>true if the collection is empty; otherwise whether the collection
        /// having UserDataEntered meals matches the parameter</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed bool; a string such as "True" from XAML markup fails
            // this check and throws.
            if (!(parameter is bool userDataEnteredRequirement))
            {
                throw new Exception($"The converter parameter must be passed whether WithUserDataEntered (bool)");                
            }
            if (value is ObservableCollection<MealSelection> mealsAvail)
            {
                // An empty collection returns true whatever the parameter, so both requirement
                // values give true.
                if(!(mealsAvail.Count > 0))
                {
                    // happens when they unselect Snack
                    Debug.WriteLine($"MealsHadSelectedOnThisDateConverter has mealsAvail.Count<=0: {mealsAvail.Count}");
                    return true;
                }
                // For example, with the parameter false and one meal having data entered, the
                // result is false.
                return mealsAvail.HasUserDataEnteredMeals() == userDataEnteredRequirement;
            }
            // Null or any other collection type, including ObservableCollection of a different
            // element type, ends here.
            throw new InvalidCastException($"The passed in object could not be evaluated " +
                $"in {nameof(MealsHadSelectedOnThisDateConverter)}");
        }

        /// <summary>
        /// Don't call this, it doesn't convert at all. Throws <see cref="NotSupportedException"/>!!!
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings may use this converter.
            throw new NotSupportedException();
        }
    }
}
