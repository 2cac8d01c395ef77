using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;
using static DradaLio.StaticExtensions.PrismExtensions;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WeightLossGoalWeightPageViewModel : ViewModelBase
    {
        private readonly ICoreServices coreServices;
        private readonly IGoalWeightMeasurementDataStore goalWeightMeasurementDataStore;
        private readonly IHeightMeasurementDataStore _heightMeasurementDataStore;
        private readonly IWeightMeasurementDataStore _weightMeasurementDataStore;
        
        public bool IsUpdate = false;
        
        private ObservableCollection<Option> weightOptions;
        private Option pickerSelectedItem;
        private decimal _recommendedMinimumGoalWeight;
        private decimal _recommendedMaximumGoalWeight;
        private string _weightLossGoalWeightDescriptionEstimated;

        public WeightLossGoalWeightPageViewModel(
            ICoreServices coreServices,
            IGoalWeightMeasurementDataStore goalWeightMeasurementDataStore, 
            IHeightMeasurementDataStore heightMeasurementDataStore, 
            IWeightMeasurementDataStore weightMeasurementDataStore)
            : base(coreServices)
        {
            // Stays busy until both recommended weights are known. It is cleared in
            // HandleOnPropertyChanged.
            IsBusy = true;

            this.coreServices = coreServices;
            this.goalWeightMeasurementDataStore = goalWeightMeasurementDataStore;
            _heightMeasurementDataStore = heightMeasurementDataStore;
            _weightMeasurementDataStore = weightMeasurementDataStore;

            PopulateWeightOptions();
            
            NavigateNextRequested = new DelegateCommand(async () =>
            {
               // The goal is saved before either navigation, so both routes see the stored value.
               await SaveGoalWeight();
               if (IsUpdate)
               {
                   await Navigation.NavigateAsync("WeightLossResultsPage");
               }
               else
               {
                   await NavigateNext();
               }
            });

            // Not awaited, so the picker selection is posted to the main thread once the stored
            // goal has loaded.
            LoadWeight();

            //Watch when we have new recommended min/max values
            PropertyChanged += HandleOnPropertyChanged;
        }

        private void HandleOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RecommendedMinimumGoalWeight) || e.PropertyName == nameof(RecommendedMaximumGoalWeight))
            {
                //Ensure we have both proper values first before attempting to interpolate these into the text
                if (RecommendedMaximumGoalWeight == decimal.Zero || RecommendedMinimumGoalWeight == decimal.Zero)
                {
                    return;
                }
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    WeightLossGoalWeightDescriptionEstimated = string.Format(Strings.WeightLossGoalWeightDescription, RecommendedMinimumGoalWeight, RecommendedMaximumGoalWeight);
                    IsBusy = false;
                    // An unselected Option has null Text; the default weight is used only then.
                    if (PickerSelectedItem.Text == null)
                    {
                        PickerSelectedItem = CreateOption(DefaultWeight);
                    }
                });
            }
        }

        //Public Minimum/Maximum Recommended goal weights are what's loaded into the view model on page load
        //They can then be changed when the user has set their height and that's used as an input to calculate a new goal
        public decimal RecommendedMinimumGoalWeight
        {
            get { return _recommendedMinimumGoalWeight; }
            set { 
                // Math.Round defaults to rounding midpoints to even, so 62.5 becomes 62 and 63.5
                // becomes 64.
                value = Math.Round(value);
                SetProperty<decimal>(ref _recommendedMinimumGoalWeight, value); 
            }
        }

        public decimal RecommendedMaximumGoalWeight
        {
            get { return _recommendedMaximumGoalWeight; }
            set {
                value = Math.Round(value);
                SetProperty<decimal>(ref _recommendedMaximumGoalWeight, value); }
        }

        //Populate Dropdown List of Goal Weights
        public static decimal MinimumWeight = 40.0m;
        public static decimal MaximumWeight = 300.0m;
        public static decimal DefaultWeight = 80m;

        private void PopulateWeightOptions()
        {
            List<Option> weightOptions = new List<Option>();
            
            decimal incrementAmount = 1;
            // 40 to 300 kg inclusive in 1 kg steps gives 261 options.
            for (decimal weightIncrement = MinimumWeight; weightIncrement <= MaximumWeight; weightIncrement += incrementAmount)
            {
                weightOptions.Add(CreateOption(weightIncrement));
            }
            
            Device.BeginInvokeOnMainThread(() =>
            {
                WeightOptions = new ObservableCollection<Option>(weightOptions);
            });
        }

        public string WeightLossGoalWeightDescriptionEstimated
        {
            get { return _weightLossGoalWeightDescriptionEstimated; }
            set
            {
                SetProperty<string>(ref _weightLossGoalWeightDescriptionEstimated, value);
            }
        }

        public ICommand NavigateNextRequested { get; }
        private async Task NavigateNext()
        {
            await Navigation.NavigateAsync("WeightLossWaistPage");
        }

        private static Option CreateOption(decimal weightOption)
        {
            return new Option {Text = $"{weightOption:###} kg", Value = weightOption};
        }

        public struct Option
        {
            public string Text { get; set; }
            private decimal _value;

            public decimal Value
            {
                get { return _value; }
                // Rounds to whole kilograms, with midpoints going to even, keeping the value on
                // the same 1 kg grid as the list entries.
                set { _value = Math.Round(value); }
            }
        }

        public ObservableCollection<Option> WeightOptions
        {
            get => weightOptions;
            set
            {
                SetProperty(ref weightOptions, value);
            }
        }

        public Option PickerSelectedItem
        {
            get => pickerSelectedItem;
            set
            {
                SetProperty(ref pickerSelectedItem, value);
            }
        }

        //Load initial picker value with most recent entered weight, or default value
        private async Task LoadWeight()
        {
            
            IList<GoalWeightMeasurement> memberGoalWeightMeasurements = await goalWeightMeasurementDataStore.GetAllForMemberIdAsync(MemberId);
            GoalWeightMeasurement latestMeasurement = memberGoalWeightMeasurements.OrderByDescending(e => e.CreatedOn).FirstOrDefault();

            // With no stored goal, the picker starts at the 80 kg default.
            if (latestMeasurement == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PickerSelectedItem = CreateOption(DefaultWeight);
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                PickerSelectedItem = CreateOption(latestMeasurement.Weight);
            });
        }

        //Work out to get to whole numbers for this weight... W / (h * h). W = Weight * h = height in metres
        //Min BMI of 18.5 * height * height = Get the minimum weight at 18.5 BMI for the given height
        //Max BMI of 24.9 * height * height = Get the maximum weight to hit the top 24.9 BMI for the given height 
        private async void CalculateMinAndMaxRecommendedGoalWeight()
        {
            //For An Active Member, Height is already loaded in the page VM parameters, so use this for the calculation
            //For Activity Tracking, need to attempt to load the member's most recent height measurement
            var heightResult = ViewParameters.GetValue<HeightMeasurement>("HeightMeasurement");
            // When the navigation parameters carry no height, the member's most recent stored
            // height is used.
            if (heightResult == null)
            {
                heightResult = await _heightMeasurementDataStore.GetMostRecentForMemberIdAsync(MemberId);
            }

            decimal height = heightResult.Height / (decimal) 100;
            decimal heightSquared = height * height;

            // For example, 170 cm gives 2.89, so 18.5 * 2.89 = 53.465 rounds to 53 and 24.9 * 2.89
            // = 71.961 rounds to 72.
            decimal minimum = 18.5m * heightSquared;
            decimal maximum = 24.9m * heightSquared;

            // Written to the fields directly, which skips the setters' rounding and raises no
            // notification for the minimum by itself.
            _recommendedMaximumGoalWeight = Math.Round(maximum);
            //We need to round the afwayfromzero value here as the 18.5m spin round's to the nearest even number by default, giving us the wrong result
            _recommendedMinimumGoalWeight = Math.Round(minimum, MidpointRounding.AwayFromZero);
            // Raised once, after both fields hold their new values, so the handler sees both and
            // builds the description a single time.
            RaisePropertyChanged(nameof(RecommendedMaximumGoalWeight));
            
            return;
        }

        private async Task SaveGoalWeight()
        {
            GoalWeightMeasurement goalWeightMeasurement = new GoalWeightMeasurement
            {
                Id = MemberId,
                Weight = PickerSelectedItem.Value
            };
            
            //When we're updating this for the results view we want to load the new value rather than the existing value.
            //Otherwise, we chart some weird stuff if the recommended weights change
            ViewParameters.AddIfNonExistent("GoalWeightMeasurement", goalWeightMeasurement);
            await goalWeightMeasurementDataStore.AddAsync(goalWeightMeasurement);

            // The update event is published only after the save has completed.
            Device.BeginInvokeOnMainThread(() =>
            {
                CoreServices.Events.GetEvent<WeightLossDataUpdatedEvent>().Publish();
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            ViewParameters = parameters;
            // This method is async void and not awaited. The IsUpdate check and the base call
            // therefore run before the recommended weights are ready, and its exceptions cannot be
            // caught here.
            CalculateMinAndMaxRecommendedGoalWeight();

            if (parameters.ContainsKey("IsUpdate"))
            {
                // Only ever set to true; nothing here resets it.
                IsUpdate = true;
            }
            base.OnNavigatedTo(parameters);
        }
    }
}
