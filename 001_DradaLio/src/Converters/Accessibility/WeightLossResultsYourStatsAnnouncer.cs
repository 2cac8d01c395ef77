/*
 * Announces one stats panel as "name - value", reading the first and last Label inside the
 * PancakeView passed as the converter parameter.
 */
using DradaLio.ViewModels;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace DradaLio.Converters.Accessibility
{
    public class WeightLossResultsYourStatsAnnouncer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast only checks that the bound value is a WeightLossResultsPageViewModel and
            // throws otherwise; the result itself is discarded.
            _ = (WeightLossResultsPageViewModel)value;
            // Only the first StackLayout child is read, and First throws when the panel has none.
            var all = ((PancakeView) parameter).Children.OfType<StackLayout>()
                .First().Children.OfType<Label>().ToList();
            var name = all.First();
            // With a single label, name and value are the same label, giving "text - text".
            var value1 = all.Last();
            return $"{name.Text} - {value1.Text}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
