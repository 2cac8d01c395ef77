/*
 * Serves the weight step of a multi-page flow. It builds a picker from 40.0 to 300.0 kg in 0.1 kg
 * steps, preselects the member's latest stored weight or 80.0 kg, and saves the choice when Next
 * is pressed. The save goes to the weight store and then into the navigation parameters received
 * in OnNavigatedTo. It publishes a data-updated event and navigates to WeightLossBirthPage with
 * those parameters. Unlike the waist page, the Next command does not wait for the initial load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Extensions;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WeightLossWeightPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The scale argument 1 makes these 40.0 and 300.0.
        /// </summary>
        public static decimal MinimumWeight = new decimal(400, 0, 0, false, 1);
        public static decimal MaximumWeight = new decimal(3000, 0, 0, false, 1);
        public static decimal DefaultWeight = new decimal(80);

        private readonly ICoreServices coreServices;
        private readonly IWeightMeasurementDataStore measurementDataStore;

        public WeightLossWeightPageViewModel(ICoreServices coreServices,
            IWeightMeasurementDataStore measurementDataStore)
            : base(coreServices)
        {
            this.coreServices = coreServices;
            this.measurementDataStore = measurementDataStore;

            PopulateWeightOptions();

            NavigateNextRequested = new DelegateCommand(async () =>
            {
                await SaveWeight();
                await NavigateNext();
            });

            // Not awaited, so the picker may be set after the constructor returns.
            LoadWeight();
        }

        private void PopulateWeightOptions()
        {
            var weightOptions = new List<Option>();
            // 0.1 kg steps give 2601 options from 40.0 to 300.0 inclusive.
            var increment = new decimal(1, 0, 0, false, 1);

            for (var i = MinimumWeight; i <= MaximumWeight; i += increment)
                weightOptions.Add(CreateOption(i));

            Device.BeginInvokeOnMainThread(() =>
                WeightOptions = new System.Collections.ObjectModel.ObservableCollection<Option>(weightOptions));
        }

        public ICommand NavigateNextRequested { get; }

        private async Task NavigateNext()
        {
            await Navigation.NavigateAsync("WeightLossBirthPage", ViewParameters);
        }

        private static Option CreateOption(decimal weightOption)
        {
            // For example, 80 becomes "80.0 kg", matching the list entry's text.
            return new Option {Text = $"{weightOption:F1} kg", Value = weightOption};
        }

        public System.Collections.ObjectModel.ObservableCollection<Option> WeightOptions
        {
            get => weightOptions;
            set => SetProperty(ref weightOptions, value);
        }

        public Option PickerSelectedItem
        {
            get => pickerSelectedItem;
            set => SetProperty(ref pickerSelectedItem, value);
        }

        private async Task LoadWeight()
        {
            var measurements = await measurementDataStore.GetAllAsync();
            var latestMeasurement = measurements.Where(measurement => measurement.Id == MemberId)
                .OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            if (latestMeasurement == null)
            {
                Device.BeginInvokeOnMainThread(() => PickerSelectedItem = CreateOption(DefaultWeight));
                return;
            }

            // The selection below is rebuilt from the stored weight rather than taken from
            // WeightOptions.
            WeightOptions.Where(option => option.Value == latestMeasurement.Weight).FirstOrDefault();
            Device.BeginInvokeOnMainThread(() => PickerSelectedItem = CreateOption(latestMeasurement.Weight));
        }

        private async Task SaveWeight()
        {
            var measurement = new WeightMeasurement
            {
                Id = MemberId,
                Weight = PickerSelectedItem.Value
            };

            // Here the store write comes before the parameters entry, the reverse of the waist
            // page's order.
            await measurementDataStore.AddAsync(measurement);
            ViewParameters.AddIfNonExistent("WeightMeasurement", measurement);
            Device.BeginInvokeOnMainThread(() => CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish());
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Kept so the weight entry added by SaveWeight goes to the next page with what this
            // page received.
            ViewParameters = parameters;
            base.OnNavigatedTo(parameters);
        }

        private System.Collections.ObjectModel.ObservableCollection<Option> weightOptions;
        private Option pickerSelectedItem;

        public struct Option

        {
            public string Text { get; set; }

            public decimal Value { get; set; }
        }
    }
}
