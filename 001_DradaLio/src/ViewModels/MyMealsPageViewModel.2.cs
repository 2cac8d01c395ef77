/*
 * Drives a member's meals page: it builds a strip of selectable days, shows the chosen day's
 * breakfast and lunch from a FoodInfoDay record, and lists one card per meal-type pool with any
 * meal already picked for that day. The constructor starts BuildMyMealsPageAsync and keeps its
 * task in _buildTask. OnNavigatedTo awaits that task before it reloads the pools and rating
 * buttons, so the day list is filled before it is searched for the SELECTED day. Choosing a day
 * moves the SELECTED state, retitles the page and reloads breakfast, lunch and pools. The rating
 * commands navigate to the ratings page only for unrated meals and carry any retained navigation
 * parameters along.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using FFImageLoading.Cache;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// Relies on base-class members Navigation, PageDialogs, UserSession, CoreServices, MemberId
    /// and Title. All page data is exposed through SetProperty-backed properties and
    /// ObservableCollections that are refilled in place.
    /// </summary>
    public class MyMealsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the parameters from the first OnNavigatedTo call only, because later calls skip
        /// the assignment once it is non-null. NavigateToMealRatingsPage forwards them under the
        /// key nameof(MyMealsPageViewModel).
        /// </summary>
        INavigationParameters _retainedNavigationParameters;

        #region " Private Variables "

        private IFoodInfoDataStore _foodInfoDataStore;
        /// <summary>
        /// Day records feed both the day selector (a range query) and the breakfast/lunch section
        /// (a single-day query).
        /// </summary>
        private IFoodInfoDayDataStore _foodInfoDayDataStore;
        private IFoodInfoPoolDataStore _foodInfoPoolDataStore;
        /// <summary>
        /// Pool meals are looked up by id when rating a dinner, and by member, meal type and date
        /// when checking whether a meal is already picked.
        /// </summary>
        private IFoodInfoPoolMealDataStore _foodInfoPoolMealDataStore;
        private IMealRatingDataStore _mealRatingStore;

        /// <summary>
        /// These are the values of DaySelector.CurrentState. SELECTED marks the day whose data is
        /// shown. Otherwise OLD means before today and NEW means today or later.
        /// </summary>
        private const string DAY_SELECTOR_OLD = "OLD";
        private const string DAY_SELECTOR_NEW = "NEW";
        private const string DAY_SELECTOR_SELECTED = "SELECTED";
        /// <summary>
        /// Doubles as the card image for Dinner and for any meal type not matched in
        /// SetMealCardImg.
        /// </summary>
        private const string mmfpPlaceHolderMealImg = "WhatsForDinner.jpg";
        /// <summary>
        /// Pool MealType strings are compared with these by exact, case-sensitive switch matching
        /// in SetMealCardText and SetMealCardImg. Any other spelling falls to the default branches.
        /// </summary>
        public const string MEAL_TYPE_DINNER = "Dinner";
        public const string MEAL_TYPE_DESERT = "Dessert";
        public const string MEAL_TYPE_LITE_MEALS = "Lite Meal";
        public const string MEAL_TYPE_MEAL_IN_A_BOWL = "Meal In a Bowl";
        public const string MEAL_TYPE_MINI_MEALS = "Mini Meal";
        public const string MEAL_TYPE_SOUPS = "Soup";
        public const string MEAL_TYPE_EASY_BITES = "Easy Bites Meal";

        private bool _mealIsSelected;
        private string _selectedDinnerName;

        private string _daySelectorArrow;
        private bool _daySelectorVisible;

        private string _breakfastLinkImg;
        private string _breakfastLinkText;
        private bool _breakfastVisible;

        private string _lunchLinkImg;
        private FormattedString _lunchLinkText;
        private bool _lunchVisible;

        private bool _wholePageVisible;

        private string _placeHolderMealImg;

        private bool _reminderIsVisible;
        private string _reminderText;

        private int _breakfastFrameHeightDynamic;
        private int _lunchFrameHeightDynamic;
        private int _myMealsPoolsCollectionViewHeightRequest;

        private bool _openIsBusy;
        private bool _frozenMsgVisible;
        private bool _noDeliveryMsgVisible;

        /// <summary>
        /// Set by PopulateBreakfastAndLunch and read by the rating-button methods to get meal ids
        /// and the FoodInfoDayId.
        /// </summary>
        FoodInfoDay _currentFoodInfoDay;

        /// <summary>
        /// Starts out completed and is then replaced by the constructor and by RefreshMyMeals.
        /// Awaiting it is the only way to wait for the page build or observe its exception.
        /// </summary>
        Task _buildTask = Task.CompletedTask;

        string _breakfastRateButtonText;
        string _lunchRateButtonText;

        bool _breakfastIsRated;
        bool _lunchIsRated;
        #endregion
        #region " Public Properties "
        public ICommand DaySelectorChosenCommand { get; }
        public ICommand OpenOrderNowCommand { get; }
        public ICommand RefreshMyMealsCommand { get; }
        public ICommand RateBreakfastCommand { get; }
        public ICommand RateLunchCommand { get; }
        public ICommand RateDinnerCommand { get; }

        /// <summary>
        /// Cleared and refilled in place by PopulateDaySelector, so views bound to this instance
        /// see the change without a property swap.
        /// </summary>
        ObservableCollection<DaySelector> _daySelectorList = new ObservableCollection<DaySelector>();
        /// <summary>
        /// A list of days used in the day selector
        /// </summary>
        /// <value>The day selector list.</value>
        public ObservableCollection<DaySelector> DaySelectorList
        {
            get { return _daySelectorList; }
            set { SetProperty(ref _daySelectorList, value); }
        }

        ObservableCollection<ExtrasAvailable> _extrasAvailableList = new ObservableCollection<ExtrasAvailable>();
        /// <summary>
        /// A list of possible extras that a member can choose
        /// </summary>
        /// <value>The extras available list.</value>
        public ObservableCollection<ExtrasAvailable> ExtrasAvailableList
        {
            get { return _extrasAvailableList; }
            set { SetProperty(ref _extrasAvailableList, value); }
        }

        /// <summary>
        /// Refilled in place by PopulateMealsFromPools. Its Count drives both the collection height
        /// and the no-delivery message.
        /// </summary>
        ObservableCollection<MyMealsFromPools> _myMealsFromPoolsList = new ObservableCollection<MyMealsFromPools>();
        /// <summary>
        /// Holds the info required to populate the MyMealPools collection view
        /// </summary>
        /// <value>My meals from pools list.</value>
        public ObservableCollection<MyMealsFromPools> MyMealsFromPoolsList
        {
            get { return _myMealsFromPoolsList; }
            set { SetProperty(ref _myMealsFromPoolsList, value); }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Stores the data stores, sets the initial UI state (title "Today", day selector open) and
        /// creates the commands. It then starts the page build without awaiting it, so the
        /// constructor returns while the build is still running.
        /// </summary>
        public MyMealsPageViewModel(
            ICoreServices coreServices,
            IFoodInfoDataStore foodInfoDataStore,
            IFoodInfoDayDataStore foodInfoDayDataStore,
            IFoodInfoPoolDataStore foodInfoPoolDataStore,
            IFoodInfoPoolMealDataStore foodInfoPoolMealDataStore,
            IMealRatingDataStore mealRatingStore
        )
        : base(coreServices)
        {
            _foodInfoDataStore = foodInfoDataStore;
            _foodInfoDayDataStore = foodInfoDayDataStore;
            _foodInfoPoolDataStore = foodInfoPoolDataStore;
            _foodInfoPoolMealDataStore = foodInfoPoolMealDataStore;
            _mealRatingStore = mealRatingStore;

            WholePageVisible = true;

            Title = "Today";
            // ToggleDaySelector compares against this exact glyph, so the starting value has to be
            // one of the two glyphs it switches between.
            DaySelectorArrow = "\uF0DE";
            DaySelectorVisible = true;

            PlaceHolderMealImg = mmfpPlaceHolderMealImg;

            ToggleDaySelectorCommand = new DelegateCommand(() => ToggleDaySelector());
            OpenMealOptionsCommand = new DelegateCommand<object>((e) => OpenMealOptions(e));
            OpenSelectedMealOptionsCommand = new DelegateCommand<object>((e) => OpenSelectedMealOptions(e));
            DaySelectorChosenCommand = new DelegateCommand<object>((e) => DaySelectorChosen(e));

            OpenOrderNowCommand = new DelegateCommand(async () => await OpenOrderNow());
            RefreshMyMealsCommand = new DelegateCommand(async () => await RefreshMyMeals());
            RateBreakfastCommand = new DelegateCommand<object>((breakfastInfo) => RateBreakfastCommandHandler(breakfastInfo));
            RateLunchCommand = new DelegateCommand<object>((lunchInfo) => RateLunchCommandHandler(lunchInfo));
            RateDinnerCommand = new DelegateCommand<object>((dinnerInfo) => RateDinnerCommandHandler(dinnerInfo));

            // This call is not awaited. OnNavigatedTo awaits _buildTask before it reads
            // DaySelectorList.
            _buildTask = BuildMyMealsPageAsync();
        }

        /// <summary>
        /// The command parameter must be a boxed int pool-meal id, because the cast throws
        /// InvalidCastException for anything else. The meal is fetched and converted before the
        /// rated check runs, so a rated dinner still costs one store lookup.
        /// </summary>
        public async void RateDinnerCommandHandler(object dinnerInfo)
        {
            // Earlier passed in as FoodInfoMealPoolId
            int foodInfoMealPoolId = (int)dinnerInfo;

            // We need to find the meal - which is meant to match MealTransientInfo
            var dinnerMealFromId = await _foodInfoPoolMealDataStore.GetOneAsync(dinnerInfo.ToString());
            var dinnerMealInfo = dinnerMealFromId.ToTransientMealInfo(MemberId.ToInt());

            // A dinner that is already rated ends the command quietly, with no dialog and no
            // navigation.
            if (await _mealRatingStore.IsDinnerMealRated(MemberId.ToInt(), foodInfoMealPoolId))
            {
                return;
            }

            // Dinner info travels under the key "FoodPoolId". Breakfast and lunch use
            // "BreakfastLunchMealInfo" instead.
            var paramsForRating = dinnerMealInfo.ToNavParams<NavigationParameters>("FoodPoolId");
            await NavigateToMealRatingsPage(paramsForRating);
        }

        /// <summary>
        /// Adds the retained parameters through AddIfNonExistent only when some were captured, then
        /// navigates by page name. All three rating handlers funnel through here.
        /// </summary>
        private async Task NavigateToMealRatingsPage(NavigationParameters paramsForRating)
        {
            // Simple way of serialising the nav params if they're passed into this ViewModel - since we're navigating away
            if (_retainedNavigationParameters != null)
            {
                paramsForRating.AddIfNonExistent(nameof(MyMealsPageViewModel), _retainedNavigationParameters);
            }

            await this.Navigation.NavigateAsync("MyMealsRatingsPage", paramsForRating);
        }

        /// <summary>
        /// Because || short-circuits, an unrated meal returns true without showing a dialog. A
        /// rated meal shows the alert and returns whatever the dialog service reports for Update
        /// versus Cancel.
        /// </summary>
        private async Task<bool> CheckAndConfirmUpdateMealRating(bool isMealRated)
        {
            return
                !isMealRated
                || await PageDialogs.DisplayAlertAsync(
                    $"Update rating?",
                    "You've already rated this meal - do you wish to change your rating?",
                    "Update",
                    "Cancel");
        }


        /// <summary>
        /// A null parameter is ignored. Any other parameter must be a FoodInfoDay, or the cast
        /// throws.
        /// </summary>
        public async void RateBreakfastCommandHandler(object breakfastOrLunchInfo)
        {
            if (breakfastOrLunchInfo == null)
            {
                return;
            }

            var breakfastEntityInfo = (FoodInfoDay)breakfastOrLunchInfo;
            var breakfastInfo = breakfastEntityInfo.ToTransientBreakfastInfo(MemberId.ToInt());

            // Ratings are keyed by member, breakfast meal id and FoodInfoDayId, so the same meal
            // served on another day counts as a separate, unrated entry.
            if (await _mealRatingStore.IsBreakfastOrLunchMealRated(MemberId.ToInt(), breakfastEntityInfo.BreakfastMealID.ToInt(), breakfastEntityInfo.FoodInfoDayId))
            {
                return;
            }

            var paramsForRating = breakfastInfo.ToNavParams<NavigationParameters>("BreakfastLunchMealInfo");
            await NavigateToMealRatingsPage(paramsForRating);
        }

        /// <summary>
        /// Mirrors the breakfast handler but uses LunchMealID and ToTransientLunchInfo. It shares
        /// the "BreakfastLunchMealInfo" key, so the ratings page tells the meals apart only by the
        /// info object.
        /// </summary>
        public async void RateLunchCommandHandler(object breakfastOrLunchInfo)
        {
            if (breakfastOrLunchInfo == null)
            {
                return;
            }

            var lunchEntityInfo = (FoodInfoDay)breakfastOrLunchInfo;
            var lunchInfo = lunchEntityInfo.ToTransientLunchInfo(MemberId.ToInt());

            if (await _mealRatingStore.IsBreakfastOrLunchMealRated(MemberId.ToInt(), lunchEntityInfo.LunchMealID.ToInt(), lunchEntityInfo.FoodInfoDayId))
            {
                return;
            }

            var paramsForRating = lunchInfo.ToNavParams<NavigationParameters>("BreakfastLunchMealInfo");
            await NavigateToMealRatingsPage(paramsForRating);
        }
        #endregion

        #region " Page Building Methods "

        /// <summary>
        /// Biggest method on the page. Builds the My Meals page
        /// Start with downloading the week of dates, breakfast and lunch info.
        /// Populate the day selector
        /// Go through the pools, locations, meal types
        /// </summary>
        async Task BuildMyMealsPageAsync()
        {
            // Day Selector - Oldest to newest date
            await PopulateDaySelector();

            // Brekky and Lunch
            var todayDate = DateTime.Now.ToString("yyyy-MM-dd") + "T00:00:00";
            // The day string uses the "yyyy-MM-ddT00:00:00" shape that PopulateDaySelector builds
            // for DayDate and FullDateTime.
            await PopulateBreakfastAndLunch(todayDate);

            // MealsFromPools
            var daySelectorSelectedList = DaySelectorList.Where(dl => dl.CurrentState == DAY_SELECTOR_SELECTED);
            // First throws if no day is SELECTED. PopulateDaySelector always adds a today entry
            // and marks it SELECTED.
            var selectedDayInDateFormat = daySelectorSelectedList.First();

            await PopulateMealsFromPools(selectedDayInDateFormat.FullDateTime);
            // Each pool card is given 200 units plus 50 extra. For example, 3 pools give 3*200+50
            // = 650, and no pools give 50.
            MyMealsPoolsCollectionViewHeightRequest = ((MyMealsFromPoolsList.Count) * 200) + 50;
            // Must run after both populations, because it reads BreakfastVisible, LunchVisible and
            // the pool count.
            DetermineNoDeliveryMsgVisiblity();
        }
        #endregion

        #region " OpenMealOptions Handling "
        /// <summary>
        /// The parameter is cast to the meal-type string. The page opens with that type and the
        /// FullDateTime of the currently SELECTED day.
        /// </summary>
        async void OpenMealOptions(object e)
        {
            string mealType = (string)e;
            var daySelectorSelectedList = DaySelectorList.Where(dsL => dsL.CurrentState == DAY_SELECTOR_SELECTED);
            var selectedDayInDateFormat = daySelectorSelectedList.First();
            string selectedFullDateAtTime = selectedDayInDateFormat.FullDateTime;

            INavigationParameters parameters = new NavigationParameters();
            parameters.Add("mealType", mealType);
            parameters.Add("currentFullDate", selectedFullDateAtTime);
            await Navigation.NavigateAsync("MyMealsOptionsPage", parameters);
        }

        /// <summary>
        /// Builds the same parameters and opens the same page as OpenMealOptions.
        /// </summary>
        async void OpenSelectedMealOptions(object e)
        {
            string mealType = (string)e;
            var daySelectorSelectedList = DaySelectorList.Where(dsL => dsL.CurrentState == DAY_SELECTOR_SELECTED);
            var selectedDayInDateFormat = daySelectorSelectedList.First();
            string selectedFullDateAtTime = selectedDayInDateFormat.FullDateTime;

            INavigationParameters parameters = new NavigationParameters();
            parameters.Add("mealType", mealType);
            parameters.Add("currentFullDate", selectedFullDateAtTime);
            await Navigation.NavigateAsync("MyMealsOptionsPage", parameters);
        }
        #endregion

        #region " Breakfast/Lunch "
        /// <summary>
        /// Breakfast picks BreakfastMealID and any other type picks LunchMealID, but the switch
        /// returns the default text for types other than Breakfast and Lunch. A stored rating of 7
        /// yields "Rated: 7/10". CurrentFoodInfoDay must already be set, or the id lookup throws.
        /// </summary>
        private async Task<string> GetBreakfastOrLunchMealRateButtonText(MealType type)
        {
            int mealId =
                type == MealType.Breakfast
                    ? CurrentFoodInfoDay.BreakfastMealID.ToInt()
                    : CurrentFoodInfoDay.LunchMealID.ToInt();

            switch (type)
            {
                case MealType.Breakfast:
                case MealType.Lunch:
                    int? value =
                        await _mealRatingStore.GetMealRatingValueForMemberAndBreakfastOrLunchMealId(
                            MemberId.ToInt(),
                            mealId,
                            CurrentFoodInfoDay.FoodInfoDayId);

                    if (!value.HasValue)
                    {
                        return Strings.DefaultRateButtonText;
                    }

                    return $"Rated: {value}/10";
                default:
                    return Strings.DefaultRateButtonText;
            }
        }

        /// <summary>
        /// Button text is refreshed only for meals that are visible, so a hidden meal keeps its
        /// previous text. Both IsRated flags are queried regardless of visibility, and all four
        /// store calls run one after another.
        /// </summary>
        private async Task RefreshBreakfastAndLunchMealRateButtons()
        {
            if (BreakfastVisible)
            {
                BreakfastRateButtonText = await GetBreakfastOrLunchMealRateButtonText(MealType.Breakfast);
            }

            if (LunchVisible)
            {
                LunchRateButtonText = await GetBreakfastOrLunchMealRateButtonText(MealType.Lunch);
            }

            BreakfastIsRated = 
                await _mealRatingStore
                    .IsBreakfastOrLunchMealRated(
                        MemberId.ToInt(),
                        CurrentFoodInfoDay.BreakfastMealID.ToInt(),
                        CurrentFoodInfoDay.FoodInfoDayId);

            LunchIsRated = 
                await _mealRatingStore
                    .IsBreakfastOrLunchMealRated(
                        MemberId.ToInt(),
                        CurrentFoodInfoDay.LunchMealID.ToInt(),
                        CurrentFoodInfoDay.FoodInfoDayId);
        }

        /// <summary>
        /// Fetches the member's record for the given day string. Visibility comes from whether each
        /// name is non-empty, and the frozen message shows when either breakfast or lunch is
        /// present. The method ends by refreshing the rating buttons, which read the record set
        /// here.
        /// </summary>
        private async Task PopulateBreakfastAndLunch(string dayFullDate)
        {
            CurrentFoodInfoDay = await _foodInfoDayDataStore.GetOneWithQueryAsync(UserSession.UserProfile.MemberID, dayFullDate);

            // If no foodinfo day returned, then this is in error - though on first app deploy, this WILL happen after the first call to the api
            // Bit of overkill for testing the app - so just use it for the UI
            if (CurrentFoodInfoDay == null)
            {
                // With this placeholder, every later read in this method and in the rating refresh
                // has a non-null record whose names are empty, which hides both breakfast and
                // lunch.
                CurrentFoodInfoDay = new FoodInfoDay()
                {
                    BreakfastLinkImg = String.Empty,
                    BreakfastName = String.Empty,
                    LunchName = String.Empty,
                    LunchLinkImg = String.Empty,
                    ReminderText = String.Empty
                };
            }
            // REMINDER
            if (String.IsNullOrEmpty(CurrentFoodInfoDay.ReminderText))
            {
                // Only the visibility changes here; ReminderText keeps whatever was last assigned.
                ReminderIsVisible = false;
            }
            else
            {
                ReminderIsVisible = true;
                ReminderText = CurrentFoodInfoDay.ReminderText;
            }

            // BREKKY
            BreakfastLinkImg = CurrentFoodInfoDay.BreakfastLinkImg;
            // Breakfast stores the wrapped text as a plain string.
            BreakfastLinkText = AddCssStyles(CurrentFoodInfoDay.BreakfastName, true);

            if (String.IsNullOrEmpty(CurrentFoodInfoDay.BreakfastName))
            {
                BreakfastVisible = false;
            }
            else
            {
                BreakfastVisible = true;
            }

            // LUNCH
            LunchLinkImg = CurrentFoodInfoDay.LunchLinkImg;

            // Lunch's string is converted to a Xamarin.Forms FormattedString, so the two link
            // texts bind as different types.
            LunchLinkText = (FormattedString)AddCssStyles(CurrentFoodInfoDay.LunchName, false);

            if (String.IsNullOrEmpty(CurrentFoodInfoDay.LunchName))
            {
                LunchVisible = false;
            }
            else
            {
                LunchVisible = true;
            }

            if (BreakfastVisible || LunchVisible)
            {
                FrozenMsgVisible = true;
            } else
            {
                FrozenMsgVisible = false;
            }

            await RefreshBreakfastAndLunchMealRateButtons();
        }

        /// <summary>
        /// A null or empty name returns an empty string without calling the helper. Otherwise the
        /// text is wrapped with the named font file through HtmlHelper.
        /// </summary>
        string AddCssStyles(string bodyHtml, bool isBrekky)
        {
            if (string.IsNullOrEmpty(bodyHtml))
            {
                return string.Empty;
            }

            return HtmlHelper.SurroundWithCustomFont(bodyHtml, "Lato-Regular.ttf");

        }
        #endregion

        #region " OnNavigatedTo "
        /// <summary>
        /// Awaiting _buildTask guarantees the day list exists before the SELECTED day is searched.
        /// The pools and rating buttons are reloaded on every arrival, so returning from the
        /// ratings page shows new ratings. The base handler runs last.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (_retainedNavigationParameters == null)
            {
                _retainedNavigationParameters = parameters;
            }

            await _buildTask;
            // First throws if no entry is SELECTED. After a build, today's entry holds that state.
            var daySelectorSelected = DaySelectorList.First(dsl => dsl.CurrentState == DAY_SELECTOR_SELECTED);
            await PopulateMealsFromPools(daySelectorSelected.FullDateTime);

            // Reload the brekky and lunch ratings - could have added a new review with the same foodinfoday id.
            await RefreshBreakfastAndLunchMealRateButtons();

            base.OnNavigatedTo(parameters);
        }
        #endregion

        #region " Public Commands, Collections, Properties "
        public ICommand ToggleDaySelectorCommand { get; }

        public ICommand OpenMealOptionsCommand { get; }
        public ICommand OpenSelectedMealOptionsCommand { get; }

        public bool WholePageVisible
        {
            get { return _wholePageVisible; }
            set { SetProperty(ref _wholePageVisible, value); }
        }
        public bool OpenIsBusy
        {
            get { return _openIsBusy; }
            set { SetProperty(ref _openIsBusy, value); }
        }
        public bool FrozenMsgVisible
        {
            get { return _frozenMsgVisible; }
            set { SetProperty(ref _frozenMsgVisible, value); }
        }
        public bool NoDeliveryMsgVisible
        {
            get { return _noDeliveryMsgVisible; }
            set { SetProperty(ref _noDeliveryMsgVisible, value); }
        }

        public bool MealIsSelected
        {
            get { return _mealIsSelected; }
            set { SetProperty(ref _mealIsSelected, value); }
        }

        /// <summary>
        /// Assigning any value, null included, sets MealIsSelected to true first. Nothing in this
        /// setter sets it back to false.
        /// </summary>
        public string SelectedDinnerName
        {
            get { return _selectedDinnerName; }
            set
            {
                MealIsSelected = true;
                SetProperty(ref _selectedDinnerName, value);
            }
        }

        public string DaySelectorArrow
        {
            get { return _daySelectorArrow; }
            set { SetProperty(ref _daySelectorArrow, value); }
        }

        public bool DaySelectorVisible
        {
            get { return _daySelectorVisible; }
            set { SetProperty(ref _daySelectorVisible, value); }
        }
        #endregion
        #region  " Breakfast, Lunch, Dinner, Extras "

        public string BreakfastLinkImg
        {
            get { return _breakfastLinkImg; }
            set { SetProperty(ref _breakfastLinkImg, value); }
        }

        public string BreakfastLinkText
        {
            get { return _breakfastLinkText; }
            set { SetProperty(ref _breakfastLinkText, value); }
        }

        public bool BreakfastVisible
        {
            get { return _breakfastVisible; }
            set { SetProperty(ref _breakfastVisible, value); }
        }
        public bool BreakfastIsRated
        {
            get { return _breakfastIsRated; }
            set { SetProperty(ref _breakfastIsRated, value); }
        }

        public string BreakfastRateButtonText
        {
            get { return _breakfastRateButtonText; }
            set { SetProperty(ref _breakfastRateButtonText, value); }
        }

        /// <summary>
        /// After PopulateBreakfastAndLunch runs this is never null, because a missing record is
        /// replaced with an empty placeholder.
        /// </summary>
        public FoodInfoDay CurrentFoodInfoDay
        {
            get { return _currentFoodInfoDay; }
            set { SetProperty(ref _currentFoodInfoDay, value); }
        }

        public string LunchLinkImg
        {
            get { return _lunchLinkImg; }
            set { SetProperty(ref _lunchLinkImg, value); }
        }
        public FormattedString LunchLinkText
        {
            get { return _lunchLinkText; }
            set { SetProperty(ref _lunchLinkText, value); }
        }

        public bool LunchVisible
        {
            get { return _lunchVisible; }
            set { SetProperty(ref _lunchVisible, value); }
        }
        public bool LunchIsRated
        {
            get { return _lunchIsRated; }
            set { SetProperty(ref _lunchIsRated, value); }
        }

        public string LunchRateButtonText
        {
            get { return _lunchRateButtonText; }
            set { SetProperty(ref _lunchRateButtonText, value); }
        }

        public bool ReminderIsVisible
        {
            get { return _reminderIsVisible; }
            set { SetProperty(ref _reminderIsVisible, value); }
        }

        public string ReminderText
        {
            get { return _reminderText; }
            set { SetProperty(ref _reminderText, value); }
        }

        public string PlaceHolderMealImg
        {
            get { return _placeHolderMealImg; }
            set { SetProperty(ref _placeHolderMealImg, value); }
        }

        #endregion
        #region " Breakfast, Lunch, Dinner, Extras - Related Properties (Dynamic Height Values, e.t.c. "

        public int BreakfastFrameHeightDynamic
        {
            get { return _breakfastFrameHeightDynamic; }
            set { SetProperty(ref _breakfastFrameHeightDynamic, value); }
        }
        public int LunchFrameHeightDynamic
        {
            get { return _lunchFrameHeightDynamic; }
            set { SetProperty(ref _lunchFrameHeightDynamic, value); }
        }

        /// <summary>
        /// Assigned in BuildMyMealsPageAsync from the pool count. DaySelectorChosen and
        /// OnNavigatedTo reload the pools without recomputing it.
        /// </summary>
        public int MyMealsPoolsCollectionViewHeightRequest
        {
            get { return _myMealsPoolsCollectionViewHeightRequest; }
            set { SetProperty(ref _myMealsPoolsCollectionViewHeightRequest, value); }
        }

        #endregion
        #region " Day Selector Methods "
        /// <summary>
        /// Populates the day selector with prior 7:oldest, current and future 7 days
        /// </summary>
        private async Task PopulateDaySelector()
        {
            // Clearing first means a rebuild replaces the strip rather than appending to it.
            DaySelectorList.Clear();

            // The days-before count comes from a resource string, and int.Parse throws if that
            // string is not an integer.
            var apiList = await _foodInfoDayDataStore
                .GetAllWithQueryAsync(
                    UserSession.UserProfile.MemberID,
                    true,
                    int.Parse(Strings.DaySelectorDaysBeforeToday));

            // Need to fill up backwards to TODAY
            for (int i = int.Parse(Strings.DaySelectorDaysBeforeToday); i > 0; i--)
            {
                // With a days-before count of 7, i runs from 7 down to 1, covering today-7 through
                // today-1. A blank record is added for each day the API did not return. Matching
                // uses exact string equality on the "yyyy-MM-ddT00:00:00" form.
                var priorToTodayDayDate = DateTimeOffset.Now.AddDays(-i).Date.ToString("yyyy-MM-dd") + "T00:00:00";
                var dayText = DateTimeOffset.Now.AddDays(-i).Date.ToString("ddd dd/MM");

                if (apiList.Where(s => s.DayDate == priorToTodayDayDate).FirstOrDefault() == null)
                {
                    var item = new FoodInfoDay
                    {
                        DayDate = priorToTodayDayDate,
                        DayText = dayText,
                        BreakfastName = string.Empty,
                        LunchName = string.Empty
                    };

                    apiList.Add(item);
                }
            }

            // Adding today when it is missing guarantees an entry that the loop below marks
            // SELECTED.
            var todayDayDate = DateTime.Now.Date.ToString("yyyy-MM-dd") + "T00:00:00";
            var todayDayText = DateTime.Now.Date.ToString("ddd dd/MM");
            if (apiList.Where(s => s.DayDate == todayDayDate).FirstOrDefault() == null)
            {
                var item = new FoodInfoDay
                {
                    DayDate = todayDayDate,
                    DayText = todayDayText,
                    BreakfastName = string.Empty,
                    LunchName = string.Empty
                };

                apiList.Add(item);
            }

            // Started to make assumption that Max Day would be on the list as that's all the data source holds - so bacck to today and days from there
            var maximumDayFromApiList = apiList.Max(fl => fl.DayDate);
            // Max over strings gives the latest date, because the fixed-width "yyyy-MM-dd" prefix
            // sorts lexically in date order. The list is never empty at this point, since today
            // was just ensured.
            var parsedMaxDayTime = DateTimeOffset.Parse(maximumDayFromApiList);

            // Runs i from 1 to DaySelectorDaysAfterMax inclusive. For example, with a value of 7
            // and a latest date of today+3, it adds today+4 through today+10. No duplicate check
            // is needed because every added date lies beyond the latest one.
            for (int i = 1; i < int.Parse(Strings.DaySelectorDaysAfterMax) + 1; i++)
            {
                var parsedMaxDayTimePlusX = parsedMaxDayTime.Date.AddDays(i).ToString("yyyy-MM-dd") + "T00:00:00";
                var dayText = parsedMaxDayTime.Date.AddDays(i).ToString("ddd dd/MM");

                var item = new FoodInfoDay
                {
                    DayText = dayText,
                    DayDate = parsedMaxDayTimePlusX,
                    BreakfastName = string.Empty,
                    LunchName = string.Empty
                };

                apiList.Add(item);
            }

            // String ordering is chronological for the same fixed-width reason as Max.
            apiList = apiList
                        .OrderBy(fi => fi.DayDate)
                        .ToList();

            // Should have it right collection of 7 days prior to today, today, and 7 days after max api recordj
            foreach (var fid in apiList)
            {
                // DayText must have two space-separated parts like "ddd dd/MM", or the converters
                // index past the split result. Today's entry becomes SELECTED, earlier days OLD
                // and later days NEW.
                var dsItem = new DaySelector
                {
                    DayOnlyText = ConvertDaySelectorText(fid.DayText),
                    DateOnlyText = ConvertDaySelectorDate(fid.DayText),
                    Date = DateTime.Parse(fid.DayDate),
                    CurrentState = SetDaySelectorCurrentState(fid.DayDate, (DateTime.Parse(fid.DayDate).Date == DateTime.Now.Date)),
                    FullDateTime = fid.DayDate,
                    DayText = fid.DayText
                };

                DaySelectorList.Add(dsItem);
            }
        }

        /// <summary>
        /// Works out whether the day is selected, old or new. 
        /// </summary>
        /// <returns>The day selector current state.</returns>
        /// <param name="dayDate">Day date.</param>
        private string SetDaySelectorCurrentState(string dayDate, bool overrideSelected)
        {
            var fromApiDate = DateTime.Parse(dayDate).Date;

            if (overrideSelected)
            {
                return DAY_SELECTOR_SELECTED;
            }

            return fromApiDate < DateTime.Now.Date ? DAY_SELECTOR_OLD : DAY_SELECTOR_NEW;
        }

        /// <summary>
        /// Returns the second space-separated token, so "Tue dd/MM" yields "dd/MM".
        /// </summary>
        private string ConvertDaySelectorDate(string dayDate)
        {
            var result = dayDate.Split(" ");
            return result[1];
        }

        /// <summary>
        /// Mon, Wed and Fri shorten to one letter (M, W, F). Other days keep two letters (Tu, Th,
        /// Sa, Su) to tell Tuesday from Thursday and Saturday from Sunday. Day names come from the
        /// current culture's "ddd" format, so names outside these three always take two letters.
        /// </summary>
        private string ConvertDaySelectorText(string dayText)
        {
            string dayWordOnly = string.Empty;
            string returnVal = string.Empty;

            var result = dayText.Split(" ");
            dayWordOnly = result[0];

            if (dayWordOnly == "Mon" || dayWordOnly == "Wed" || dayWordOnly == "Fri")
            {
                returnVal = dayWordOnly.Substring(0, 1);
            }
            else
            {
                returnVal = dayWordOnly.Substring(0, 2);
            }

            return returnVal;
        }

        /// <summary>
        /// Any arrow value other than the open glyph counts as collapsed, so the next toggle
        /// reopens the selector.
        /// </summary>
        private void ToggleDaySelector()
        {
            if (DaySelectorArrow == "\uF0DE")
            {
                DaySelectorArrow = "\uF0DD";
                DaySelectorVisible = false;
            }
            else
            {
                DaySelectorArrow = "\uF0DE";
                DaySelectorVisible = true;
            }
        }

        /// <summary>
        /// 1. Set old (for current) to new or old
        /// 2. Set the selected
        /// 3. Handle day title (setDaySelectorTitle)
        /// 4. Call other collection and property populators
        /// </summary>
        /// <param name="id">Identifier.</param>
        private async void DaySelectorChosen(object id)
        {
            // The parameter is compared with DayText, so the command must pass the day's DayText
            // string.
            string dayTextChosen = Convert.ToString(id);

            var daySelectorSelected = DaySelectorList.Where(dl => dl.CurrentState == DAY_SELECTOR_SELECTED);
            // First throws if no entry is SELECTED.
            var oldSelectorSelected = daySelectorSelected.First();

            DateTime oldSelectorParsed = DateTime.Parse(oldSelectorSelected.FullDateTime);
            // The old day is demoted before the new one is promoted. When the same day is chosen
            // again, it is demoted and then set back to SELECTED, and its data reloads.
            oldSelectorSelected.CurrentState = (oldSelectorParsed.Date < DateTime.Now.Date) ? DAY_SELECTOR_OLD : DAY_SELECTOR_NEW;
            // First throws if no entry has the chosen DayText. If several share it, only the first
            // is selected.
            var newChosenDaySelector = DaySelectorList.Where(ds => ds.DayText == dayTextChosen).First();
            newChosenDaySelector.CurrentState = DAY_SELECTOR_SELECTED;

            // The title, breakfast/lunch and pools all use the new day's FullDateTime. The message
            // check runs last because it reads all of them.
            UpdateDaySelectorTitle(newChosenDaySelector.FullDateTime);
            await PopulateBreakfastAndLunch(newChosenDaySelector.FullDateTime);

            await PopulateMealsFromPools(newChosenDaySelector.FullDateTime);
            DetermineNoDeliveryMsgVisiblity();
        }

        /// <summary>
        /// Shows the message only when breakfast and lunch are both hidden and no pools came back
        /// for the day.
        /// </summary>
        private void DetermineNoDeliveryMsgVisiblity()
        {
            if (!BreakfastVisible && !LunchVisible && MyMealsFromPoolsList.Count == 0)
            {
                NoDeliveryMsgVisible = true;
            }
            else
            {
                NoDeliveryMsgVisible = false;
            }
        }

        /// <summary>
        /// Updates title with relevant details
        /// </summary>
        /// <param name="fullDateTime">Full date time.</param>
        private void UpdateDaySelectorTitle(string fullDateTime)
        {
            var fullDateParsed = DateTime.Parse(fullDateTime);

            if (fullDateParsed.Date == DateTime.Now.Date)
            {
                Title = "Today";
            }
            else if (fullDateParsed.Date == DateTime.Now.Date.AddDays(1))
            {
                Title = "Tomorrow";
            }
            else
            {
                Title = fullDateParsed.DayOfWeek.ToString();
            }
        }
        #endregion
        #region " MealsFromPools "

        /// <summary>
        /// Each pool becomes a card that defaults to "not selected". One awaited query per pool
        /// looks for a meal already picked for that type and day, and a found meal adds another
        /// awaited rating query. Cards are added one by one as each pool finishes.
        /// </summary>
        async Task PopulateMealsFromPools(string fullDateTime)
        {
            MyMealsFromPoolsList.Clear();

            // MaxNumberOfMealPoolDays is parsed from a resource string and throws if it is not an
            // integer.
            var poolsList = await _foodInfoPoolDataStore.GetAllWithQueryAsync(UserSession.UserProfile.MemberID, fullDateTime, int.Parse(Strings.MaxNumberOfMealPoolDays));

            foreach (var pl in poolsList)
            {
                var memberIdAsInt = MemberId.ToInt();
                var item = new MyMealsFromPools
                {
                    Mealtype = pl.MealType,
                    SectionTitle = StringExtensions.PluraliseMealTerm(pl.MealType),
                    ButtonCardImg = SetMealCardImg(pl.MealType),
                    ButtonText = SetMealButtonText(pl.MealType),
                    CardText = SetMealCardText(pl.MealType),
                    MealNotSelected = true,
                    MealIsSelected = false,
                    PlaceHolderMealImg = mmfpPlaceHolderMealImg,
                    MemberId = memberIdAsInt
                };

                var mealAlreadySelected = await _foodInfoPoolMealDataStore.GetOneWithQueryAsync(UserSession.UserProfile.MemberID, pl.MealType, true, true, fullDateTime);
                // When a meal is already picked, the card switches to show that meal's image, name
                // and ids, and whether it is rated.
                if (mealAlreadySelected != null)
                {
                    item.MealIsSelected = true;

                    item.MealLinkImg = mealAlreadySelected.MealsLinkImg;
                    item.MealLinkText = mealAlreadySelected.MealsName;
                    item.MealNotSelected = false;
                    item.MealIsSelected = true;
                    item.PlaceHolderMealImg = mmfpPlaceHolderMealImg;
                    item.MealId = mealAlreadySelected.MealsMealId;
                    // This overload takes the meal object, while RateDinnerCommandHandler passes a
                    // pool-meal id.
                    item.IsRated = await _mealRatingStore.IsDinnerMealRated(memberIdAsInt, mealAlreadySelected);
                    item.FoodInfoPoolMealId = mealAlreadySelected.FoodInfoPoolMealId;
                }
                MyMealsFromPoolsList.Add(item);
            }
        }

        /// <summary>
        /// Apart from the three special cases, the type gets an "s" appended, so "Soup" becomes
        /// "Soups" and "Dessert" becomes "Desserts".
        /// </summary>
        string SetMealCardText(string mealType)
        {
            switch (mealType)
            {
                case MEAL_TYPE_DINNER:
                    return "What's for dinner?";
                case MEAL_TYPE_MEAL_IN_A_BOWL:
                    return "Meals in a Bowl";
                case MEAL_TYPE_EASY_BITES:
                    return "Easy Bites";
                default:
                    return $"{mealType}s";
            }
        }

        /// <summary>
        /// Every meal type gets the same button text.
        /// </summary>
        string SetMealButtonText(string mealType)
        {
            return
                $"View";
        }

        /// <summary>
        /// Dinner and any unmatched type fall back to the placeholder image.
        /// </summary>
        string SetMealCardImg(string mealType)
        {
            switch (mealType)
            {
                case MEAL_TYPE_DINNER:
                    return mmfpPlaceHolderMealImg;
                case MEAL_TYPE_DESERT:
                    return "WhatsFor_Desserts.jpg";
                case MEAL_TYPE_LITE_MEALS:
                    return "WhatsFor_Lite_Meals.jpg";
                case MEAL_TYPE_MEAL_IN_A_BOWL:
                    return "WhatsFor_Meal_in_A_Bowl.jpg";
                case MEAL_TYPE_MINI_MEALS:
                    return "WhatsFor_Mini_Meals.jpg";
                case MEAL_TYPE_SOUPS:
                    return "WhatsFor_Soups.jpg";
                case MEAL_TYPE_EASY_BITES:
                    return "WhatsFor_Easy_Bites.jpg";
                default:
                    return mmfpPlaceHolderMealImg;
            }
        }
        #endregion

        /// <summary>
        /// Only NetworkAccess.Internet counts as online; every other state shows the offline alert.
        /// When online, it fetches an order URI carrying an auto-login token and opens it through
        /// Device.OpenUri.
        /// </summary>
        async Task OpenOrderNow()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(Strings.OfflineMode, "Please try again when you come back online", Strings.OK);
                return;
            }

            var redirectUri = await CoreServices.UserSession.GetOrderNowUriWithAutoLoginToken();
            Device.OpenUri(redirectUri);
        }

        /// <summary>
        /// The weekly download is sent today's date as "yyyy-MM-dd" without the time suffix used
        /// elsewhere. The rebuild task is stored but not awaited, so the page reappears and busy
        /// clears while the rebuild may still be running. The next OnNavigatedTo awaits it.
        /// </summary>
        async Task RefreshMyMeals()
        {
            WholePageVisible = false;
            OpenIsBusy = true;

            var timestamp = DateTime.Now.ToString("yyyy-MM-dd");

            // fresh dates, enddate, foodinfo etc in this method - it returns the days OF the week
            await UserSession.WeeklyFoodInfo(UserSession.UserProfile.MemberID, timestamp);

            _buildTask = BuildMyMealsPageAsync();

            // The title goes back to "Today" because the rebuild selects today's entry.
            Title = "Today";
            WholePageVisible = true;
            OpenIsBusy = false;
        }
    }
}
