/*
 * Builds the weight-loss results page: it reads the member's goal, weight, waist and height
 * records from the data stores, derives summary figures and a chart for a chosen period, and
 * publishes them as bindable properties. LoadResults does all the work and runs from the
 * constructor, whenever SelectedPeriodIndex changes, and when a WeightLossDataUpdatedEvent is
 * published. It filters every store by records whose Id equals MemberId, computes the figures off
 * the UI thread, and assigns every property in one batch on the main thread. When the page becomes
 * active with no goal weight stored, it navigates away to a setup page or to the tracking home
 * page. A region of test commands wipes the member's records, seeds synthetic weekly data and
 * reloads.
 */
using DradaLio.Events;
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
	/// <summary>
	/// View model behind the results page; its bindable properties are all assigned by LoadResults
	/// except the collapse symbol and reminder flag, which the toggle command also changes.
	/// </summary>
	public class WeightLossResultsPageViewModel : ViewModelBase
	{
		/// <summary>
		/// Stores read by LoadResults and written by the test-data commands; each is queried
		/// through GetAllAsync and filtered by MemberId.
		/// </summary>
		private readonly ICoreServices coreServices;
		private readonly IBirthDetailDataStore birthDetailDataStore;
		private readonly IGoalWeightMeasurementDataStore goalWeightDataStore;
		private readonly IHeightMeasurementDataStore heightDataStore;
		private readonly IWaistMeasurementDataStore waistDataStore;
		private readonly IWeightMeasurementDataStore weightDataStore;

		/// <summary>
		/// Backing field for UpdateReminderVisible; LoadResults sets it from how recent the last
		/// weigh-in is, and the toggle command flips it.
		/// </summary>
		private bool updateReminderVisible;
		/// <summary>
		/// Flips UpdateReminderVisible and swaps the collapse symbol to match.
		/// </summary>
		public ICommand ToggleWeightTrackingCollapseCommand { get; }

		/// <summary>
		/// Opens the goal weight page with IsUpdate set to true.
		/// </summary>
		public ICommand ChangeGoalWeightCommand { get; }

		/// <summary>
		/// Reloads the results whenever the period selector changes, so the chart follows the
		/// chosen range.
		/// </summary>
		private void PropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(SelectedPeriodIndex))
			{
				LoadResults();
			}
		}

		/// <summary>
		/// Keeps the stores, wires the commands, event subscription and period handler, then runs a
		/// first load; the test commands are assigned here because their setters are private.
		/// </summary>
		public WeightLossResultsPageViewModel(
			ICoreServices coreServices,
			IBirthDetailDataStore birthDetailDataStore,
			IGoalWeightMeasurementDataStore goalWeightDataStore,
			IHeightMeasurementDataStore heightDataStore,
			IWaistMeasurementDataStore waistDataStore,
			IWeightMeasurementDataStore weightDataStore) : base(coreServices)
		{
			this.coreServices = coreServices;
			this.birthDetailDataStore = birthDetailDataStore;
			this.goalWeightDataStore = goalWeightDataStore;
			this.heightDataStore = heightDataStore;
			this.waistDataStore = waistDataStore;
			this.weightDataStore = weightDataStore;

			this.ChangeGoalWeightCommand = new DelegateCommand(async () => await ChangeGoalWeight());
			this.NavigateUpdateRequested = new DelegateCommand(async () => await this.NavigateUpdate());

			// Any later change to weight-loss data published through the event aggregator triggers
			// a full reload.
			this.Events.GetEvent<WeightLossDataUpdatedEvent>().Subscribe(this.RefreshResults);

			// Attached before SelectedPeriodIndex is set, so a change of that property from here
			// on reloads the results.
			this.PropertyChanged += PropertyChangedHandler;

			this.SelectedPeriodIndex = 0;
			// LoadResults is also called directly and is not awaited, so the constructor returns
			// before the data is loaded; the properties are filled later on the main thread.
			this.LoadResults();

			this.BindTestCommands();

			this.Title = Strings.WeightLossResultsTitle;

			this.ToggleWeightTrackingCollapseCommand = new DelegateCommand(() => ToggleUpdateTileVisibility());
		}

		/// <summary>
		/// Holds one of two glyph strings; ToggleUpdateTileVisibility and LoadResults pick which
		/// one matches the reminder state.
		/// </summary>
		private string _weightTrackingCollapseSymbol;

		public string WeightTrackingCollapseSymbol
		{
			get => this._weightTrackingCollapseSymbol;
			set => this.SetProperty(ref this._weightTrackingCollapseSymbol, value);
		}

		public bool UpdateReminderVisible
		{
			get => this.updateReminderVisible;
			set => this.SetProperty(ref this.updateReminderVisible, value);
		}

		private int selectedPeriodIndex;
		/// <summary>
		/// 0 selects a one-month daily chart, 1 a three-month weekly chart, 2 a one-year monthly
		/// chart; any other value falls back to the one-month chart.
		/// </summary>
		public int SelectedPeriodIndex
		{
			get => this.selectedPeriodIndex;
			set => this.SetProperty(ref this.selectedPeriodIndex, value);
		}

		private decimal goalWeight;
		public decimal GoalWeight
		{
			get => this.goalWeight;
			set => this.SetProperty(ref this.goalWeight, value);
		}

		private decimal startWeight;
		public decimal StartWeight
		{
			get => this.startWeight;
			set => this.SetProperty(ref this.startWeight, value);
		}

		private decimal currentWeight;
		public decimal CurrentWeight
		{
			get => this.currentWeight;
			set => this.SetProperty(ref this.currentWeight, value);
		}

		private string todaysLoss;
		public string TodaysLoss
		{
			get => this.todaysLoss;
			set => this.SetProperty(ref this.todaysLoss, value);
		}

		/// <summary>
		/// Start weight minus current weight, so a gain shows as a negative value.
		/// </summary>
		private decimal totalWeightLoss;
		public decimal TotalWeightLoss
		{
			get => this.totalWeightLoss;
			set => this.SetProperty(ref this.totalWeightLoss, value);
		}

		private int currentWaist;
		public int CurrentWaist
		{
			get => this.currentWaist;
			set => this.SetProperty(ref this.currentWaist, value);
		}

		private decimal averageWeightLoss;
		public decimal AverageWeightLoss
		{
			get => this.averageWeightLoss;
			set => this.SetProperty(ref this.averageWeightLoss, value);
		}

		/// <summary>
		/// Earliest waist size minus latest waist size, in whole units because sizes are stored as
		/// int.
		/// </summary>
		private int totalWaistLoss;
		public int TotalWaistLoss
		{
			get => this.totalWaistLoss;
			set => this.SetProperty(ref this.totalWaistLoss, value);
		}

		/// <summary>
		/// Body mass index from the latest weight and the latest height, with height converted from
		/// centimetres to metres.
		/// </summary>
		private decimal bmi;
		public decimal Bmi
		{
			get => this.bmi;
			set => this.SetProperty(ref this.bmi, value);
		}

		/// <summary>
		/// Vertical bounds of the chart in whole units: they cover the start weight, the goal
		/// weight and every plotted weight, padded by 10 on each side.
		/// </summary>
		private int graphMaximum;
		public int GraphMaximum
		{
			get => this.graphMaximum;
			set => this.SetProperty(ref this.graphMaximum, value);
		}

		private int graphMinimum;
		public int GraphMinimum
		{
			get => this.graphMinimum;
			set => this.SetProperty(ref this.graphMinimum, value);
		}

		private string dateRangeDisplay;
		public string DateRangeDisplay
		{
			get => this.dateRangeDisplay;
			set => this.SetProperty(ref this.dateRangeDisplay, value);
		}

		/// <summary>
		/// Four axis labels in day/month form, taken at 0, 33, 66 and 100 percent of the chart's
		/// date range.
		/// </summary>
		private string graphDateOne;
		public string GraphDateOne
		{
			get => this.graphDateOne;
			set => this.SetProperty(ref this.graphDateOne, value);
		}

		private string graphDateTwo;
		public string GraphDateTwo
		{
			get => this.graphDateTwo;
			set => this.SetProperty(ref this.graphDateTwo, value);
		}

		private string graphDateThree;
		public string GraphDateThree
		{
			get => this.graphDateThree;
			set => this.SetProperty(ref this.graphDateThree, value);
		}

		private string graphDateFour;
		public string GraphDateFour
		{
			get => this.graphDateFour;
			set => this.SetProperty(ref this.graphDateFour, value);
		}

		/// <summary>
		/// Replaced as a whole on each load rather than edited in place, so the chart binding
		/// receives a new collection.
		/// </summary>
		private ObservableCollection<DataPoint> graphPoints;
		public ObservableCollection<DataPoint> GraphPoints
		{
			get => this.graphPoints;
			set => this.SetProperty(ref this.graphPoints, value);
		}

		/// <summary>
		/// One chart point per day, week or month bucket: Key names the bucket, XRatio is the
		/// position of the bucket's lowest reading within the date range, RawY is that lowest
		/// weight, and YRatio is its distance from the chart top as a fraction of the chart's
		/// height.
		/// </summary>
		public class DataPoint
		{
			public string Key { get; set; }
			public decimal XRatio { get; set; }
			public decimal RawY { get; set; }
			public decimal YRatio { get; set; }
		}

		public ICommand NavigateUpdateRequested { get; }

		private async Task NavigateUpdate()
		{
			await this.Navigation.NavigateAsync("WeightLossUpdatePage");
		}

		/// <summary>
		/// Sends the user back to the tracking home page when they arrived by going back, otherwise
		/// on to the start of weight-loss setup.
		/// </summary>
		private async Task StartWeightLossSetup(bool clickedBack)
		{
			if (clickedBack)
			{
				await this.Navigation.NavigateAsync("TrackingHomePage");
			}
			else
			{
				await this.Navigation.NavigateAsync("WeightLossTrackingStartPageView");
			}
		}

		/// <summary>
		/// The symbol is switched together with the flag so the icon and the tile state stay in
		/// step.
		/// </summary>
		private void ToggleUpdateTileVisibility()
		{
			if (UpdateReminderVisible)
			{
				WeightTrackingCollapseSymbol = "\uf0dd";
				UpdateReminderVisible = false;
			}
			else
			{
				WeightTrackingCollapseSymbol = "\uf0de";
				UpdateReminderVisible = true;
			}
		}

		public ICommand UpdateTileRequested { get; }

		/// <summary>
		/// Set on each navigation to this page; read when the page becomes active to choose where
		/// to send a member with no goal weight.
		/// </summary>
		public bool ClickedBack { get; private set; }

		/// <summary>
		/// ClickedBack becomes true only when the parameter is present and true; a missing
		/// parameter counts as false.
		/// </summary>
		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			if (parameters.ContainsKey(nameof(ClickedBack)))
			{
				if (parameters.GetValue<bool>(nameof(ClickedBack)))
				{
					ClickedBack = true;
				}
				else
				{
					ClickedBack = false;
				}
			}
			else
			{
				ClickedBack = false;
			}
			base.OnNavigatedTo(parameters);
		}

		/// <summary>
		/// Runs only when the page turns active; it checks for a stored goal weight before the base
		/// class is told of the change.
		/// </summary>
		protected override async void RaiseIsActiveChanged()
		{
			if (IsActive == false)
			{
				return;
			}

			var goalWeightMeasurements =
				await this.goalWeightDataStore.GetAllForMemberIdAsync(this.MemberId);
			// Without a goal weight the results have nothing to measure against, so the member is
			// redirected first.
			if (goalWeightMeasurements.Any() == false)
			{
				await StartWeightLossSetup(ClickedBack);
			}

			base.RaiseIsActiveChanged();
		}

		/// <summary>
		/// Event callback that starts a reload without awaiting it.
		/// </summary>
		private async void RefreshResults()
		{
			this.LoadResults();
		}

		/// <summary>
		/// Collects the latest goal, height and weight records plus earliest and latest waist
		/// records for MemberId, derives the summary figures and chart data for the selected
		/// period, then assigns everything in one main-thread call. Missing records fall back to 1
		/// or to the current time rather than failing.
		/// </summary>
		private async Task LoadResults()
		{
			var birthDetail =
				(await this.birthDetailDataStore.GetAllAsync())
				.Where(detail => detail.Id == this.MemberId)
				.OrderByDescending(detail => detail.CreatedOn)
				.FirstOrDefault();

			var goalWeightMeasurement =
				(await this.goalWeightDataStore.GetAllAsync())
				.Where(measurement => measurement.Id == this.MemberId)
				.OrderByDescending(measurement => measurement.CreatedOn)
				.FirstOrDefault();

			// Materialized once so the ordering queries below and the chart generators all work
			// from the same list.
			var existingWeightMeasurements =
				(await this.weightDataStore.GetAllAsync())
				.Where(m => m.Id == this.MemberId)
				.ToList();

			// The earliest weigh-in is the start weight and the upper preferred bound of the
			// chart.
			WeightMeasurement earliestWeightMeasurement =
				existingWeightMeasurements.OrderBy(measurement => measurement.CreatedOn).FirstOrDefault();
			// The two newest weigh-ins give the current weight and the change since the previous
			// entry; with fewer than two, the missing ones are null.
			var recentWeightDetails =
				existingWeightMeasurements.OrderByDescending(measurement => measurement.CreatedOn).Take(2).ToList();

			WeightMeasurement calc_LatestEntry = recentWeightDetails.ElementAtOrDefault(0);
			WeightMeasurement calc_PreviousEntry = recentWeightDetails.ElementAtOrDefault(1);

			// Fetched once and queried twice, for the first and the last waist record.
			var waistMeasurements = await this.waistDataStore.GetAllAsync();

			var waistMeasurement =
				waistMeasurements
				.Where(measurement => measurement.Id == this.MemberId)
				.OrderBy(measurement => measurement.CreatedOn)
				.FirstOrDefault();

			var latestWaistMeasurement =
				waistMeasurements
				.Where(measurement => measurement.Id == this.MemberId)
				.OrderByDescending(measurement => measurement.CreatedOn)
				.FirstOrDefault();

			// Without any waist record both the earliest and the latest size fall back to 1, so
			// the waist loss shows 0.
			int earliestWaist = waistMeasurement?.Size ?? 1;

			var heightMeasurement =
				(await this.heightDataStore.GetAllAsync())
				.Where(measurement => measurement.Id == this.MemberId)
				.OrderByDescending(measurement => measurement.CreatedOn)
				.FirstOrDefault();

			// With a weight of 80 and a height of 180 cm, height becomes 1.8 and BMI is 80 / 3.24,
			// about 24.7.
			decimal weight = calc_LatestEntry?.Weight ?? 1;
			decimal height = (heightMeasurement?.Height ?? 1) / 100.0m;
			decimal bmi = weight / (height * height);

			// Goal weight is the lower preferred bound of the chart and the earliest weight the
			// upper one; both are truncated to int further down.
			decimal preferredMinimum = goalWeightMeasurement?.Weight ?? 1;
			decimal preferredMaximum = earliestWeightMeasurement?.Weight ?? 1;

			decimal totalWeightLoss = preferredMaximum - weight;

			// Stays 0.0kg until two weigh-ins exist; a gain since the previous entry shows as a
			// negative number.
			string recentLoss = "0.0kg";
			if (calc_PreviousEntry != null && calc_LatestEntry != null)
			{
				decimal recentWeightLoss = calc_PreviousEntry.Weight - calc_LatestEntry.Weight;
				recentLoss = $"{recentWeightLoss:F1}kg";
			}

			// Months are counted as 30-day spans; a loss of 3 kg over 45 days gives 1.5 months and
			// an average of 2 kg per month.
			DateTimeOffset startDate = earliestWeightMeasurement?.CreatedOn ?? DateTime.Now;
			DateTimeOffset latestDate = calc_LatestEntry?.CreatedOn ?? DateTime.Now;
			TimeSpan elapsed = latestDate - startDate;
			decimal monthsElapsed = (decimal)elapsed.TotalDays / 30.0m;

			// Spans under one month count as a full month, which avoids dividing by zero when both
			// dates are the same and makes the average equal the total loss for short histories.
			if (monthsElapsed < 1)
			{
				monthsElapsed = 1;
			}

			decimal averageWeightLoss = totalWeightLoss / monthsElapsed;

			DateTimeOffset startOfRange = default;
			DateTimeOffset endOfRange = default;
			// Padding in weight units added above and below the chart's bounds.
			int valueMargin = 10;
			int preferredInt = (int)preferredMaximum;
			int goalInt = (int)preferredMinimum;
			int graphMaximum;
			int graphMinimum;
			ObservableCollection<DataPoint> graphPoints;
			switch (this.SelectedPeriodIndex)
			{
				default:
				case 0:

					// The window is the 31 days ending at the latest weigh-in, but when the data
					// starts later than that the window starts at the first weigh-in and runs 31
					// days forward, past the latest entry.
					TimeSpan oneMonthTimeSpan = new TimeSpan(31, 0, 0, 0);
					DateTimeOffset previousMonthFromLast = latestDate - oneMonthTimeSpan;
					startOfRange = previousMonthFromLast;
					if (earliestWeightMeasurement != null && earliestWeightMeasurement.CreatedOn > previousMonthFromLast)
					{
						startOfRange = earliestWeightMeasurement.CreatedOn;
					}

					endOfRange = startOfRange + oneMonthTimeSpan;

					// Groups readings by calendar day inside the window and fills the chart bounds
					// and points through the out parameters.
					GenerateDataPointsByDay(
						existingWeightMeasurements,
						this.MemberId,
						startOfRange,
						endOfRange,
						valueMargin,
						preferredInt,
						goalInt,
						out graphMaximum,
						out graphMinimum,
						out graphPoints);
					break;
				case 1:
					// Same window rule as the monthly view, but 93 days long and grouped by week.
					TimeSpan threeMonthTimeSpan = new TimeSpan(93, 0, 0, 0);
					DateTimeOffset previousThreeMonthFromLast = latestDate - threeMonthTimeSpan;
					startOfRange = previousThreeMonthFromLast;
					if (earliestWeightMeasurement != null && earliestWeightMeasurement.CreatedOn > previousThreeMonthFromLast)
					{
						startOfRange = earliestWeightMeasurement.CreatedOn;
					}

					endOfRange = startOfRange + threeMonthTimeSpan;

					GenerateDataPointsByWeek(
						existingWeightMeasurements,
						this.MemberId,
						startOfRange,
						endOfRange,
						valueMargin,
						preferredInt,
						goalInt,
						out graphMaximum,
						out graphMinimum,
						out graphPoints);
					break;
				case 2:
					// Same window rule again, 365 days long and grouped by calendar month.
					TimeSpan oneYearTimeSpan = new TimeSpan(365, 0, 0, 0);
					DateTimeOffset previousYearFromLast = latestDate - oneYearTimeSpan;
					startOfRange = previousYearFromLast;
					if (earliestWeightMeasurement != null && earliestWeightMeasurement.CreatedOn > previousYearFromLast)
					{
						startOfRange = earliestWeightMeasurement.CreatedOn;
					}

					endOfRange = startOfRange + oneYearTimeSpan;

					GenerateDataPointsByMonth(
						existingWeightMeasurements,
						this.MemberId,
						startOfRange,
						endOfRange,
						valueMargin,
						preferredInt,
						goalInt,
						out graphMaximum,
						out graphMinimum,
						out graphPoints);
					break;
			}

			DateTimeOffset graphDateTimeOne = startOfRange;
			// Lerp is taken between the range ends at the given fraction, giving the two inner
			// axis dates.
			DateTimeOffset graphDateTimeTwo = startOfRange.Lerp(endOfRange, 0.33m);
			DateTimeOffset graphDateTimeThree = startOfRange.Lerp(endOfRange, 0.66m);
			DateTimeOffset graphDateTimeFour = endOfRange;

			// Formatted with the current culture's date separator under the "/" placeholder.
			var graphDateOne = graphDateTimeOne.ToString("dd/MM");
			var graphDateTwo = graphDateTimeTwo.ToString("dd/MM");
			var graphDateThree = graphDateTimeThree.ToString("dd/MM");
			var graphDateFour = graphDateTimeFour.ToString("dd/MM");

			// The update reminder shows when there is no weigh-in or the newest one is at least
			// five days old.
			bool lastWeightLessThanFiveDaysAgo = calc_LatestEntry != null &&
				   (DateTime.Now - calc_LatestEntry.CreatedOn) < new TimeSpan(5, 0, 0, 0);

			bool updateVisible = lastWeightLessThanFiveDaysAgo == false;

			// A lone point is added a second time as the same object, so the collection holds two
			// entries; an empty collection stays empty.
			if (graphPoints.Count == 1)
			{
				graphPoints.Add(graphPoints[0]);
			}


			string dateRangeDisplay = string.Empty;

			// The start year is shown only when the range crosses a year boundary; the "yyy"
			// specifier prints at least three digits, so a four-digit year prints whole.
			if (startOfRange.Year == endOfRange.Year)
			{
				dateRangeDisplay = $"{startOfRange:dd} {startOfRange:MMM} - {endOfRange:dd} {endOfRange:MMM} {endOfRange:yyy}";
			}
			else
			{
				dateRangeDisplay = $"{startOfRange:dd} {startOfRange:MMM} {startOfRange:yyy} - {endOfRange:dd} {endOfRange:MMM} {endOfRange:yyy}";
			}

			// The data store awaits may resume off the UI thread, so every bindable property is
			// set on the main thread together.
			Device.BeginInvokeOnMainThread(() =>
			{
				this.WeightTrackingCollapseSymbol = updateVisible ? "\uF0DE" : "\uF0DD";
				this.UpdateReminderVisible = updateVisible;

				this.DateRangeDisplay = dateRangeDisplay;
				this.GoalWeight = goalWeightMeasurement?.Weight ?? 1;
				this.StartWeight = earliestWeightMeasurement?.Weight ?? 1;
				this.CurrentWeight = calc_LatestEntry?.Weight ?? 1;
				this.TotalWeightLoss = totalWeightLoss;
				this.TodaysLoss = recentLoss;
				this.CurrentWaist = latestWaistMeasurement?.Size ?? 1;
				// Computed from CurrentWaist right after it is set within the same callback.
				this.TotalWaistLoss = earliestWaist - CurrentWaist;
				this.Bmi = bmi;
				this.AverageWeightLoss = averageWeightLoss;

				this.GraphMaximum = graphMaximum;
				this.GraphMinimum = graphMinimum;
				this.GraphPoints = graphPoints;

				this.GraphDateOne = graphDateOne;
				this.GraphDateTwo = graphDateTwo;
				this.GraphDateThree = graphDateThree;
				this.GraphDateFour = graphDateFour;
			});
		}

		/// <summary>
		/// Day buckets keyed day/month/two-digit year. Only readings from startDate on are used;
		/// later readings beyond endDate are still kept and their XRatio comes from RatioBetween.
		/// </summary>
		private static void GenerateDataPointsByDay(
			IList<WeightMeasurement> existingWeightMeasurements,
			string memberId,
			DateTimeOffset startDate,
			DateTimeOffset endDate,
			int valueMargin,
			int preferredMaximum,
			int preferredMinimum,
			out int graphMaximumResult,
			out int graphMinimumResult,
			out ObservableCollection<DataPoint> graphPointsResult)
		{
			var recentWeightDetails = existingWeightMeasurements
				.Where(measurement => measurement.Id == memberId && measurement.CreatedOn >= startDate)
				.OrderBy(measurement => measurement.CreatedOn);

			Func<DateTimeOffset, string> toKeyString = s => $"{s:dd}/{s:MM}/{s:yy}";

			ToDataPoints(recentWeightDetails, toKeyString, startDate, endDate, valueMargin, preferredMaximum, preferredMinimum, out graphMaximumResult, out graphMinimumResult, out graphPointsResult);
		}

		/// <summary>
		/// Week buckets keyed by week-of-year number and two-digit year under the invariant
		/// calendar, with weeks starting on Monday and week 1 being the one holding January 1.
		/// </summary>
		private static void GenerateDataPointsByWeek(
			IList<WeightMeasurement> existingWeightMeasurements,
			string memberId,
			DateTimeOffset startDate,
			DateTimeOffset endDate,
			int valueMargin,
			int preferredMaximum,
			int preferredMinimum,
			out int graphMaximumResult,
			out int graphMinimumResult,
			out ObservableCollection<DataPoint> graphPointsResult)
		{
			var recentWeightDetails =
				existingWeightMeasurements
					.Where(measurement => measurement.Id == memberId && measurement.CreatedOn >= startDate)
					.OrderBy(measurement => measurement.CreatedOn);

			var calendar = CultureInfo.InvariantCulture.Calendar;
			Func<DateTimeOffset, string> toKeyString = s => $"{calendar.GetWeekOfYear(s.DateTime, CalendarWeekRule.FirstDay, DayOfWeek.Monday):D}/{s:yy}";
			ToDataPoints(recentWeightDetails, toKeyString, startDate, endDate, valueMargin, preferredMaximum, preferredMinimum, out graphMaximumResult, out graphMinimumResult, out graphPointsResult);
		}

		/// <summary>
		/// Month buckets keyed month/two-digit year.
		/// </summary>
		private static void GenerateDataPointsByMonth(
			IList<WeightMeasurement> existingWeightMeasurements,
			string memberId,
			DateTimeOffset startDate,
			DateTimeOffset endDate,
			int valueMargin,
			int preferredMaximum,
			int preferredMinimum,
			out int graphMaximumResult,
			out int graphMinimumResult,
			out ObservableCollection<DataPoint> graphPointsResult)
		{
			var recentWeightDetails =
				existingWeightMeasurements
					.Where(measurement => measurement.Id == memberId && measurement.CreatedOn >= startDate)
					.OrderBy(measurement => measurement.CreatedOn);

			Func<DateTimeOffset, string> toKeyString = s => $"{s:MM}/{s:yy}";
			ToDataPoints(recentWeightDetails, toKeyString, startDate, endDate, valueMargin, preferredMaximum, preferredMinimum, out graphMaximumResult, out graphMinimumResult, out graphPointsResult);
		}

		/// <summary>
		/// Turns time-ordered readings into one point per bucket and computes padded chart bounds,
		/// then scales each point's weight into YRatio. Depends on the readings arriving sorted by
		/// CreatedOn, since a bucket is only continued while consecutive readings share its key.
		/// </summary>
		private static void ToDataPoints(
			IOrderedEnumerable<WeightMeasurement> recentWeightDetails,
			Func<DateTimeOffset, string> toKeyString,
			DateTimeOffset startDate,
			DateTimeOffset endDate,
			int valueMargin,
			int preferredMaximum,
			int preferredMinimum,
			out int graphMaximumResult,
			out int graphMinimumResult,
			out ObservableCollection<DataPoint> graphPointsResult)
		{
			var result = new ObservableCollection<DataPoint>();

			// Starts with a null key, so the first reading always opens a new point because
			// generated keys are never null.
			var previousEntry = new DataPoint();

			// Seeding the bounds with the start and goal weights keeps both visible even when no
			// reading reaches them.
			graphMaximumResult = preferredMaximum;
			graphMinimumResult = preferredMinimum;

			foreach (var measurement in recentWeightDetails)
			{
				string currentKey = toKeyString(measurement.CreatedOn);
				// A new key starts a new point with RawY at decimal.MaxValue, so the first reading
				// of the bucket always replaces it.
				if (previousEntry.Key != currentKey)
				{
					previousEntry = new DataPoint
					{
						Key = currentKey,
						RawY = decimal.MaxValue,
					};
					result.Add(previousEntry);
				}

				// Each bucket keeps its lowest weight and the time of that reading; later readings
				// with an equal weight do not move the point.
				if (measurement.Weight < previousEntry.RawY)
				{
					previousEntry.XRatio = measurement.CreatedOn.RatioBetween(startDate, endDate);
					previousEntry.RawY = measurement.Weight;
				}
				// Bounds use the weight truncated to int, so 79.8 counts as 79.
				graphMaximumResult = Math.Max(graphMaximumResult, (int)measurement.Weight);
				graphMinimumResult = Math.Min(graphMinimumResult, (int)measurement.Weight);
			}

			graphMaximumResult = graphMaximumResult + valueMargin;
			graphMinimumResult = graphMinimumResult - valueMargin;

			// Each plotted weight lies at least 10 inside both bounds, so whenever a point exists
			// the range is at least 20 and the division below cannot be by zero.
			int range = graphMaximumResult - graphMinimumResult;

			foreach (DataPoint point in result)
			{
				// YRatio is measured down from the top: with bounds 90 and 50 (range 40), a weight
				// of 78 gives (90 - 78) / 40 = 0.3.
				decimal raw = graphMaximumResult - point.RawY;
				point.YRatio = raw / range;
			}

			graphPointsResult = result;
		}

		private async Task ChangeGoalWeight()
		{
			var parameters = new NavigationParameters();
			parameters.Add(nameof(WeightLossGoalWeightPageViewModel.IsUpdate), true);

			await this.Navigation.NavigateAsync("WeightLossGoalWeightPage", parameters);
		}

		#region Data generation

		public ICommand LoadTestDataOneRequested { get; private set; }

		/// <summary>
		/// Assigns the four test-data commands; must run before the view binds to them, so it is
		/// called from the constructor.
		/// </summary>
		private void BindTestCommands()
		{
			this.LoadTestDataOneRequested = new DelegateCommand(async () => await LoadTestDataOne());
			this.LoadTestDataTwoRequested = new DelegateCommand(async () => await LoadTestDataTwo());
			this.LoadTestDataThreeRequested = new DelegateCommand(async () => await LoadTestDataThree());
			this.LoadTestDataFourRequested = new DelegateCommand(async () => await LoadTestDataFour());
		}

		/// <summary>
		/// Replaces the member's data with a female profile 180 cm tall, a goal of 60, and weekly
		/// weigh-ins that start at 80 and drop by 1, with waist sizes from 60 dropping by 2, then
		/// reloads.
		/// </summary>
		private async Task LoadTestDataOne()
		{
			await this.ClearCurrentMembersWeightLossData();

			var birthDetail = new BirthDetail
			{
				Id = this.MemberId,
				YearOfBirth = 2000,
				Gender = Gender.Female
			};
			await this.birthDetailDataStore.AddAsync(birthDetail);

			var height = 180;
			var heightMeasurement = new HeightMeasurement { Id = this.MemberId, Height = height };
			await this.heightDataStore.AddAsync(heightMeasurement);

			var goalWeightDecimal = 60m;
			var goalWeightMeasurement = new GoalWeightMeasurement { Id = this.MemberId, Weight = goalWeightDecimal };
			await this.goalWeightDataStore.AddAsync(goalWeightMeasurement);

			var weightDelta = -1.0m;
			var entryWeight = 80.0m;

			var waistDelta = -2.0m;
			var entryWaist = 60.0m;

			var downWeeksDeltaCount = 3;
			var entryCadence = new TimeSpan(7, 0, 0, 0);
			// Entries start three weeks back and are added weekly while earlier than a week before
			// the moment of each check, which yields roughly three entries.
			var entryDate = DateTime.Now - (entryCadence * downWeeksDeltaCount);

			while (entryDate < DateTime.Now - entryCadence)
			{
				await this.weightDataStore.AddAsync(new WeightMeasurement
				{
					Id = this.MemberId,
					Weight = entryWeight,
					CreatedOn = entryDate,
				});

				await this.waistDataStore.AddAsync(new WaistMeasurement
				{
					Id = this.MemberId,
					Size = (int)entryWaist,
					CreatedOn = entryDate,
				});

				entryWeight += weightDelta;
				entryWaist += waistDelta;
				entryDate += entryCadence;
			}

			this.LoadResults();
		}

		public ICommand LoadTestDataTwoRequested { get; private set; }

		/// <summary>
		/// Same seeding with a male profile and a year of weekly entries, weight dropping by 0.2
		/// and waist by 0.05 before truncation, so the stored size falls by one only every few
		/// weeks.
		/// </summary>
		private async Task LoadTestDataTwo()
		{
			await this.ClearCurrentMembersWeightLossData();

			var birthDetail = new BirthDetail
			{
				Id = this.MemberId,
				YearOfBirth = 2000,
				Gender = Gender.Male
			};
			await this.birthDetailDataStore.AddAsync(birthDetail);

			var height = 180;
			var heightMeasurement = new HeightMeasurement { Id = this.MemberId, Height = height };
			await this.heightDataStore.AddAsync(heightMeasurement);

			var goalWeightDecimal = 60m;
			var goalWeightMeasurement = new GoalWeightMeasurement { Id = this.MemberId, Weight = goalWeightDecimal };
			await this.goalWeightDataStore.AddAsync(goalWeightMeasurement);

			var weightDelta = -0.2m;
			var entryWeight = 80.0m;

			var waistDelta = -0.05m;
			var entryWaist = 60.0m;

			var downWeeksDeltaCount = 52;
			var entryCadence = new TimeSpan(7, 0, 0, 0);
			var entryDate = DateTime.Now - (entryCadence * downWeeksDeltaCount);

			while (entryDate < DateTime.Now - entryCadence)
			{
				await this.weightDataStore.AddAsync(new WeightMeasurement
				{
					Id = this.MemberId,
					Weight = entryWeight,
					CreatedOn = entryDate,
				});

				await this.waistDataStore.AddAsync(new WaistMeasurement
				{
					Id = this.MemberId,
					Size = (int)entryWaist,
					CreatedOn = entryDate,
				});

				entryWeight += weightDelta;
				entryWaist += waistDelta;
				entryDate += entryCadence;
			}

			this.LoadResults();
		}

		public ICommand LoadTestDataThreeRequested { get; private set; }

		/// <summary>
		/// Seeds a male profile with a year of weekly entries; here the waist step is cast to int
		/// before it is added, so that cast step is 0 and every stored waist size is 60.
		/// </summary>
		private async Task LoadTestDataThree()
		{
			await this.ClearCurrentMembersWeightLossData();

			var birthDetail = new BirthDetail
			{
				Id = this.MemberId,
				YearOfBirth = 2000,
				Gender = Gender.Male
			};
			await this.birthDetailDataStore.AddAsync(birthDetail);

			var height = 180;
			var heightMeasurement = new HeightMeasurement { Id = this.MemberId, Height = height };
			await this.heightDataStore.AddAsync(heightMeasurement);

			var goalWeightDecimal = 60m;
			var goalWeightMeasurement = new GoalWeightMeasurement { Id = this.MemberId, Weight = goalWeightDecimal };
			await this.goalWeightDataStore.AddAsync(goalWeightMeasurement);

			var weightDelta = -0.2m;
			var entryWeight = 80.0m;

			var waistDelta = -0.05m;
			var entryWaist = 60.0m;

			var downWeeksDeltaCount = 52;
			var entryCadence = new TimeSpan(7, 0, 0, 0);
			var entryDate = DateTime.Now - (entryCadence * downWeeksDeltaCount);

			while (entryDate < DateTime.Now - entryCadence)
			{
				await this.weightDataStore.AddAsync(new WeightMeasurement
				{
					Id = this.MemberId,
					Weight = entryWeight,
					CreatedOn = entryDate,
				});

				await this.waistDataStore.AddAsync(new WaistMeasurement
				{
					Id = this.MemberId,
					Size = (int)entryWaist,
					CreatedOn = entryDate,
				});

				entryWeight += weightDelta;
				entryWaist += (int)waistDelta;
				entryDate += entryCadence;
			}

			this.LoadResults();
		}

		public ICommand LoadTestDataFourRequested { get; private set; }

		/// <summary>
		/// Seeds a female profile with the same year of weekly entries as the second data set.
		/// </summary>
		private async Task LoadTestDataFour()
		{
			await this.ClearCurrentMembersWeightLossData();

			var birthDetail = new BirthDetail
			{
				Id = this.MemberId,
				YearOfBirth = 2000,
				Gender = Gender.Female
			};
			await this.birthDetailDataStore.AddAsync(birthDetail);

			var height = 180;
			var heightMeasurement = new HeightMeasurement { Id = this.MemberId, Height = height };
			await this.heightDataStore.AddAsync(heightMeasurement);

			var goalWeightDecimal = 60m;
			var goalWeightMeasurement = new GoalWeightMeasurement { Id = this.MemberId, Weight = goalWeightDecimal };
			await this.goalWeightDataStore.AddAsync(goalWeightMeasurement);

			var weightDelta = -0.2m;
			var entryWeight = 80.0m;

			var waistDelta = -0.05m;
			var entryWaist = 60.0m;

			var downWeeksDeltaCount = 52;
			var entryCadence = new TimeSpan(7, 0, 0, 0);
			var entryDate = DateTime.Now - (entryCadence * downWeeksDeltaCount);

			while (entryDate < DateTime.Now - entryCadence)
			{
				await this.weightDataStore.AddAsync(new WeightMeasurement
				{
					Id = this.MemberId,
					Weight = entryWeight,
					CreatedOn = entryDate,
				});

				await this.waistDataStore.AddAsync(new WaistMeasurement
				{
					Id = this.MemberId,
					Size = (int)entryWaist,
					CreatedOn = entryDate,
				});

				entryWeight += weightDelta;
				entryWaist += waistDelta;
				entryDate += entryCadence;
			}

			this.LoadResults();
		}

		/// <summary>
		/// Deletes the member's records from all five stores so a seeded data set is not mixed with
		/// earlier entries.
		/// </summary>
		private async Task ClearCurrentMembersWeightLossData()
		{
			await this.birthDetailDataStore.DeleteAllForMemberIdAsync(this.MemberId);
			await this.goalWeightDataStore.DeleteAllForMemberIdAsync(this.MemberId);
			await this.heightDataStore.DeleteAllForMemberIdAsync(this.MemberId);
			await this.waistDataStore.DeleteAllForMemberIdAsync(this.MemberId);
			await this.weightDataStore.DeleteAllForMemberIdAsync(this.MemberId);
		}
		#endregion Data generation
	}
}
