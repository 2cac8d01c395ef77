/*
 * Serves the waist step of a multi-page flow. It builds a 40–150 cm picker, preselects the
 * member's latest stored waist or 80 cm, and saves the chosen size when Next is pressed. The save
 * goes both to the waist store and into the navigation parameters received in OnNavigatedTo. Those
 * parameters are then forwarded to WeightLossPhotosPage. The Next command waits for the initial
 * load task before saving.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WeightLossWaistPageViewModel : ViewModelBase
    {
        public static int MinimumWaist = 40;
        public static int MaximumWaist = 150;
        public static int DefaultWaist = 80;

        private readonly ICoreServices coreServices;
        private readonly IWaistMeasurementDataStore measurementDataStore;
        /// <summary>
        /// Held so the Next command can wait for the preselection to finish before reading the
        /// picker.
        /// </summary>
        private readonly Task loadWaistTask;

        public WeightLossWaistPageViewModel(ICoreServices coreServices, IWaistMeasurementDataStore measurementDataStore)
            : base(coreServices)
        {
            this.coreServices = coreServices;
            this.measurementDataStore = measurementDataStore;

            PopulateWaistOptions();

            NavigateNextRequested = new DelegateCommand(async () =>
            {
                // Waiting here stops SaveWaist from reading PickerSelectedItem before LoadWaist
                // has set it. If the load failed, the exception surfaces here and nothing is
                // saved. The field is read when the command runs, so assigning it after the
                // command is created still works.
                await loadWaistTask;
                await SaveWaist();
                await NavigateNext();
            });

            loadWaistTask = LoadWaist();
        }

        private void PopulateWaistOptions()
        {
            var waistOptions = new List<Option>();
            const int increment = 1;

            for (var i = MinimumWaist; i <= MaximumWaist; i += increment) waistOptions.Add(CreateOption(i));

            Device.BeginInvokeOnMainThread(() =>
                WaistOptions = new System.Collections.ObjectModel.ObservableCollection<Option>(waistOptions));
        }

        public ICommand NavigateNextRequested { get; }

        private async Task NavigateNext()
        {
            // Like the weight page, this page passes ViewParameters on.
            await Navigation.NavigateAsync("WeightLossPhotosPage", ViewParameters);
        }

        private static Option CreateOption(int waist)
        {
            // D prints the whole number, so 80 gives "80 cm".
            return new Option {Text = $"{waist:D} cm", Value = waist};
        }

        public System.Collections.ObjectModel.ObservableCollection<Option> WaistOptions
        {
            get => waistOptions;
            set => SetProperty(ref waistOptions, value);
        }

        public Option PickerSelectedItem
        {
            get => pickerSelectedItem;
            set => SetProperty(ref pickerSelectedItem, value);
        }

        private async Task LoadWaist()
        {
            var measurements = await measurementDataStore.GetAllAsync();
            var latestMeasurement = measurements.Where(measurement => measurement.Id == MemberId)
                .OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            if (latestMeasurement == null)
            {
                // With no stored measurement for MemberId, the picker starts at DefaultWaist.
                Device.BeginInvokeOnMainThread(() => PickerSelectedItem = CreateOption(DefaultWaist));
                return;
            }

            WaistOptions.Where(option => option.Value == latestMeasurement.Size).FirstOrDefault();
            Device.BeginInvokeOnMainThread(() => PickerSelectedItem = CreateOption(latestMeasurement.Size));
        }

        private async Task SaveWaist()
        {
            var measurement = new WaistMeasurement
            {
                Id = MemberId,
                Size = PickerSelectedItem.Value
            };

            // The measurement is added to the forwarded parameters before the store write, so it
            // travels on to the photos page.
            ViewParameters.AddIfNonExistent("WaistMeasurement", measurement);
            await measurementDataStore.AddAsync(measurement);
            // Publishing is queued on the main thread after the store write completes.
            Device.BeginInvokeOnMainThread(() => CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish());
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The incoming parameters object is kept, so whatever the previous page passed is
            // forwarded along with this page's entry.
            ViewParameters = parameters;
            base.OnNavigatedTo(parameters);
        }

        private System.Collections.ObjectModel.ObservableCollection<Option> waistOptions;
        private Option pickerSelectedItem;

        public struct Option

        {
            public string Text { get; set; }

            public int Value { get; set; }
        }
    }
}
