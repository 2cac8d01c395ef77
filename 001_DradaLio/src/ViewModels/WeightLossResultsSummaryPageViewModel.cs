/*
 * Builds the data for a weight-loss results summary screen. It shows a progress assessment as
 * font-wrapped HTML, the start, current and goal weights plotted as three normalized graph points,
 * and the earliest and latest front and side photos. The constructor starts three independent
 * loaders. Each one reads all records from its data store, keeps those whose Id equals MemberId,
 * and picks the earliest or latest by CreatedOn. Every loader posts its property updates through
 * the main-thread dispatcher, and the navigate command moves on to the results page.
 */
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WeightLossResultsSummaryPageViewModel : ViewModelBase
    {
        private readonly ICoreServices coreServices;
        private readonly IWeightMeasurementDataStore weightDataStore;
        private readonly IGoalWeightMeasurementDataStore goalWeightDataStore;
        private readonly IPhotoDetailDataStore photoDataStore;
        private readonly IWeightLossProgressDetailDataStore progressDetailDataStore;

		private string feedbackTitle;
		private string summaryDescription;
		private int graphMaximum;
		private int graphMinimum;
		private ObservableCollection<DataPoint> graphPoints;
		private decimal startWeight;
		private decimal currentWeight;
		private decimal goalWeight;
		private bool firstPhotosVisible;
		private string firstFrontPhotoPath;
		private bool firstFrontPhotoVisible;
		private string firstSidePhotoPath;
		private bool firstSidePhotoVisible;
		private bool secondPhotosVisible;
		private string secondFrontPhotoPath;
		private bool secondFrontPhotoVisible;
		private string secondSidePhotoPath;
		private bool secondSidePhotoVisible;

		/// <summary>
		/// Stores the injected stores, then starts the three loaders without awaiting them, so
		/// construction returns before any data arrives and the properties fill in as each load
		/// completes.
		/// </summary>
		public WeightLossResultsSummaryPageViewModel(ICoreServices coreServices,
                                                     IWeightMeasurementDataStore weightDataStore,
                                                     IGoalWeightMeasurementDataStore goalWeightDataStore,
                                                     IPhotoDetailDataStore photoDataStore,
                                                     IWeightLossProgressDetailDataStore progressDetailDataStore)
            : base(coreServices)
        {
            this.coreServices = coreServices;
            this.weightDataStore = weightDataStore;
            this.goalWeightDataStore = goalWeightDataStore;
            this.photoDataStore = photoDataStore;
            this.progressDetailDataStore = progressDetailDataStore;

            // The title goes through the main-thread dispatcher, like every other bound property
            // in this class.
            Device.BeginInvokeOnMainThread(() =>
            {
                FeedbackTitle = "Congratulations!";
            });

            NavigateNextRequested = new DelegateCommand(async () => await NavigateNext());

            LoadProgress();
            LoadWeight();
            LoadPhotos();
        }

        #region Commands

        public System.Windows.Input.ICommand NavigateNextRequested { get; }

        #endregion

        #region Command Methods

        private async Task NavigateNext()
        {
            await Navigation.NavigateAsync("WeightLossResultsPage");
        }

        #endregion

        #region Properties

        public string FeedbackTitle { get => feedbackTitle; set => SetProperty(ref feedbackTitle, value); }
        public string SummaryDescription { get => summaryDescription; set => SetProperty(ref summaryDescription, value); }
        public int GraphMaximum { get => graphMaximum; set => SetProperty(ref graphMaximum, value); }
        public int GraphMinimum { get => graphMinimum; set => SetProperty(ref graphMinimum, value); }
        public ObservableCollection<DataPoint> GraphPoints { get => graphPoints; set => SetProperty(ref graphPoints, value); }
        public decimal StartWeight { get => startWeight; set => SetProperty(ref startWeight, value); }
        public decimal CurrentWeight { get => currentWeight; set => SetProperty(ref currentWeight, value); }
        public decimal GoalWeight { get => goalWeight; set => SetProperty(ref goalWeight, value); }
		public bool FirstPhotosVisible { get => firstPhotosVisible; set => SetProperty(ref firstPhotosVisible, value); }
		public string FirstFrontPhotoPath { get => firstFrontPhotoPath; set => SetProperty(ref firstFrontPhotoPath, value); }
        public bool FirstFrontPhotoVisible { get => firstFrontPhotoVisible; set => SetProperty(ref firstFrontPhotoVisible, value); }
        public string FirstSidePhotoPath { get => firstSidePhotoPath; set => SetProperty(ref firstSidePhotoPath, value); }
        public bool FirstSidePhotoVisible { get => firstSidePhotoVisible; set => SetProperty(ref firstSidePhotoVisible, value); }
		public bool SecondPhotosVisible { get => secondPhotosVisible; set => SetProperty(ref secondPhotosVisible, value); }
		public string SecondFrontPhotoPath { get => secondFrontPhotoPath; set => SetProperty(ref secondFrontPhotoPath, value); }
        public bool SecondFrontPhotoVisible { get => secondFrontPhotoVisible; set => SetProperty(ref secondFrontPhotoVisible, value); }
        public string SecondSidePhotoPath { get => secondSidePhotoPath; set => SetProperty(ref secondSidePhotoPath, value); }
        public bool SecondSidePhotoVisible { get => secondSidePhotoVisible; set => SetProperty(ref secondSidePhotoVisible, value); }

        #endregion

        #region

        private async Task LoadProgress()
        {
            var progressDetail = await progressDetailDataStore.GetAllAsync();
            // Picks the newest progress record for this member; FirstOrDefault yields null when
            // there is none, and the check below handles that case.
            WeightLossProgressDetail latestProgressDetail = progressDetail.Where(measurement => measurement.Id == MemberId).OrderByDescending(measurement => measurement.CreatedOn).FirstOrDefault();
            // With no record, or an assessment that is empty or whitespace, SummaryDescription
            // keeps its previous value.
            if (latestProgressDetail == null || string.IsNullOrWhiteSpace(latestProgressDetail.Assessment))
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // HtmlHelper wraps the assessment HTML so it renders in the Lato-Regular font.
                SummaryDescription = HtmlHelper.SurroundWithCustomFont(latestProgressDetail.Assessment, "Lato-Regular.ttf");
            });
        }

        /// <summary>
        /// Builds one HTML string from three parts joined by single spaces, in this order: a
        /// viewport meta tag with a full-width image rule, a platform font-size rule (98% on iOS,
        /// 100% elsewhere), and then the assessment itself.
        /// </summary>
        private string AddCssStylesToWeightLossAssessment(string assessment)
        {
            string metaTag = "<header><meta name='viewport' content='width=device-width, initial-scale=1.0, maximum-scale=1.0, minimum-scale=1.0, user-scalable=no'><style>img{max-width:100%}</style></header>";
            string assessmentHtml = assessment;
            string cssStyles = string.Empty;
            if(Device.RuntimePlatform == Device.iOS)
            {
                cssStyles = "<style>*{font-size: 98%;}</style>";
            }
            else
            {
                cssStyles = "<style>*{font-size: 100%;}</style>";
            }
         
            return string.Format("{0} {1} {2}", metaTag, cssStyles, assessmentHtml);
        }

        private async Task LoadWeight()
        {
            var weightMeasurements = await weightDataStore.GetAllAsync();
            // Earliest and latest come from the same filtered set, so a member with a single
            // measurement gets the same value for start and current. First throws
            // InvalidOperationException when the member has no weight or goal record, which ends
            // the method before any property is set.
            var earliestWeightMeasurement = weightMeasurements.Where(measurement => measurement.Id == MemberId).OrderBy(measurement => measurement.CreatedOn).First();
            var latestWeightMeasurement = weightMeasurements.Where(measurement => measurement.Id == MemberId).OrderByDescending(measurement => measurement.CreatedOn).First();

            var goalWeightMeasurements = await goalWeightDataStore.GetAllAsync();
            var latestGoalWeightMeasurement = goalWeightMeasurements.Where(measurement => measurement.Id == MemberId).OrderByDescending(measurement => measurement.CreatedOn).First();

            Device.BeginInvokeOnMainThread(() =>
            {
                StartWeight = earliestWeightMeasurement.Weight;
                CurrentWeight = latestWeightMeasurement.Weight;
                GoalWeight = latestGoalWeightMeasurement.Weight;

                // The graph range pads the extreme weights by 20 after the cast truncates them to
                // int. For example, start 90, current 85 and goal 75 give a maximum of 110 and a
                // minimum of 55.
                GraphMaximum = (int) Math.Max(StartWeight, Math.Max(CurrentWeight, GoalWeight)) + 20;
                GraphMinimum = (int) Math.Min(StartWeight, Math.Min(CurrentWeight, GoalWeight)) - 20;

                // The largest weight is never below the smallest, and truncation keeps that order,
                // so the height is always at least 40 and the divisions below cannot divide by
                // zero.
                int totalHeight = GraphMaximum - GraphMinimum;

                // Each Y ratio is the distance down from the top as a fraction of the height, so 0
                // is the top edge and heavier weights sit higher. With the numbers above, start is
                // 20/55 ≈ 0.36, current 25/55 ≈ 0.45 and goal 35/55 ≈ 0.64.
                decimal startWeightY = (GraphMaximum - startWeight) / totalHeight;
                decimal currentWeightY = (GraphMaximum - currentWeight) / totalHeight;
                decimal goalWeightY = (GraphMaximum - goalWeight) / totalHeight;

                // The points are spaced evenly across the width: start at the left edge, current
                // in the middle and goal at the right edge. The collection is replaced as a whole,
                // so the binding sees a single property change.
                GraphPoints = new ObservableCollection<DataPoint>
                {
                    new DataPoint
                    {
                        XRatio = 0,
                        YRatio = startWeightY
                    },
                    new DataPoint
                    {
                        XRatio = 0.5m,
                        YRatio = currentWeightY
                    },
                    new DataPoint
                    {
                        XRatio = 1,
                        YRatio = goalWeightY
                    },
                };
            });
        }

        /// <summary>
        /// A graph point expressed as fractions of the plot area; LoadWeight fills in only XRatio
        /// and YRatio.
        /// </summary>
        public class DataPoint
        {
            public string Key { get; set; }
            public decimal XRatio { get; set; }
            public decimal RawY { get; set; }
            public decimal YRatio { get; set; }
        }

		private async Task LoadPhotos()
		{
			var photoDetails = await photoDataStore.GetAllAsync();
			// The earliest front photo becomes the first-slot image; if the member has no front
			// photo, that slot stays hidden.
			var earliestFrontPhotoDetail = photoDetails.Where(detail => detail.Id == MemberId && detail.Subject == PhotoSubject.Front).OrderBy(detail => detail.CreatedOn).FirstOrDefault();
			bool earliestFrontPhotoExists = earliestFrontPhotoDetail != null;
			if (earliestFrontPhotoExists)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					FirstFrontPhotoPath = earliestFrontPhotoDetail.Path;
					FirstFrontPhotoVisible = true;
				});
			}

			var earliestSidePhotoDetail = photoDetails.Where(detail => detail.Id == MemberId && detail.Subject == PhotoSubject.Side).OrderBy(detail => detail.CreatedOn).FirstOrDefault();
			bool earliestSidePhotoExists = earliestSidePhotoDetail != null;
			if (earliestSidePhotoExists)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					FirstSidePhotoPath = earliestSidePhotoDetail.Path;
					FirstSidePhotoVisible = true;
				});
			}

			var latestFrontPhotoDetail = photoDetails.Where(detail => detail.Id == MemberId && detail.Subject == PhotoSubject.Front).OrderByDescending(detail => detail.CreatedOn).FirstOrDefault();
			// The latest photo fills the second slot only when it is strictly newer than the
			// earliest. A member with one front photo, or with photos sharing a single timestamp,
			// sees it only in the first slot.
			if (latestFrontPhotoDetail != null
				&& earliestFrontPhotoExists
				&& earliestFrontPhotoDetail.CreatedOn < latestFrontPhotoDetail.CreatedOn)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					SecondFrontPhotoPath = latestFrontPhotoDetail.Path;
					SecondFrontPhotoVisible = true;
				});
			}

			var latestSidePhotoDetail = photoDetails.Where(detail => detail.Id == MemberId && detail.Subject == PhotoSubject.Side).OrderByDescending(detail => detail.CreatedOn).FirstOrDefault();
			// The same rule as for the front photos applies to the side photos.
			if (latestSidePhotoDetail != null
				&& earliestSidePhotoExists
				&& earliestSidePhotoDetail.CreatedOn < latestSidePhotoDetail.CreatedOn)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					SecondSidePhotoPath = latestSidePhotoDetail.Path;
					SecondSidePhotoVisible = true;
				});
			}

			// This is posted after the individual photo updates, so when it runs on the main
			// thread it reads the visibility flags they set. Each group is shown when at least one
			// of its two photos is visible.
			Device.BeginInvokeOnMainThread(() =>
			{
				FirstPhotosVisible = FirstFrontPhotoVisible || FirstSidePhotoVisible;
				SecondPhotosVisible = SecondFrontPhotoVisible || SecondSidePhotoVisible;
			});
		}

		#endregion
	}
}
