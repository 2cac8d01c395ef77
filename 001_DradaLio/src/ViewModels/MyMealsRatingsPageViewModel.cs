/*
 * Lets a member rate either a pool meal or a breakfast/lunch meal with a slider, save that rating
 * locally and send it to the API. OnNavigatedTo picks the mode from whether "FoodPoolId" is among
 * the parameters, loads the TransientMealInfo stored under the matching key, fetches the meal
 * record, then looks up any earlier rating to preset the slider. RateThisMealCommand saves the
 * rating through the data store and, when online, also posts it to the API and logs an analytics
 * event. It then shows a dialog whose callback navigates back, and OnNavigatedFrom hands the
 * previous page's parameters back.
 */
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services;
using DradaLio.Services.Data;
using DradaLio.StaticExtensions;
using Plugin.FirebaseAnalytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class MyMealsRatingsPageViewModel : ViewModelBase
    {
        private readonly IFoodInfoPoolMealDataStore _foodInfoPoolMealDataStore;
        private readonly IMealRatingDataStore _mealRatingDataStore;
        private readonly IFoodInfoDayDataStore _foodInfoDayDataStore;
        /// <summary>
        /// Holds a float but is cast to int wherever it is saved or sent, so 3.7 becomes 3.
        /// </summary>
        private float _mealRatingSliderValue;
        private FoodInfoPoolMeal _poolMealToBeRated;
        private INavigationParameters _previousPageNavParams;
        /// <summary>
        /// Set only when an existing rating is found for this member and meal.
        /// </summary>
        private bool _isUpdatingExistingMealRating;
        private Task<MealRateResponse> _rateMealApiTask;
        /// <summary>
        /// True when the navigation parameters contain "FoodPoolId"; it selects the pool-meal path
        /// over the breakfast/lunch path in loading, lookup and saving.
        /// </summary>
        private bool _isRatingMeal;
        private TransientMealInfo _mealInfo;
        private FoodInfoDay _breakfastOrLunchMealToBeRated;

        public MyMealsRatingsPageViewModel(ICoreServices coreServices,
            IFoodInfoPoolMealDataStore foodInfoPoolMealDataStore,
            IMealRatingDataStore mealRatingDataStore,
            IFoodInfoDayDataStore foodInfoDayDataStore
        )
            : base(coreServices)
        {
            _foodInfoPoolMealDataStore = foodInfoPoolMealDataStore;
            _mealRatingDataStore = mealRatingDataStore;
            _foodInfoDayDataStore = foodInfoDayDataStore;
            RateThisMealCommand = new DelegateCommand(RateThisMeal);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Kept so OnNavigatedFrom can pass these parameters back to the previous page.
            _previousPageNavParams = parameters.GetValue<INavigationParameters>("PreviousPageNavParamsKey");
            IsRatingMeal = parameters.ContainsKey("FoodPoolId");
            // Both modes carry a TransientMealInfo; only the key it is stored under differs.
            var keyToUse = IsRatingMeal ? "FoodPoolId" : "BreakfastLunchMealInfo";

            // The two loads are awaited in order because the rating lookup reads MealInfo, which
            // LoadMealInfo sets.
            await LoadMealInfo(parameters, keyToUse);
            await LoadPossibleExistingRatingOrDefault();
        }

        private async Task LoadMealInfo(INavigationParameters parameters, string theyKeyToUse)
        {
            MealInfo = parameters.GetValue<TransientMealInfo>(theyKeyToUse);

            if (IsRatingMeal)
            {
                // The data store looks records up by a string key, so the numeric id is converted.
                var poolMeal = await _foodInfoPoolMealDataStore.GetOneAsync(MealInfo.FoodInfoPoolMealId.ToString());
                PoolMealToBeRated = poolMeal;
            }
            else
            {
                var breakfastLunchMeal = await _foodInfoDayDataStore.GetOneAsync(MealInfo.FoodInfoDayId.ToString());
                BreakfastOrLunchMealToBeRated = breakfastLunchMeal;
            }

            // Only one of the two records is loaded per mode, so both being null means the lookup
            // found nothing. The caller still goes on to the rating lookup afterwards.
            if (PoolMealToBeRated == null && BreakfastOrLunchMealToBeRated == null)
            {
                var timeoutParameters = new DialogParameters
                {
                    { "Message", "Unable to find meal. Tap anywhere to go back." },
                    { "Icon", "\uF06A" }
                };
                ShowDialog("MealRatedDialog", timeoutParameters, MealRatedDialogTimeoutCallback);
            }
        }

        private async Task LoadPossibleExistingRatingOrDefault()
        {
            // The lookup keys on member and meal id plus the id that matches the mode: the
            // pool-meal id or the day id.
            var possibleExistingRating = IsRatingMeal ?
                await _mealRatingDataStore.GetMealRatingForMemberAndPoolMealId(MemberId.ToInt(), MealInfo.MealId,
                    MealInfo.FoodInfoPoolMealId) :
                await _mealRatingDataStore.GetMealRatingForMemberAndBreakfastOrLunchMealId(MemberId.ToInt(),
                    MealInfo.MealId, MealInfo.FoodInfoDayId);

            if (possibleExistingRating != null)
            {
                IsUpdatingExistingMealRating = true;
            }

            // With no stored rating, the slider starts at the shared default value.
            MealRatingSliderValue = possibleExistingRating?.Rating ?? Resources.SharedConstants.DefaultMealRatingPageValue;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Forwards the stored parameters only when leaving with none of its own, so parameters
            // that are already set are never overwritten.
            if (parameters.IsNullOrEmpty() && _previousPageNavParams.IsNotNullOrEmpty())
            {
                parameters.Merge(_previousPageNavParams);
            }

            base.OnNavigatedFrom(parameters);
        }

        public ICommand RateThisMealCommand { get; }

        public bool IsRatingMeal
        {
            get => _isRatingMeal;
            set => SetProperty(ref _isRatingMeal, value);
        }

        public bool IsUpdatingExistingMealRating
        {
            get => _isUpdatingExistingMealRating;
            set => SetProperty(ref _isUpdatingExistingMealRating, value);
        }

        public FoodInfoPoolMeal PoolMealToBeRated
        {
            get => _poolMealToBeRated;
            set => SetProperty(ref _poolMealToBeRated, value);
        }

        public FoodInfoDay BreakfastOrLunchMealToBeRated
        {
            get => _breakfastOrLunchMealToBeRated;
            set => SetProperty(ref _breakfastOrLunchMealToBeRated, value);
        }

        public float MealRatingSliderValue
        {
            get => _mealRatingSliderValue;
            set => SetProperty(ref _mealRatingSliderValue, value);
        }

        public TransientMealInfo MealInfo
        {
            get => _mealInfo;
            set => SetProperty(ref _mealInfo, value);
        }

        private async void RateThisMeal()
        {
            // Holds the meal id sent to the API. It stays 0 in breakfast/lunch mode when the meal
            // type is neither Breakfast nor Lunch, and in that case nothing is saved locally.
            var finalMealID = 0;

            if (IsRatingMeal)
            {
                finalMealID = PoolMealToBeRated.MealsMealId;

                await _mealRatingDataStore.CreateOrUpdateRatingForMeal(MemberId.ToInt(),
                    PoolMealToBeRated.MealsMealId,
                    PoolMealToBeRated.FoodInfoPoolMealId,
                    (int)MealRatingSliderValue);
            }
            else
            {
                if (MealInfo.MealType == MealType.Breakfast)
                {
                    // int.Parse throws if the stored breakfast id is not numeric; the lunch branch
                    // below behaves the same.
                    finalMealID = int.Parse(BreakfastOrLunchMealToBeRated.BreakfastMealID);

                    await _mealRatingDataStore.CreateOrUpdateRatingForBreakfast(MemberId.ToInt(),
                        BreakfastOrLunchMealToBeRated,
                        (int)MealRatingSliderValue
                    );
                }
                else if (MealInfo.MealType == MealType.Lunch)
                {
                    finalMealID = int.Parse(BreakfastOrLunchMealToBeRated.LunchMealID);

                    await _mealRatingDataStore.CreateOrUpdateRatingForLunch(MemberId.ToInt(),
                        BreakfastOrLunchMealToBeRated,
                        (int)MealRatingSliderValue
                    );
                }
            }

            //Send to API
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var apiModel = new MealRateRequest
                {
                    AppRelease = CoreServices.UserSession.AppRelease,
                    ConnectionToken = CoreServices.UserSession.ConnectionToken,
                    MealId = finalMealID,
                    MealRating = (int)MealRatingSliderValue
                };
                // The call is awaited before logging, so the analytics event is logged only if the
                // request completes without throwing.
                var result = Api.RateMeal(apiModel);
                await result;
                LogFirebaseEvent("Meal Rating");
                var status = result.Result.ReturnCode;
            }

            // Shown after both the online and the offline path; its callback returns to the
            // previous page.
            ShowDialog("MealRatedDialog", null, MealRatedDialogTimeoutCallback);
        }

        /// <summary>
        /// Used as the callback for both dialogs on this page: it waits for _rateMealApiTask when
        /// one is set, then navigates back.
        /// </summary>
        private async void MealRatedDialogTimeoutCallback(IDialogResult obj)
        {
            if (_rateMealApiTask != null)
            {
                await Task.WhenAll(_rateMealApiTask);
            }

            await Navigation.GoBackAsync();
        }

        private void LogFirebaseEvent(string action)
        {
            // Any platform other than Android is reported as iOS.
            var deviceType = "iOS";
            if (Device.RuntimePlatform == Device.Android)
            {
                deviceType = "Android";
            }

            var firebaseEvent = new Dictionary<string, object>
            {
                ["SetUserId"] = UserSession.UserProfile.HouseHoldIDObfuscated.ToString(),
                ["Environment"] = UserSession.Environment,
                ["Action"] = action,
                ["DeviceType"] = deviceType
            };
            // Sent as a SelectContent event; the action name and the user, environment and device
            // details go in the payload.
            CrossFirebaseAnalytics.Current.LogEvent(EventName.SelectContent, firebaseEvent);
        }
    }
}
