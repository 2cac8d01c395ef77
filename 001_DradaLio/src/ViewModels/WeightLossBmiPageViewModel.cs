/*
 * Loads the member's latest height and weight, computes their BMI, and drives a half-circle gauge
 * plus one of four category flags for the BMI page. The constructor starts LoadDetails and sizes
 * the graphic from the current main page width. LoadDetails does its arithmetic on the calling
 * thread, then publishes every bound property together on the main thread. The next command
 * forwards the BMI to the goal-weight page, using the parameters stored by OnNavigatedTo.
 */
using System;
using System.Linq;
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
    public class WeightLossBmiPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Category boundaries are half-open: 18.5 exactly is Healthy and 25.0 is Over, but 30.0 is
        /// still Over because the Obese test uses &lt;=.
        /// </summary>
        public enum BmiAssessmentOption { Under, Healthy, Over, Obese }

        private const decimal underThreshold = 18.5m;
        private const decimal healthyThreshold = 25.0m;
        private const decimal overThreshold = 30.0m;

        /// <summary>
        /// Minimum gauge angle applied whenever the assessment is Over, so the needle never sits
        /// left of the yellow block.
        /// </summary>
        public const int GaugeAngleForOverweightYellow = 121;
        /// <summary>
        /// Minimum gauge angle applied whenever the assessment is Obese.
        /// </summary>
        public const int GaugeAngleForObeseRed = 149;

        private readonly ICoreServices coreServices;
        private readonly IHeightMeasurementDataStore heightMeasurementDataStore;
        private readonly IWeightMeasurementDataStore weightMeasurementDataStore;

        public double _bmiScale;
        public Thickness _bmiPadding;
        
        private int gaugeAngle;
        private BmiAssessmentOption bmiAssessment;

        private bool isUnder;
        private bool isHealthy;
        private bool isOver;
        private bool isObese;

        private decimal bmi;
        private decimal height;
        private decimal weight;

        public WeightLossBmiPageViewModel(
            ICoreServices coreServices, 
            IHeightMeasurementDataStore heightMeasurementDataStore, 
            IWeightMeasurementDataStore weightMeasurementDataStore)
            : base(coreServices)
        {
            this.coreServices = coreServices;
            this.heightMeasurementDataStore = heightMeasurementDataStore;
            this.weightMeasurementDataStore = weightMeasurementDataStore;
            // The command's task is awaited inside the lambda, so NavigateNext runs to completion
            // before the delegate returns.
            NavigateNextRequested = new DelegateCommand(async () => await NavigateNext());

            // LoadDetails is not awaited, so Bmi, Height, Weight and the flags keep their defaults
            // until its main-thread block runs.
            LoadDetails();
            AdjustBmiGraphSizing();
        }

        //Increase Scale & Adjust padding of BMI graphic on larger screen sizes and iOS devices only
        private void AdjustBmiGraphSizing()
        {
            // This reads the main page width at construction, so a page built before layout sees
            // that page's width at that moment.
            if (Xamarin.Forms.Application.Current.MainPage.Width > 380)
            {
                BmiScale = 1;
                BmiPadding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // On a platform other than iOS or Android, only the scale changes and BmiPadding
                // keeps whatever value it had.
                BmiScale = 0.75;
                if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    BmiPadding = new Thickness(0, 0, 0, 0);
                }
                else if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
                {
                    BmiPadding = new Thickness(-40, 0, 0, 0);
                }
            }
        }

        public double BmiScale
        {
            get => _bmiScale;
            set => SetProperty(ref _bmiScale, value, nameof(_bmiScale));
        }

        public Thickness BmiPadding
        {
            get => _bmiPadding;
            set => SetProperty(ref _bmiPadding, value, nameof(_bmiPadding));
        }

        public int GaugeAngle
        {
            get => gaugeAngle;
            set => SetProperty(ref gaugeAngle, value);
        }
        
        public BmiAssessmentOption BmiAssessment
        {
            get => bmiAssessment;
            set => SetProperty(ref bmiAssessment, value);
        }

        public bool IsUnder
        {
            get => isUnder;
            set => SetProperty(ref isUnder, value);
        }

        public bool IsHealthy
        {
            get => isHealthy;
            set => SetProperty(ref isHealthy, value);
        }

        public bool IsOver
        {
            get => isOver;
            set => SetProperty(ref isOver, value);
        }

        public bool IsObese
        {
            get => isObese;
            set => SetProperty(ref isObese, value);
        }

        public decimal Bmi
        {
            get => bmi;
            set => SetProperty(ref bmi, value);
        }

        public decimal Height
        {
            get => height;
            set => SetProperty(ref height, value);
        }

        public decimal Weight
        {
            get => weight;
            set => SetProperty(ref weight, value);
        }

        private async Task LoadDetails()
        {
            var allHeightMeasurements = await heightMeasurementDataStore.GetAllAsync();
            // Rows are matched on their Id equalling MemberId, and the newest CreatedOn wins.
            var memberHeightMeasurements = allHeightMeasurements.Where(measurement => measurement.Id == MemberId);
            HeightMeasurement heightMeasurement = memberHeightMeasurements.OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            // Without a stored height, the minimum from the height page is used, so a BMI can
            // still be computed.
            int heightResult = WeightLossHeightPageViewModel.MinimumHeight;
            if (heightMeasurement != null)
            {
                heightResult = heightMeasurement.Height;
            }

            var allWeightMeasurements = await weightMeasurementDataStore.GetAllAsync();
            var memberWeightMeasurements = allWeightMeasurements.Where(measurement => measurement.Id == MemberId);
            WeightMeasurement weightMeasurements = memberWeightMeasurements.OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            decimal weightResult = WeightLossWeightPageViewModel.MinimumWeight;
            if (weightMeasurements != null)
            {
                weightResult = weightMeasurements.Weight;
            }
            
            // Height is stored in centimetres: 175 becomes 1.75 m, and 70 kg gives 70 / 3.0625 ≈
            // 22.86.
            decimal heightInMetres = heightResult / 100m;
            decimal bmiResult = weightResult / (heightInMetres * heightInMetres);
            // This default is overwritten by every branch below.
            BmiAssessmentOption bmiAssessmentResult = BmiAssessmentOption.Under;

            if(bmiResult < underThreshold){
                bmiAssessmentResult = BmiAssessmentOption.Under;
            }
            else if(bmiResult < healthyThreshold){
                bmiAssessmentResult = BmiAssessmentOption.Healthy;
            }
            else if(bmiResult <= overThreshold){
                bmiAssessmentResult = BmiAssessmentOption.Over;
            }
            else{
                bmiAssessmentResult = BmiAssessmentOption.Obese;
            }
            
            //Work out where we want the BMI gauge to be
            decimal minimumBmiLimit = 13.5m;
            decimal maximumBmiLimit = 35.0m;

            // Maps BMI linearly onto 0–180 degrees over the range 13.5–35.0. For example, BMI 22
            // gives 8.5 / 21.5 ≈ 0.395, or about 71 degrees.
            decimal bmiPositionFromX = bmiResult - minimumBmiLimit;
            decimal bmiRange = maximumBmiLimit - minimumBmiLimit;
            decimal bmiPositionFromXAsPercentage = bmiPositionFromX / bmiRange;
            // The clamp pins anything below 13.5 to 0 degrees and anything above 35 to 180. For
            // example, BMI 40 gives 180.
            decimal angleResult = 180 * Math.Clamp(bmiPositionFromXAsPercentage, 0, 1);

            //Gauge Angle of 121 Degrees = Lower Edge of Yellow Block (25) where we count from when Yellow (Over) is selected
            if (bmiAssessmentResult == BmiAssessmentOption.Over && angleResult < GaugeAngleForOverweightYellow)
            {
                // For example, BMI 26 computes (12.5 / 21.5) × 180 ≈ 104.7, which is raised to 121
                // because the category is Over.
                angleResult = GaugeAngleForOverweightYellow;
            }

            //Gauge Angle of 149 Degrees = Lower Edge of Red Block (30) where we count from when Red (Obese) is selected
            if (bmiAssessmentResult == BmiAssessmentOption.Obese && angleResult < GaugeAngleForObeseRed)
            {
                // For example, BMI 31 computes about 146.5, which is raised to 149. BMI 33
                // computes about 163.3 and is left as is.
                angleResult = GaugeAngleForObeseRed;
            }

            //Calculations Complete - Assign Results
            Device.BeginInvokeOnMainThread(() =>
                {
                    // All bound properties are set inside this main-thread callback, because
                    // LoadDetails may resume off the UI thread after its awaits.
                    Height = heightResult;
                    Weight = weightResult;
                    Bmi = bmiResult;
                    
                    //BMI
                    IsUnder = false;
                    IsHealthy = false;
                    IsOver = false;
                    IsObese = false;

                    switch (bmiAssessmentResult)
                    {
                        case BmiAssessmentOption.Under:
                            IsUnder = true;
                            break;
                        case BmiAssessmentOption.Healthy:
                            IsHealthy = true;
                            break;
                        case BmiAssessmentOption.Over:
                            IsOver = true;
                            break;
                        case BmiAssessmentOption.Obese:
                            IsObese = true;
                            break;
                    }                

                    // The cast truncates toward zero, so 163.26 becomes 163.
                    GaugeAngle = (int) angleResult;
                }
            );
        }

        public ICommand NavigateNextRequested { get; }

        private async Task NavigateNext()
        {
            // Adds the BMI under the key "Bmi" to the parameters kept from OnNavigatedTo, for the
            // goal-weight page to read.
            ViewParameters.AddIfNonExistent("Bmi", Bmi);
            await Navigation.NavigateAsync("WeightLossGoalWeightPage", ViewParameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // These parameters must be stored before NavigateNext runs, since it adds to and
            // forwards this same object.
            ViewParameters = parameters;
            base.OnNavigatedTo(parameters);
        }
    }
}
