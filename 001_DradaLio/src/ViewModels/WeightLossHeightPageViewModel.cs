/*
 * Drives a height step: it lists whole-centimetre options, preselects the member's latest stored
 * height or a default, and on the next command saves the chosen height before moving to the weight
 * page. The constructor fills the options and starts the load without waiting for it. Saving adds
 * a new measurement record, shares it with the next page through the view parameters and publishes
 * an update event. Bound properties are assigned on the main thread.
 */
using DradaLio.Services;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace DradaLio.ViewModels
{
    public class WeightLossHeightPageViewModel : ViewModelBase
    {
        private readonly ICoreServices coreServices;
        private readonly IHeightMeasurementDataStore measurementDataStore;
        /// <summary>
        /// Both bounds are inclusive, so 130 to 220 yields 91 options.
        /// </summary>
        public static int MinimumHeight = 130;
        public static int MaximumHeight = 220;
        public static int DefaultHeight = 170;

        /// <summary>
        /// As a value type, two Options with equal Text and Value compare equal, so an option built
        /// by CreateOption matches the same entry in HeightOptions.
        /// </summary>
        public struct Option
        {
            public string Text { get; set; }
            public int Value { get; set; }
        }

        public WeightLossHeightPageViewModel(ICoreServices coreServices, IHeightMeasurementDataStore measurementDataStore) : base(coreServices)
        {
            this.coreServices = coreServices;
            this.measurementDataStore = measurementDataStore;

            PopulateHeightOptions();

            // Saving comes first so the view parameters already hold the measurement when they are
            // handed to the next page.
            NavigateNextRequested = new DelegateCommand(async () =>
            {
                await SaveHeight();
                await NavigateNext();
            });

            LoadHeight();
        }

        private void PopulateHeightOptions()
        {
            var heightOptions = new List<Option>();

            for (int i = MinimumHeight, interval = 1; i <= MaximumHeight; i += interval)
                heightOptions.Add(CreateOption(i));

            Device.BeginInvokeOnMainThread(() =>
            {
                HeightOptions = new ObservableCollection<Option>(heightOptions);
            });
        }

        public ICommand NavigateNextRequested { get; }

        private async Task NavigateNext()
        {
            await Navigation.NavigateAsync(nameof(Views.WeightLossWeightPage), ViewParameters);
        }

        private static Option CreateOption(int heightOption)
        {
            return new Option
            {
                Text = $"{heightOption:D} cm",
                Value = heightOption
            };
        }

        private ObservableCollection<Option> heightOptions;

        public ObservableCollection<Option> HeightOptions
        {
            get { return heightOptions; }
            set { SetProperty(ref heightOptions, value); }
        }

        private Option pickerSelectedItem;
        public Option PickerSelectedItem
        {
            get { return pickerSelectedItem; }
            set { SetProperty(ref pickerSelectedItem, value); }
        }

        private async Task LoadHeight()
        {
            var allMeasurements = await measurementDataStore.GetAllAsync();
            // A measurement's Id holds the member id, as SaveHeight sets it, so this keeps the
            // member's records and takes the newest by CreatedOn.
            var latestMeasurement = allMeasurements.Where(measurement => measurement.Id == MemberId).OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();

            // With no stored height, the picker starts at DefaultHeight.
            if (latestMeasurement == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PickerSelectedItem = CreateOption(DefaultHeight);
                });

                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                PickerSelectedItem = CreateOption(latestMeasurement.Height);
            });
        }

        private async Task SaveHeight()
        {
            var measurement = new HeightMeasurement
            {
                Id = MemberId,
                Height = PickerSelectedItem.Value
            };

            await measurementDataStore.AddAsync(measurement);

            // AddIfNonExistent keeps any entry already shared, so the next lines copy the new
            // height into that object; a shared 165 becomes 180 when 180 is picked.
            ViewParameters.AddIfNonExistent(nameof(HeightMeasurement), measurement);
            if (ViewParameters.GetValue<HeightMeasurement>(nameof(HeightMeasurement)) is HeightMeasurement sharedMeasurement)
                sharedMeasurement.Height = measurement.Height;

            Device.BeginInvokeOnMainThread(() =>
            {
                // Listeners are told that the weight-loss data changed after the record is stored.
                CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish();
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a new navigation enables going back; the other modes leave CanGoBack as it is.
            switch (parameters.GetNavigationMode())
            {
                case NavigationMode.New:
                    CanGoBack = true;
                    break;
                case NavigationMode.Back:
                default:
                    break;
                case NavigationMode.Forward:
                    break;
                case NavigationMode.Refresh:
                    break;
            }

            base.OnNavigatedTo(parameters);
        }
    }
}
