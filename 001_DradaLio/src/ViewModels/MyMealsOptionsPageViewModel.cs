/*
 * Drives a meal-options page for one meal type and date. It lists a member's pool meals split into
 * those still available and those marked as had, and lets the user select, mark, unmark or rate a
 * meal. Each change is written back through the pool meal store, after which the lists are rebuilt
 * or the page navigates back. The meal type and date come from the navigation parameters first
 * received, which are kept for later visits and handed on when leaving. Two arrow values and
 * visibility flags let each list section be expanded or collapsed.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Prism.Commands;
using Prism.Navigation;

namespace DradaLio.ViewModels
{
    public class MyMealsOptionsPageViewModel : ViewModelBase
    {
        private readonly IFoodInfoPoolMealDataStore _foodInfoPoolMealDataStore;
        private readonly IMealRatingDataStore _mealRatingStore;
        private string _mealsAvailArrow;
        private string _mealsHadArrow;
        private bool _mealsHadVisible;
        private bool _mealsAvailVisible;
        public string _mealtypeTitle = "Meals";
        private bool _mealChoicesEnabled;
        private bool _mealRatingVisible;
        public string CurrentFullDateTime = string.Empty;
        public string CurrentMealType = string.Empty;
        private FoodInfoDay _currentFoodInfoDay;
        /// <summary>
        /// The first parameters the page receives, reused on every later visit so that mealType and
        /// currentFullDate stay fixed.
        /// </summary>
        private INavigationParameters _retainedNavigationParameters;

        public ICommand ToggleMealsAvailableCommand { get; }
        public ICommand ToggleMealsHadCommand { get; }
        public string MealsAvailArrow
        {
            get => _mealsAvailArrow;
            set => SetProperty(ref _mealsAvailArrow, value);
        }
        public string MealsHadArrow
        {
            get => _mealsHadArrow;
            set => SetProperty(ref _mealsHadArrow, value);
        }
        public bool MealsAvailVisible
        {
            get => _mealsAvailVisible;
            set => SetProperty(ref _mealsAvailVisible, value);
        }
        public bool MealsHadVisible
        {
            get => _mealsHadVisible;
            set => SetProperty(ref _mealsHadVisible, value);
        }
           
        public bool MealChoicesEnabled
        {
            get => _mealChoicesEnabled;
            set => SetProperty(ref _mealChoicesEnabled, value);
        }

        public bool MealRatingVisible
        {
            get => _mealRatingVisible;
            set => SetProperty(ref _mealRatingVisible, value);
        }

       public FoodInfoDay CurrentFoodInfoDay
        {
            get => _currentFoodInfoDay;
            set => SetProperty(ref _currentFoodInfoDay, value);
        }
        

        public ICommand RateMealCommand { get; }
        
        /// <summary>
        /// Starts with the available section expanded and the had section collapsed, each arrow set
        /// to match its state for the toggles.
        /// </summary>
        public MyMealsOptionsPageViewModel(ICoreServices coreServices,
            IFoodInfoPoolMealDataStore foodInfoPoolMealDataStore, 
            IMealRatingDataStore mealRatingStore) : base(coreServices)
        {

            SelectMealCommand = new DelegateCommand<object>(OnSelectMealCommandHandler);
            HadMealCommand = new DelegateCommand<object>(OnHadMealCommandHandler);
            UndoHadMealCommand = new DelegateCommand<object>(OnUndoHadMealCommandHandler);

            _foodInfoPoolMealDataStore = foodInfoPoolMealDataStore;
            _mealRatingStore = mealRatingStore;

            ToggleMealsAvailableCommand = new DelegateCommand(() => { ToggleMealsAvailable(); });
            ToggleMealsHadCommand = new DelegateCommand(() => { ToggleMealsHad(); });

            MealsAvailArrow = "\uF0DE";
            MealsAvailVisible = true;

            MealsHadArrow =  "\uF0DD";
            MealsHadVisible = false;

            MealChoicesEnabled = true;

            RateMealCommand = new DelegateCommand<object>(RateMealCommandHandler);
            MealRatingVisible = true;
        }

        /// <summary>
        /// The command parameter must be a boxed int, or the cast throws InvalidCastException; its
        /// string form is used as the store key.
        /// </summary>
        private async void RateMealCommandHandler(object obj)
        {
            var foodInfoMealPoolId = (int)obj;
            
            var poolMeal = await _foodInfoPoolMealDataStore.GetOneAsync(obj.ToString());
            
            var poolMealInfo = poolMeal.ToTransientMealInfo(MemberId.ToInt());
            
            var mealIsPreviouslyRated = await _mealRatingStore.IsDinnerMealRated(MemberId.ToInt(), foodInfoMealPoolId);

            // A meal that is already rated is left alone, with no navigation and no message.
            if (mealIsPreviouslyRated) return;
            
            // Pool meal data is turned into navigation parameters, using "FoodPoolId" as the key
            // name, for the ratings page.
            var navParams = poolMealInfo.ToNavParams<NavigationParameters>("FoodPoolId");
                    
            await Navigation.NavigateAsync("MyMealsRatingsPage", navParams);
        }

        /// <summary>
        /// Flips the had section between its two arrow values, showing the list only while the
        /// arrow holds the expanded value.
        /// </summary>
        private void ToggleMealsHad()
        {
            if (MealsHadArrow == "\uF0DE")
            {
                MealsHadArrow = "\uF0DD";
                MealsHadVisible = false;
            }
            else
            {
                MealsHadArrow = "\uF0DE";
                MealsHadVisible = true;
            }
        }

        private void ToggleMealsAvailable()
        {
            // When meal choices are disabled, the available list is forced visible and its arrow
            // is left unchanged.
            if (!MealChoicesEnabled)
            {
                MealsAvailVisible = true;
                return;
            }

            if (MealsAvailArrow == "\uF0DE")
            {
                MealsAvailArrow = "\uF0DD";
                MealsAvailVisible = false;
            }
            else
            {
                MealsAvailArrow = "\uF0DE";
                MealsAvailVisible = true;
            }
        }

        public ObservableCollection<MealCandidate> MealCandidates { get; } = new ObservableCollection<MealCandidate>();
        public ObservableCollection<MealCandidate> MealsHadCandidates { get; } = new ObservableCollection<MealCandidate>();

        public string MealtypeTitle
        {
            get => _mealtypeTitle;
            set => SetProperty(ref _mealtypeTitle, value);
        }
        /// <summary>
        /// Puts the retained parameters into the outgoing ones under "PreviousPageNavParamsKey",
        /// through AddIfNonExistent.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.AddIfNonExistent("PreviousPageNavParamsKey", _retainedNavigationParameters);
            base.OnNavigatedFrom(parameters);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // ??= keeps only the first non-null parameters, so parameters passed back from a child
            // page do not replace the meal type or date.
            _retainedNavigationParameters ??= parameters;

            CurrentMealType = _retainedNavigationParameters.GetValue<string>("mealType");
            CurrentFullDateTime = _retainedNavigationParameters.GetValue<string>("currentFullDate");

            // The title comes from the meal type string, so a null mealType would fail here before
            // the lists load.
            MealtypeTitle = CurrentMealType.PluraliseMealTerm();

            // The lists are loaded before the base handler runs, and the base call waits for the
            // load to finish.
            await PopulateMealCandidates(CurrentMealType, CurrentFullDateTime);

            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Makes the given meal the one had on the current date, then returns to the previous page
        /// with its id as "FoodPoolId".
        /// </summary>
        public async void OnSelectMealCommandHandler(object mealUniqueId)
        {
            if (mealUniqueId == null)
                throw new ArgumentNullException(nameof(mealUniqueId));
            
            var navArgs = new NavigationParameters {{ "FoodPoolId", mealUniqueId }};
            
            // Looks up the meal the store currently returns for this member, meal type and date,
            // so its had flag and date can be cleared first.
            var current = await _foodInfoPoolMealDataStore.GetOneWithQueryAsync(
                UserSession.UserProfile.MemberID, CurrentMealType,
                true, true, CurrentFullDateTime);

            if (current != null)
            {
                current.MealHad = false;
                current.MealHadDate = null;
                await _foodInfoPoolMealDataStore.UpdateAsync(current);
            }

            // The chosen meal is fetched after the earlier update. If it is the same record that
            // was just cleared, it is therefore marked again rather than left cleared.
            var foodInfoDayToUpdate = await _foodInfoPoolMealDataStore.GetOneAsync(mealUniqueId.ToString());

            foodInfoDayToUpdate.MealHad = true;
            foodInfoDayToUpdate.MealHadDate = CurrentFullDateTime;

            await _foodInfoPoolMealDataStore.UpdateAsync(foodInfoDayToUpdate);

            await Navigation.GoBackAsync(navArgs);
        }

        public ICommand SelectMealCommand { get; }
        public ICommand HadMealCommand { get; }
        
        /// <summary>
        /// Marks a meal as had but sets AlreadyEatenDate, not MealHadDate. The page stays open and
        /// both lists are rebuilt, so the meal moves to the had list.
        /// </summary>
        public async void OnHadMealCommandHandler(object mealUniqueId)
        {
            if (mealUniqueId == null)
                throw new ArgumentNullException(nameof(mealUniqueId));

            var foodInfoDayToUpdate = await _foodInfoPoolMealDataStore.GetOneAsync(mealUniqueId.ToString());

            foodInfoDayToUpdate.MealHad = true;
            foodInfoDayToUpdate.AlreadyEatenDate = CurrentFullDateTime;

            await _foodInfoPoolMealDataStore.UpdateAsync(foodInfoDayToUpdate);

            await PopulateMealCandidates(CurrentMealType, CurrentFullDateTime);
        }

        public ICommand UndoHadMealCommand { get; }

        /// <summary>
        /// Clears the had flag and both dates, which returns the meal to the available list when
        /// the lists are rebuilt.
        /// </summary>
        public async void OnUndoHadMealCommandHandler(object mealUniqueId)
        {
            if (mealUniqueId == null)
                throw new ArgumentNullException(nameof(mealUniqueId));

            var foodInfoDayToUpdate = await _foodInfoPoolMealDataStore.GetOneAsync(mealUniqueId.ToString());

            foodInfoDayToUpdate.MealHad = false;
            foodInfoDayToUpdate.MealHadDate = null;
            foodInfoDayToUpdate.AlreadyEatenDate = null;

            await _foodInfoPoolMealDataStore.UpdateAsync(foodInfoDayToUpdate);

            await PopulateMealCandidates(CurrentMealType, CurrentFullDateTime);
        }

        /// <summary>
        /// Rebuilds both lists from the store. Both collections are cleared before the query, so
        /// the page shows empty lists until the await finishes.
        /// </summary>
        private async Task PopulateMealCandidates(string mealtype, string currentFullDateTime)
        {
            MealCandidates.Clear();
            MealsHadCandidates.Clear();

            // The day limit is parsed from a string resource, and int.Parse throws FormatException
            // if that resource is not a whole number.
            var mealInfos = await _foodInfoPoolMealDataStore.GetAllWithQueryAsync
                (UserSession.UserProfile.MemberID, mealtype, true, currentFullDateTime, int.Parse(Strings.MaxNumberOfMealPoolDays));

            // Each meal goes into exactly one list, chosen by MealHad. Rating checks are awaited
            // one meal at a time, so the lists fill gradually.
            foreach (var mealInfo in mealInfos)
            {
                if (!mealInfo.MealHad)
                {
                    // An empty or blank description is replaced with the meal name on the fetched
                    // record itself, before it is wrapped in the custom font markup.
                    if (string.IsNullOrWhiteSpace(mealInfo.MealsDescription))
                    {
                        mealInfo.MealsDescription = mealInfo.MealsName;
                    }

                    MealCandidates.Add(new MealCandidate
                    {
                        Name = mealInfo.MealsName, Image = mealInfo.MealsLinkImg,
                        Description = HtmlHelper.SurroundWithCustomFont(mealInfo.MealsDescription,
                            "Lato-Regular.ttf"),
                        Id = mealInfo.FoodInfoPoolMealId,
                        PlaceHolderMealImg = "YourMenu.jpg",
                        IsRated = await _mealRatingStore.IsDinnerMealRated(MemberId.ToInt(), mealInfo),
                        MemberId = MemberId.ToInt(),
                        FoodInfoPoolMealId = mealInfo.FoodInfoPoolMealId,
                        MealId = mealInfo.MealsMealId
                    });
                    // Skips the had-list branch for a meal that has just been added to the
                    // available list.
                    continue;
                }

                // SelectedOnThisDate is the text "TRUE" or "FALSE" rather than a bool. For
                // example, a meal whose MealHadDate equals the page's currentFullDate gets "TRUE",
                // and one had on another date gets "FALSE".
                var selectedOnThisDate = "FALSE";

                if (mealInfo.MealHadDate == currentFullDateTime)
                {
                    selectedOnThisDate = "TRUE";
                }

                // Had meals use the thumbnail image and an empty description, unlike available
                // meals, which use the full image and a formatted description.
                MealsHadCandidates.Add(new MealCandidate
                {
                    Name = mealInfo.MealsName, Image = mealInfo.MealsLinkThumbnail, Description = string.Empty,
                    Id = mealInfo.FoodInfoPoolMealId,
                    SelectedOnThisDate = selectedOnThisDate,
                    PlaceHolderMealImg = "YourMenu.jpg",
                    IsRated = await _mealRatingStore.IsDinnerMealRated(MemberId.ToInt(), mealInfo),
                    MemberId = MemberId.ToInt(),
                    FoodInfoPoolMealId = mealInfo.FoodInfoPoolMealId,
                    MealId = mealInfo.MealsMealId
                });
            }
        }
    }
}
