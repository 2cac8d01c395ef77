/*
 * Keeps one member's session with the remote meal service, holding a connection token, the server
 * environment and the logged-in profile, and moves data between that API and the local data
 * stores. ConnectAsync has to run first, because every later request carries ConnectionToken along
 * with the fixed AppRelease. BasicLoginAsync then saves credentials and sets UserProfile, which
 * the auto-login, notification and baseline calls and several logging paths read. Download methods
 * turn response DTOs into local rows, either merging with what is stored or replacing it, while
 * upload methods send the newest stored measurements for a member. Most failures are caught and
 * come back as a failure enum, an empty string or null.
 */
using DradaLio.Functions;
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Resources;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;

namespace DradaLio.Services
{
    /// <summary>
    /// One instance holds mutable session state (token, environment, profile) that its methods both
    /// read and overwrite, so every caller sharing the instance shares that state.
    /// </summary>
    public class UserSession:IUserSession
    {
        /// <summary>
        /// Every remote request goes through this service, and each reply carries a ReturnCode that
        /// the methods below map to their own result enums.
        /// </summary>
        readonly IApiService _apiService;
        /// <summary>
        /// Profile rows are keyed by MemberID as a string, and BasicLoginAsync inserts or updates
        /// them.
        /// </summary>
        private readonly IUserProfileDataStore _userProfileDataStore;
        /// <summary>
        /// Member list rows are keyed by Reference and upserted when a login reply reports several
        /// members.
        /// </summary>
        private readonly IMemberListDetailDataStore _memberListDetailDataStore;
        /// <summary>
        /// FoodInfo rows record that a member's plan has been imported; its days, pools and pool
        /// meals live in the stores below, linked by member id and FoodInfoPoolId.
        /// </summary>
        private readonly IFoodInfoDataStore _foodInfoDataStore;
        private readonly IActiveAteQuestionDataStore _activeAteQuestionDataStore;
        private readonly IActiveAteAnswerDataStore _activeAteAnswerDataStore;
        private readonly IFoodInfoDayDataStore _foodInfoDayDataStore;
        private readonly IFoodInfoPoolDataStore _foodInfoPoolDataStore;
        private readonly IFoodInfoPoolMealDataStore _foodInfoPoolMealDataStore;
        /// <summary>
        /// These measurement stores hold rows for many members, and the upload methods filter them
        /// by Id and take the newest by CreatedOn.
        /// </summary>
        private readonly IBirthDetailDataStore _birthDetailDataStore;
        private readonly IHeightMeasurementDataStore _heightDataStore;
        private readonly IWeightMeasurementDataStore _weightDataStore;
        private readonly IWaistMeasurementDataStore _waistDataStore;
        private readonly IGoalWeightMeasurementDataStore _goalWeightDataStore;
        private readonly INoteDataStore _noteDataStore;
        /// <summary>
        /// Receives the user name and password after a login reply with code 0 or 1.
        /// </summary>
        private readonly ISavedLoginService _savedLoginService;
        /// <summary>
        /// Used where member properties are attached to logged exceptions; some catch blocks create
        /// a new Logger instead and log without them.
        /// </summary>
        private readonly ILogger _logger;
        private readonly IApplicationSettings _settings;
        /// <summary>
        /// This prefix is joined in front of the relative image and thumbnail paths in food
        /// responses, so the stored links are absolute.
        /// </summary>
        private const string BASE_IMG_URL = "https://images.mealprovider.example/Images/";
        /// <summary>
        /// Holds the movement program weeks whose IsCurrentWeek flags UpdateActiveAteCurrentWeek
        /// rewrites.
        /// </summary>
        private readonly IDataRepository<MovementProgramWeek> _movementprogramRepository;
        /// <summary>
        /// The healthy habits table is replaced in full on each successful download.
        /// </summary>
        private readonly IDataRepository<HealthyHabit> _healthyHabitsRepository;

        /// <summary>
        /// Stays null until BasicLoginAsync succeeds; methods that read MemberID, MemberName or
        /// MemberLogin from it depend on that login having happened.
        /// </summary>
        public UserProfile UserProfile { get; private set; }

        /// <summary>
        /// ConnectionToken is only ever null, a non-blank reply value or string.Empty, so this and
        /// IsConnected give the same answer for every value it can hold here.
        /// </summary>
        public bool IsLoggedIn => !string.IsNullOrEmpty(ConnectionToken);

        public bool IsConnected => !string.IsNullOrWhiteSpace(ConnectionToken);

        /// <summary>
        /// Set by ConnectAsync from a non-blank reply and cleared to empty by a successful
        /// LogOutAsync; every request except Connect sends it.
        /// </summary>
        public string ConnectionToken { get; private set; }

        /// <summary>
        /// The server environment name from ConnectAsync; GetOrderNowUriWithAutoLoginToken checks
        /// it for the test marker to choose between the test and production ordering sites.
        /// </summary>
        public string Environment { get; private set; }

        /// <summary>
        /// Fixed in the constructor and sent as AppRelease in every API request made by this class.
        /// </summary>
        public string AppRelease { get; }

        /// <summary>
        /// The constructor only stores its dependencies and fixes AppRelease; no network or store
        /// work happens until a method is called.
        /// </summary>
        public UserSession(
            IApiService apiService, 
            IAppInfo appInfo, 
            IVersionTracking versionTracking, 
            IUserProfileDataStore userProfileDataStore, 
            IMemberListDetailDataStore memberListDetailDataStore,
            IFoodInfoDataStore foodInfoDataStore,
            IFoodInfoDayDataStore foodInfoDayDataStore,
            IActiveAteQuestionDataStore activeAteQuestionDataStore,
            IActiveAteAnswerDataStore activeAteAnswerDataStore,
            IFoodInfoPoolDataStore foodInfoPoolDataStore,
            IFoodInfoPoolMealDataStore foodInfoPoolMealDataStore,
            IBirthDetailDataStore birthDetailDataStore,
            IHeightMeasurementDataStore heightDataStore,
            IWeightMeasurementDataStore weightDataStore,
            IWaistMeasurementDataStore waistDataStore,
            IGoalWeightMeasurementDataStore goalWeightDataStore,
            INoteDataStore noteDataStore,
            ISavedLoginService savedLoginService,
            ILogger logger,
            IApplicationSettings settings,
            IDataRepository<MovementProgramWeek> movementprogramRepository,
            IDataRepository<HealthyHabit> healthyHabitsRepository)
        {
            _apiService = apiService;
            _userProfileDataStore = userProfileDataStore;
            _memberListDetailDataStore = memberListDetailDataStore;
            AppRelease = "T1";
            _foodInfoDataStore = foodInfoDataStore;
            _activeAteQuestionDataStore = activeAteQuestionDataStore;
            _activeAteAnswerDataStore = activeAteAnswerDataStore;
            _foodInfoDayDataStore = foodInfoDayDataStore;
            _foodInfoPoolDataStore = foodInfoPoolDataStore;
            _foodInfoPoolMealDataStore = foodInfoPoolMealDataStore;
            _birthDetailDataStore = birthDetailDataStore;
            _heightDataStore = heightDataStore;
            _weightDataStore = weightDataStore;
            _waistDataStore = waistDataStore;
            _goalWeightDataStore = goalWeightDataStore;
            _noteDataStore = noteDataStore;
            _savedLoginService = savedLoginService;
            _logger = logger;
            _settings = settings;
            _movementprogramRepository = movementprogramRepository;
            _healthyHabitsRepository = healthyHabitsRepository;
        }

        #region Connect
        /// <summary>
        /// Returns ConnectSucceeded at once while a token is held, so repeated calls send no
        /// request; after LogOutAsync clears the token, the next call connects again.
        /// </summary>
        public async Task<ConnectResult> ConnectAsync()
        {
            if (IsConnected) return ConnectResult.ConnectSucceeded;

            var ipAddress = string.Empty;
            // The machine's first resolved address is sent as IPAddress. Any failure falls back to
            // an empty string, including the case of no addresses, where FirstOrDefault gives null
            // and ToString throws.
            try
            {
                ipAddress = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault()
                    .ToString();
            }
            catch
            {
                ipAddress = string.Empty;
            }

            // AppAuthentication comes from the app's resource strings, and AppFormat is sent as
            // fixed text.
            var request = new ConnectRequest
            {
                AppRelease = AppRelease,
                AppAuthentication = Strings.AppAuthentication,
                AppFormat = "Future use",
                IPAddress = ipAddress
            };
            // Exceptions from the API call are not caught here and reach the caller.
            ConnectResponse response = await _apiService.Connect(request);
            // Token and Environment are overwritten only by non-blank values, so a reply without
            // them leaves the earlier values in place.
            if (!string.IsNullOrWhiteSpace(response.ConnectionToken))
            {
                ConnectionToken = response.ConnectionToken;
            }

            if (!string.IsNullOrWhiteSpace(response.Environment))
            {
                Environment = response.Environment;
            }

            // The server's return code is cast straight to ConnectResult, so the enum's numeric
            // values must match the server codes; a code with no matching member becomes an
            // unnamed enum value rather than an error.
            return (ConnectResult)response.ReturnCode;
        }


        #endregion

        /// <summary>
        /// Logs in with the current ConnectionToken, so ConnectAsync needs to have run first. It
        /// returns the mapped result together with the raw response.
        /// </summary>
        public async Task<(BasicLoginResult, BasicLoginResponse)> BasicLoginAsync(string userName, string password)
        {
            // Uses the first address the helper reports, or an empty string when it reports none.
            string ipAddress = NetworkHelper.GetIpAddressesOfCurrentInterNetworkInterfaces().FirstOrDefault() ?? string.Empty;
            var response = await _apiService.BasicLogin(new Models.Api.BasicLoginRequest
            {
                ConnectionToken = ConnectionToken,
                AppRelease=AppRelease,
                UserLogin=userName,
                UserPassword=password,
                IPAddress=ipAddress
            });

            BasicLoginResult returnCode;
            // Code -1, and any code other than 0 or 1, maps to ApplicationAuthenticationInvalid.
            // Codes 0 and 1 both save the credentials and the profile, and only 1 also stores a
            // member list.
            switch (response.ReturnCode)
            {
                case -1:
                    returnCode = BasicLoginResult.ApplicationAuthenticationInvalid;
                    break;
                case 0:
                case 1:
                    // user has login details correct
                    // save credentials
                    // save the userProfile
                    await _savedLoginService.SaveCredentialsAsync(userName, password);
                    // Credentials are saved before the profile lookup. The profile key is MemberID
                    // as a string, so member 1234 is looked up as "1234".
                    UserProfile profile = await _userProfileDataStore.GetOneAsync(response.MemberID.ToString());
                    // An existing profile keeps its other fields and only has name, contact, login
                    // and office refreshed; otherwise a new row built from the reply is added.
                    if (profile != null)
                    {
                        profile.MemberName = response.MemberName;
                        profile.MemberContact = response.MemberContact;
                        profile.MemberLogin = userName;
                        profile.OfficeId = response.OfficeId;
                        await _userProfileDataStore.UpdateAsync(profile);
                    }
                    else
                    {
                        profile = new UserProfile
                        {
                            MemberID = response.MemberID,
                            MemberName = response.MemberName,
                            MemberContact = response.MemberContact,
                            MemberLogin = userName,
                            OfficeId = response.OfficeId,
                        };
                        await _userProfileDataStore.AddAsync(profile);

                    }
                    // From here the session's UserProfile is this row, which later calls and log
                    // properties read.
                    UserProfile = profile;

                    // Only code 1 carries a member list. Each entry is upserted by Reference and
                    // appended to UserProfile.MemberList, and the result becomes
                    // SucceededMultipleMember.
                    if (response.ReturnCode == 1)
                    {
                        //save the member list details
                        foreach (var item in response.MemberList)
                        {
                            // The lookup key is Reference as a string, and an existing row has its
                            // name, reference and pin status overwritten from the reply.
                            MemberListDetails memberListDetails = await _memberListDetailDataStore.GetOneAsync(item.Reference.ToString());
                            if (memberListDetails != null)
                            {
                                memberListDetails.Name = item.Name;
                                memberListDetails.Reference = item.Reference;
                                memberListDetails.PinStatus = item.PinStatus;
                                await _memberListDetailDataStore.UpdateAsync(memberListDetails);
                            }
                            else
                            {
                                memberListDetails = new MemberListDetails { Name = item.Name, Reference = item.Reference, PinStatus = item.PinStatus };
                                await _memberListDetailDataStore.AddAsync(memberListDetails);
                            }
                            // Appends to the list the profile object already holds, whether that
                            // profile came from the store or was just created.
                            UserProfile.MemberList.Add(memberListDetails);
                        }
                        returnCode = BasicLoginResult.SucceededMultipleMember;

                    }
                    else
                    {
                        returnCode = BasicLoginResult.SucceededOnlyOneMember; // 0
                    }
                    break;
                default:
                    returnCode = BasicLoginResult.ApplicationAuthenticationInvalid;
                    break;
            }

            // Callers get the raw response beside the mapped code, so member fields from the reply
            // are available without another request.
            return (returnCode, response);
        }

        /// <summary>
        /// Only return code 0 clears the token; on any other code the session stays connected and
        /// IsLoggedIn remains true.
        /// </summary>
        public async Task<LogoutResult> LogOutAsync()
        {
            var result = await _apiService.LogOut(new LogoutRequest() { AppRelease = AppRelease, ConnectionToken = ConnectionToken });

            if (result.ReturnCode == 0)
            {
                ConnectionToken = string.Empty;
                // Awaiting Task.FromResult just yields the value, and no extra work is scheduled.
                return await Task.FromResult(LogoutResult.Succeeded);
            }
            else
            {
                // it wont log out
                return await Task.FromResult(LogoutResult.Failed);
            }
            
        }

        /// <summary>
        /// Get weeklyfoodinfo for member
        /// </summary>
        /// <param name="memberIDReference"></param>
        /// <param name="startDate">yyyyMMdd</param>
        /// <returns></returns>
        public async Task<WeeklyFoodInfoResult> WeeklyFoodInfo(int memberIDReference, string startDate)
        {
            // The whole download and merge sit in one try, so any exception (network, a null list
            // in the reply or a store failure) returns ApplicationAuthentication, the same result
            // as an authentication reject.
            try
            {
                var response = await _apiService.WeeklyFoodInfo(new WeeklyFoodInfoRequest
                {
                    ConnectionToken = ConnectionToken,
                    AppRelease = AppRelease,
                    MemberID = memberIDReference,
                    StartDate = startDate
                });

                // This starting value is always replaced, because every switch branch assigns
                // result.
                WeeklyFoodInfoResult result = WeeklyFoodInfoResult.NoCustomerLoggedIn;
                switch (response.ReturnCode)
                {
                    // Codes -2, -1 and any unlisted code map to ApplicationAuthentication; only
                    // code 0 saves data.
                    case -2:
                    case -1:
                        result = WeeklyFoodInfoResult.ApplicationAuthentication;
                        break;
                    case 0:
                        // Success is set before the merge, so it stands even when the inner try
                        // blocks further down swallow an exception; only an exception outside them
                        // reaches the outer catch.
                        result = WeeklyFoodInfoResult.Success;

                        // A stored FoodInfo row for the member, keyed by the member id as a
                        // string, chooses between merging into existing data and a first full
                        // import.
                        FoodInfo foodInfoProfile = await _foodInfoDataStore.GetOneAsync(memberIDReference.ToString());

                        if (foodInfoProfile != null)
                        {
                            // it already exists, refresh the days that have not been delivered yet
                            foreach (var day in response.FoodInfo.Days)
                            {
                                // Each received day becomes a fresh row stamped with the current
                                // local time in both modified fields, and its meal fields are
                                // filled below.
                                FoodInfoDay currentDay = new FoodInfoDay
                                {
                                    FoodInfoId = memberIDReference,
                                    DayDate = day.Date,
                                    DayText = day.Day,
                                    Delivered = day.Delivered,
                                    ReminderText = day.Reminder,
                                    ClientModifiedOn = DateTime.Now,
                                    ServerModifiedOn = DateTime.Now
                                };
                                // A missing breakfast or lunch is stored as empty strings, not
                                // nulls. Image paths get BASE_IMG_URL prepended, so a LinkImage of
                                // "a.jpg" is stored as the prefix followed by "a.jpg".
                                if (day.MealDetailsBreakfast != null)
                                {
                                    currentDay.BreakfastLinkImg = BASE_IMG_URL + day.MealDetailsBreakfast.LinkImage;
                                    currentDay.BreakfastLinkThumbnail = BASE_IMG_URL + day.MealDetailsBreakfast.LinkThumbnail;
                                    currentDay.BreakfastMealID = day.MealDetailsBreakfast.MealID.ToString();
                                    currentDay.BreakfastName = day.MealDetailsBreakfast.Description;
                                }
                                else
                                {
                                    currentDay.BreakfastLinkImg = string.Empty;
                                    currentDay.BreakfastLinkThumbnail = string.Empty;
                                    currentDay.BreakfastMealID = string.Empty;
                                    currentDay.BreakfastName = string.Empty;
                                }

                                if (day.MealDetailsLunch != null)
                                {
                                    currentDay.LunchLinkImg = BASE_IMG_URL + day.MealDetailsLunch.LinkImage;
                                    currentDay.LunchLinkThumbnail = BASE_IMG_URL + day.MealDetailsLunch.LinkThumbnail;
                                    currentDay.LunchMealID = day.MealDetailsLunch.MealID.ToString();
                                    currentDay.LunchName = day.MealDetailsLunch.Description;
                                }
                                else
                                {
                                    currentDay.LunchLinkImg = string.Empty;
                                    currentDay.LunchLinkThumbnail = string.Empty;
                                    currentDay.LunchMealID = string.Empty;
                                    currentDay.LunchName = string.Empty;
                                }

                                // Day rows are matched by member id and date.
                                var existingDay = await _foodInfoDayDataStore.
                                    GetOneWithQueryAsync(memberIDReference, day.Date);
                                if (existingDay != null)
                                {
                                    // Delivered days are frozen, and the new data for them is
                                    // dropped. An undelivered day is replaced by a delete followed
                                    // by an add, so it gets a new FoodInfoDayId.
                                    if (!existingDay.Delivered)
                                    {
                                        // delete the stale food info day
                                        await _foodInfoDayDataStore.DeleteAsync(existingDay.FoodInfoDayId.ToString());

                                        // create the new fod info days record with the newest received info
                                        await _foodInfoDayDataStore.AddAsync(currentDay);
                                    }
                                }
                                else
                                {
                                    // it doesn't exist so must be added.
                                    await _foodInfoDayDataStore.AddAsync(currentDay);
                                }
                            }

                            // Pools are matched by member, date and meal type, so one date can
                            // hold one pool per meal type.
                            foreach (var poolReceived in response.FoodInfo.Pools)
                            {
                                FoodInfoPool currentPool = new FoodInfoPool
                                {
                                    FoodInfoId = memberIDReference,
                                    Date = poolReceived.Date,
                                    Delivered = poolReceived.Delivered,
                                    ClientModifiedOn = DateTime.Now,
                                    ServerModifiedOn = DateTime.Now,
                                    MealType = poolReceived.MealType,
                                    FoodInfoPoolMeals = poolReceived.FoodInfoPoolMeals
                                };

                                // do a query to look for the particular pool
                                FoodInfoPool existingPool = await _foodInfoPoolDataStore.
                                    GetOneWithQueryAsync(memberIDReference, poolReceived.Date, poolReceived.MealType);
                                if (existingPool != null)
                                {
                                    // A delivered pool is skipped entirely, together with the
                                    // meals that came with it in the reply.
                                    if (existingPool.Delivered)
                                    {
                                        continue;
                                    }

                                    // The undelivered pool row is deleted, and its meals not yet
                                    // delivered are removed using the old pool id, before the
                                    // replacement pool is added.
                                    await _foodInfoPoolDataStore.DeleteAsync(existingPool.FoodInfoPoolId.ToString());

                                    // delete the meals of this pool that have not been delivered
                                    await _foodInfoPoolMealDataStore.DeleteAllNonDeliveredMealsWithFoodInfoPoolIdQueryAsync(existingPool.FoodInfoPoolId);

                                }
                                await _foodInfoPoolDataStore.AddAsync(currentPool);

                                // get the latest id that was created for pool item
                                var poolAssigned = await _foodInfoPoolDataStore.GetOneWithQueryAsync(currentPool.FoodInfoId, currentPool.Date, currentPool.MealType);

                                // The new pool's id is read back by querying member, date and meal
                                // type again. Each received meal then becomes a FoodInfoPoolMeal
                                // linked to that id, carrying the pool's meal type and delivered
                                // flag, so a pool with three meals yields three rows.
                                foreach (var meal in currentPool.FoodInfoPoolMeals)
                                {
                                    // MealHad, MealHadDate and AlreadyEatenDate start cleared.
                                    // Because the old undelivered meals were deleted above, any
                                    // had state recorded on them locally does not carry over.
                                    FoodInfoPoolMeal currentMeal = new FoodInfoPoolMeal
                                    {
                                        FoodInfoPoolId = poolAssigned.FoodInfoPoolId,
                                        MealsName = meal.Title,
                                        MealsDescription = meal.Description,
                                        MealsLinkImg = BASE_IMG_URL + meal.LinkImage,
                                        MealsLinkThumbnail = BASE_IMG_URL + meal.LinkThumbnail,
                                        MealsMealId = meal.MealID,
                                        MealType = currentPool.MealType,
                                        MealHad = false,
                                        MealHadDate = null,
                                        AlreadyEatenDate = null,
                                        ClientModifiedOn = DateTime.Now,
                                        ServerModifiedOn = DateTime.Now,
                                        Delivered = currentPool.Delivered,
                                        MemberId = currentPool.FoodInfoId
                                    };

                                    // update our info pool meal with the the new meal
                                    await _foodInfoPoolMealDataStore.AddAsync(currentMeal);

                                }
                            }
                        }
                        else
                        {
                            // it doesnt exist so need to save it all.
                            foodInfoProfile = new FoodInfo
                            {
                                MemberID = memberIDReference.ToString(),
                                FoodInfoDays = response.FoodInfo.Days,
                                FoodInfoPools = response.FoodInfo.Pools
                            };

                            // save the food info days for this logged in member

                            try
                            {
                                // On a first import every day is added without lookups. The try
                                // around this loop swallows any exception, so a failing day stops
                                // the remaining days, but the pools below are still attempted.
                                foreach (var day in response.FoodInfo.Days)
                                {
                                    // This is the same mapping as in the merge branch above, and a
                                    // change to one needs the same change in the other.
                                    FoodInfoDay model = new FoodInfoDay
                                    {
                                        FoodInfoId = memberIDReference,
                                        DayDate = day.Date,
                                        DayText = day.Day,
                                        Delivered = day.Delivered,
                                        ReminderText = day.Reminder,
                                        ClientModifiedOn = DateTime.Now,
                                        ServerModifiedOn = DateTime.Now
                                    };
                                    if (day.MealDetailsBreakfast != null)
                                    {
                                        model.BreakfastLinkImg = BASE_IMG_URL + day.MealDetailsBreakfast.LinkImage;
                                        model.BreakfastLinkThumbnail = BASE_IMG_URL + day.MealDetailsBreakfast.LinkThumbnail;
                                        model.BreakfastMealID = day.MealDetailsBreakfast.MealID.ToString();
                                        model.BreakfastName = day.MealDetailsBreakfast.Description;
                                    }
                                    else
                                    {
                                        model.BreakfastLinkImg = string.Empty;
                                        model.BreakfastLinkThumbnail = string.Empty;
                                        model.BreakfastMealID = string.Empty;
                                        model.BreakfastName = string.Empty;
                                    }

                                    if (day.MealDetailsLunch != null)
                                    {
                                        model.LunchLinkImg = BASE_IMG_URL + day.MealDetailsLunch.LinkImage;
                                        model.LunchLinkThumbnail = BASE_IMG_URL + day.MealDetailsLunch.LinkThumbnail;
                                        model.LunchMealID = day.MealDetailsLunch.MealID.ToString();
                                        model.LunchName = day.MealDetailsLunch.Description;
                                    }
                                    else
                                    {
                                        model.LunchLinkImg = string.Empty;
                                        model.LunchLinkThumbnail = string.Empty;
                                        model.LunchMealID = string.Empty;
                                        model.LunchName = string.Empty;
                                    }

                                    await _foodInfoDayDataStore.AddAsync(model);
                                }

                            }
                            catch (Exception)
                            {
                            }
                            // Pools and their meals are added as in the merge branch, with each
                            // new pool's id read back by member, date and meal type.
                            try
                            {
                                foreach (var pool in response.FoodInfo.Pools)
                                {
                                    FoodInfoPool model = new FoodInfoPool
                                    {
                                        FoodInfoId = memberIDReference,
                                        Date = pool.Date,
                                        Delivered = pool.Delivered,
                                        ClientModifiedOn = DateTime.Now,
                                        ServerModifiedOn = DateTime.Now,
                                        MealType = pool.MealType,
                                        FoodInfoPoolMeals = pool.FoodInfoPoolMeals

                                    };

                                    await _foodInfoPoolDataStore.AddAsync(model);

                                    // get the Id for the id that was just created
                                    var poolAssigned = await _foodInfoPoolDataStore.GetOneWithQueryAsync(model.FoodInfoId, model.Date, model.MealType);
                                    // The meals come from the DTO list carried on the pool model.
                                    foreach (var poolmeal in model.FoodInfoPoolMeals)
                                    {

                                        FoodInfoPoolMeal modelPoolMeal = new FoodInfoPoolMeal()
                                        {
                                            FoodInfoPoolId = poolAssigned.FoodInfoPoolId,
                                            MealsName = poolmeal.Title,
                                            MealsDescription = poolmeal.Description,
                                            MealsLinkImg = BASE_IMG_URL + poolmeal.LinkImage,
                                            MealsLinkThumbnail = BASE_IMG_URL + poolmeal.LinkThumbnail,
                                            MealsMealId = poolmeal.MealID,
                                            MealType = model.MealType,
                                            MealHad = false,
                                            MealHadDate = null,
                                            AlreadyEatenDate = null,
                                            ClientModifiedOn = DateTime.Now,
                                            ServerModifiedOn = DateTime.Now,
                                            Delivered = model.Delivered,
                                            MemberId = model.FoodInfoId

                                        };
                                        await _foodInfoPoolMealDataStore.AddAsync(modelPoolMeal);
                                    }
                                }
                                // The FoodInfo row goes in last, after every pool and meal. An
                                // exception earlier in this try is swallowed, which leaves the
                                // saved days and pools without a FoodInfo row while the method
                                // still returns Success.
                                await _foodInfoDataStore.AddAsync(foodInfoProfile);
                               
                            }
                            catch (Exception)
                            {
                            }
                        }

                        break;
                    default:
                        result = WeeklyFoodInfoResult.ApplicationAuthentication;
                        break;
                }
                return result;
            }
            catch (Exception)
            {
                // Any exception outside the inner try blocks ends here, and its details are not
                // logged.
                return WeeklyFoodInfoResult.ApplicationAuthentication;
            }
        }

        
        /// <summary>
        /// Downloads the regular Active Ate questions and stores them for the member only when none
        /// are stored locally. With removeOldQs true, the stored questions and answers are cleared
        /// first so the download replaces them. With it false and questions already stored, the
        /// download is discarded, yet the result is still Success.
        /// </summary>
        public async Task<ActiveAteQuestionListResult> DownloadActiveAteQuestions(int memberIDReference, bool removeOldQs)
        {
            // False selects the regular set in every store query and delete below; the end variant
            // differs mainly by passing true.
            bool isEndQsMode = false;
            try
            {
                // The request carries only the token and release, and the member id is used only
                // for local storage.
                var response = await _apiService.GetActiveAteQuestions(new ActiveAteQuestionsListRequest
                {
                    ConnectionToken = ConnectionToken,
                    AppRelease = AppRelease
                });

                ActiveAteQuestionListResult result;
                IList<ActiveAteQuestion> localQuestions = null;
                switch (response.ReturnCode)
                {
                    case -2:
                    case -1:
                        result = ActiveAteQuestionListResult.ApplicationAuthentication;
                        break;
                    case 0:
                        result = ActiveAteQuestionListResult.Success;
                        // The member's stored questions for this mode decide whether the
                        // downloaded ones are saved.
                        localQuestions = await _activeAteQuestionDataStore.GetAllAsyncWithQuery(memberIDReference, isEndQsMode);
                        if (localQuestions != null &&
                            localQuestions.Count != 0)
                        {
                            if (removeOldQs)
                            {
                                // remove old ones since new ones have arrived.
                                await _activeAteQuestionDataStore.RemoveAllActiveAteTrackingQs(memberIDReference, isEndQsMode);
                                // Answers are removed along with the questions. The reload
                                // afterwards normally comes back empty, which lets the save below
                                // run.
                                await _activeAteAnswerDataStore.RemoveAllActiveAteTrackingAs(memberIDReference, isEndQsMode);

                                //update the localQuestions
                                localQuestions = await _activeAteQuestionDataStore.GetAllAsyncWithQuery(memberIDReference, isEndQsMode);
                            }
                        }

                        if (localQuestions == null || localQuestions.Count == 0)
                        {
                            // QuestionNumber is a local running number from 1 in download order,
                            // while QuestionID keeps the server's QuestionNum; server numbers 14,
                            // 22 and 9 are stored as "1", "2" and "3".
                            int QuestionCounter = 1;

                            // save the Active Ate Tracking for this logged in member
                            foreach (var downloadedQuestion in response.Questions)
                            {
                                ActiveAteQuestion activeAteQ = new ActiveAteQuestion();

                                activeAteQ.MemberID = memberIDReference;
                                activeAteQ.ClientModifiedOn = DateTime.Now;
                                activeAteQ.ServerModifiedOn = DateTime.Now;
                                activeAteQ.QuestionID = downloadedQuestion.QuestionNum;
                                activeAteQ.QuestionNumber = QuestionCounter.ToString();
                                activeAteQ.QuestionText = downloadedQuestion.QuestionText;

                                QuestionCounter++;

                                // A question with a null Answers list is still stored, just
                                // without answers.
                                if (downloadedQuestion.Answers != null)
                                {
                                    foreach (var answer in downloadedQuestion.Answers)
                                    {
                                        ActiveAteAnswer activeAnswer =
                                            new ActiveAteAnswer
                                            {
                                                AnswerNumber = answer.AnswerID,
                                                AnswerText = answer.AnswerText,
                                                AnswerDisplay = answer.AnswerDisplay,
                                                QuestionID = downloadedQuestion.QuestionNum,
                                                MemberID = memberIDReference,
                                                HasAnswerBeenChosen = false,
                                                IsEndAnswer = false
                                            };

                                        // Answers are first collected on the question object and
                                        // then saved one by one after the question is added.
                                        activeAteQ.ActiveAteAnswerList.Add(activeAnswer);
                                    }
                                }

                                await _activeAteQuestionDataStore.AddAsync(activeAteQ);

                                // After the add, the question is read back by member, QuestionID
                                // and mode to get its stored QuestionNumber.
                                var lastQAdded = await _activeAteQuestionDataStore.GetOneWithQueryAsync(activeAteQ.MemberID, activeAteQ.QuestionID, isEndQsMode);

                                // save the answers as well
                                foreach (var ans in activeAteQ.ActiveAteAnswerList)
                                {
                                    // UniqueQuestionId takes the stored QuestionNumber as an int,
                                    // or the local counter text when the stored one is empty.
                                    // int.Parse throws on non-numeric text, which lands in the
                                    // catch below.
                                    if (string.IsNullOrEmpty(lastQAdded.QuestionNumber))
                                        ans.UniqueQuestionId = int.Parse(activeAteQ.QuestionNumber);
                                    else
                                    {
                                        ans.UniqueQuestionId = int.Parse(lastQAdded.QuestionNumber);
                                    }

                                    // Answers are deduplicated by member, question number, display
                                    // text and mode. This lookup uses the member whose questions
                                    // are being downloaded.
                                    var answer = await _activeAteAnswerDataStore
                                        .GetOneWithQueryAsync(memberIDReference,
                                        downloadedQuestion.QuestionNum.ToString(), ans.AnswerDisplay, isEndQsMode);
                                    // An answer is added unless a stored match exists with a
                                    // non-null AnswerNumber.
                                    if (answer == null || answer.AnswerNumber == null)
                                    {
                                        await _activeAteAnswerDataStore.AddAsync(ans);
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        result = ActiveAteQuestionListResult.ApplicationAuthentication;
                        break;
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception, including a null Questions list or a failed read-back, is logged
                // through a new Logger without member properties and reported as
                // ApplicationAuthentication.
                Logger logger = new Logger();
                logger.LogException(e);
                return ActiveAteQuestionListResult.ApplicationAuthentication;
            }
        }


        /// <summary>
        /// Follows the same flow as DownloadActiveAteQuestions, but for the end-of-program set. It
        /// calls GetActiveAteQuestionsEnd and stores the questions and answers with the end flags
        /// set, kept apart from the regular set by passing isEndQsMode to every store call.
        /// </summary>
        public async Task<ActiveAteQuestionListResult> DownloadActiveAteQuestionsEnd(int memberIDReference, bool removeOldQs)
        {

            // True selects the end set in every store query, delete and read-back below.
            bool isEndQsMode = true;
            try
            {
                var response = await _apiService.GetActiveAteQuestionsEnd(new ActiveAteQuestionsListRequest
                {
                    ConnectionToken = ConnectionToken,
                    AppRelease = AppRelease
                });

                ActiveAteQuestionListResult result;
                IList<ActiveAteQuestion> localQuestions = null;
                switch (response.ReturnCode)
                {
                    case -2:
                    case -1:
                        result = ActiveAteQuestionListResult.ApplicationAuthentication;
                        break;
                    case 0:
                        result = ActiveAteQuestionListResult.Success;
                        localQuestions = await _activeAteQuestionDataStore.GetAllAsyncWithQuery(memberIDReference, isEndQsMode);
                        if (localQuestions != null &&
                            localQuestions.Count != 0)
                        {
                            if (removeOldQs)
                            {
                                // remove old ones since new ones have arrived.
                                await _activeAteQuestionDataStore.RemoveAllActiveAteTrackingQs(memberIDReference, isEndQsMode);
                                await _activeAteAnswerDataStore.RemoveAllActiveAteTrackingAs(memberIDReference, isEndQsMode);

                                //update the localQuestions
                                localQuestions = await _activeAteQuestionDataStore.GetAllAsyncWithQuery(memberIDReference, isEndQsMode);
                            }
                        }

                        if (localQuestions == null || localQuestions.Count == 0)
                        {
                            int QuestionCounter = 1;

                            // save the Active Ate Tracking for this logged in member
                            foreach (var downloadedQuestion in response.Questions)
                            {
                                ActiveAteQuestion activeAteQ = new ActiveAteQuestion();

                                activeAteQ.MemberID = memberIDReference;
                                activeAteQ.ClientModifiedOn = DateTime.Now;
                                activeAteQ.ServerModifiedOn = DateTime.Now;
                                activeAteQ.QuestionID = downloadedQuestion.QuestionNum;
                                activeAteQ.QuestionNumber = QuestionCounter.ToString();
                                activeAteQ.QuestionText = downloadedQuestion.QuestionText;
                                // IsEndQuestion and IsEndAnswer mark these rows; the regular
                                // download leaves IsEndAnswer false and does not set
                                // IsEndQuestion.
                                activeAteQ.IsEndQuestion = true;

                                QuestionCounter++;

                                if (downloadedQuestion.Answers != null)
                                {

                                    foreach (var answer in downloadedQuestion.Answers)
                                    {
                                        ActiveAteAnswer activeAnswer =
                                            new ActiveAteAnswer
                                            {
                                                AnswerNumber = answer.AnswerID,
                                                AnswerText = answer.AnswerText,
                                                AnswerDisplay = answer.AnswerDisplay,
                                                QuestionID = downloadedQuestion.QuestionNum,
                                                MemberID = memberIDReference,
                                                HasAnswerBeenChosen = false,
                                                IsEndAnswer = true
                                            };

                                        activeAteQ.ActiveAteAnswerList.Add(activeAnswer);
                                    }
                                }

                                await _activeAteQuestionDataStore.AddAsync(activeAteQ);

                                var lastQAdded = await _activeAteQuestionDataStore.GetOneWithQueryAsync(activeAteQ.MemberID, activeAteQ.QuestionID, isEndQsMode);

                                // save the answers as well
                                foreach (var ans in activeAteQ.ActiveAteAnswerList)
                                {
                                    if (string.IsNullOrEmpty(lastQAdded.QuestionNumber))
                                        ans.UniqueQuestionId = int.Parse(activeAteQ.QuestionNumber);
                                    else
                                    {
                                        ans.UniqueQuestionId = int.Parse(lastQAdded.QuestionNumber);
                                    }

                                    // The duplicate check passes isEndQsMode as well, so it is
                                    // scoped to the end set, like the regular download's check is
                                    // to the regular set.
                                    var answer = await _activeAteAnswerDataStore
                                        .GetOneWithQueryAsync(memberIDReference,
                                        downloadedQuestion.QuestionNum.ToString(), ans.AnswerDisplay, isEndQsMode);
                                    if (answer == null || answer.AnswerNumber == null)
                                    {
                                        await _activeAteAnswerDataStore.AddAsync(ans);
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        result = ActiveAteQuestionListResult.ApplicationAuthentication;
                        break;
                }

                return result;
            }
            catch (Exception e)
            {
                // As in the regular download, errors are logged without member properties and
                // reported as ApplicationAuthentication.
                Logger logger = new Logger();
                logger.LogException(e);
                return ActiveAteQuestionListResult.ApplicationAuthentication;
            }
        }

        /// <summary>
        /// Sends the member's goal setup, made of the newest birth, height, weight, waist and goal
        /// weight rows for memberId by CreatedOn, plus the newest note. It returns null when any of
        /// those five is missing or anything throws, and the server's response otherwise.
        /// </summary>
        public async Task<WeightGoalSettingResponse> UploadWeightGoal(string memberId)
        {
            WeightGoalSettingResponse response = null;

            try
            {
                // get the Birth Details
                var allBirthDetails = await _birthDetailDataStore.GetAllAsync();
                // Each store is read in full and filtered in memory by Id. First throws when the
                // member has no row, which skips the upload and returns null.
                var latestBirthDetail = allBirthDetails
                    .Where(measurement => measurement.Id == memberId)
                    .OrderByDescending(measurement => measurement.CreatedOn).First();

                // get the Height Details
                var allHeightDetails = await _heightDataStore.GetAllAsync();
                var latestHeightDetail = allHeightDetails
                    .Where(measurement => measurement.Id == memberId)
                    .OrderByDescending(measurement => measurement.CreatedOn).First();

                // Get the Weight Details
                var allWeightDetails = await _weightDataStore.GetAllAsync();
                var latestWeightDetail = allWeightDetails
                    .Where(measurement => measurement.Id == memberId)
                    .OrderByDescending(measurement => measurement.CreatedOn).First();

                // get the waist Details
                var allWaistDetails = await _waistDataStore.GetAllAsync();
                var latestWaistDetail = allWaistDetails
                            .Where(measurement => measurement.Id == memberId)
                            .OrderByDescending(measurement => measurement.CreatedOn).First();

                // get the Goal Weight Detail
                var allGoalWeightDetails = await _goalWeightDataStore.GetAllAsync();
                var latestGoalWeightDetail = allGoalWeightDetails
                    .Where(measurement => measurement.Id == memberId)
                    .OrderByDescending(measurement => measurement.CreatedOn).First();

                // Get the Note
                Note lastNote = (await _noteDataStore.GetAllAsync())
                   .Where(detail => detail.Id == memberId)
                   .OrderByDescending(detail => detail.CreatedOn).FirstOrDefault();
                // The note is optional, since FirstOrDefault allows none, and an empty text is
                // sent in its place.
                if (lastNote == null)
                {
                    lastNote = new Note { Text = string.Empty };
                }

                // Reached only after every measurement has been found; the reply's ReturnCode is
                // passed back unchecked.
                response = await _apiService.UploadWeightGoal(
                    new WeightGoalSettingRequest
                    {
                        ConnectionToken = ConnectionToken,
                        AppRelease = AppRelease,
                        MemberID = memberId,
                        BirthYear = latestBirthDetail.YearOfBirth,
                        Sex = latestBirthDetail.Gender.ToString(),
                        HeightCm = latestHeightDetail.Height,
                        WeightKg = latestWeightDetail.Weight,
                        WaistCm = latestWaistDetail.Size,
                        GoalWeightKg = latestGoalWeightDetail.Weight,
                        Notes = lastNote.Text
                    });
            }
            catch (Exception e)
            {
                // Response is assigned only by the upload call itself, so every failure path
                // returns null.
                return response;
            }

            return response;
        }

        /// <summary>
        /// Works like UploadWeightGoal but sends only the newest weight, waist and note. A missing
        /// weight or waist row makes First throw, and the method returns null.
        /// </summary>
        public async Task<WeightProgressResponse> UploadWeightProgress(string memberId)
        {
            WeightProgressResponse response = null;

            try
            {

                // Get the Weight Details
                var allWeightDetails = await _weightDataStore.GetAllAsync();
                var latestWeightDetail = allWeightDetails
                    .Where(measurement => measurement.Id == memberId)
                    .OrderByDescending(measurement => measurement.CreatedOn).First();

                // get the waist Details
                var allWaistDetails = await _waistDataStore.GetAllAsync();
                var latestWaistDetail = allWaistDetails
                    .Where(measurement => measurement.Id == memberId)
                    .OrderByDescending(measurement => measurement.CreatedOn).First();

                // Get the Note
                Note lastNote = (await _noteDataStore.GetAllAsync())
                   .Where(detail => detail.Id == memberId)
                   .OrderByDescending(detail => detail.CreatedOn).FirstOrDefault();
                if (lastNote == null)
                {
                    lastNote = new Note { Text = string.Empty };
                }

                response = await _apiService.UploadWeightProgress(new WeightProgressRequest
                {
                    ConnectionToken = ConnectionToken,
                    AppRelease = AppRelease,
                    MemberID = memberId,
                    WeightKg = latestWeightDetail.Weight,
                    WaistCm = latestWaistDetail.Size,
                    Notes = lastNote.Text
                });
            }
            catch (Exception e)
            {
                return response;
            }

            return response;
        }

        /// <summary>
        /// Requests an auto-login token for the logged-in member's login name. UserProfile must be
        /// set, because both the request and the log properties read it. Returns null after logging
        /// a failure.
        /// </summary>
        protected async Task<AutoLoginResponse> GetAutoLoginToken()
        {
            try
            {
                return await _apiService.GetAutoLoginToken(new AutoLoginRequest
                {
                    AppRelease = AppRelease,
                    ConnectionToken = ConnectionToken,
                    UserLogin = UserProfile.MemberLogin
                });
            }
            catch (Exception e)
            {
                // Exceptions are logged with the member's id and name attached.
                var properties = new Dictionary<LogEventPropertyType, string>
                {
                    [LogEventPropertyType.UserId] = UserProfile.MemberID.ToString(),
                    [LogEventPropertyType.UserName] = UserProfile.MemberName
                };

                _logger.LogException(e, properties);

                return await Task.FromResult<AutoLoginResponse>(null);
            }
        }

        /// <summary>
        /// Builds the ordering site link with a fresh auto-login token added as a query parameter.
        /// </summary>
        public async Task<Uri> GetOrderNowUriWithAutoLoginToken()
        {
            var result = await GetAutoLoginToken();

            // There is no catch here, so when GetAutoLoginToken returns null, reading
            // AuthenticationToken throws a NullReferenceException to the caller.
            string authenticationToken = result.AuthenticationToken;
            // ?? binds tighter than ?:, so a null Environment, or one without the test marker,
            // gives the production URL; only a name containing Strings.Environment_TEST picks the
            // test URL.
            string orderNowUrl =
                Environment?.Contains(Strings.Environment_TEST) ?? false ?
                Strings.TestOrderingSiteLoginUrl :
                Strings.ProdOrderingSiteLoginUrl;

            // The token joins with '?' when the base URL has no query yet and with '&' when it has
            // one, so "/login" becomes "/login?authenticationToken=abc" and "/login?x=1" becomes
            // "/login?x=1&authenticationToken=abc".
            if (!orderNowUrl.Contains('?'))
            {
                orderNowUrl += "?authenticationToken=" + authenticationToken;
            }
            else
            {
                orderNowUrl += "&authenticationToken=" + authenticationToken;
            }

            // The single-string Uri constructor expects an absolute URL and throws
            // UriFormatException on a malformed one.
            return new Uri(orderNowUrl);
        }
    

        /// <summary>
        /// Marks which of the member's movement program weeks contains today and clears the flag on
        /// the others, saving them all in one bulk update. A blank or non-numeric member number, a
        /// member with no weeks, or no week covering today each return without changes, so the old
        /// flags stay as they were.
        /// </summary>
        public async Task UpdateActiveAteCurrentWeek(string memberNumber)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(memberNumber) ||
                    !int.TryParse(memberNumber, out var memberId))
                {
                    return;
                }

                // All of the member's weeks are loaded, because each one may need its flag
                // rewritten.
                List<MovementProgramWeek> activeAteWeeks = await _movementprogramRepository.GetAllWithFilterAsync(e => e.MemberId == memberId, e => e.Id, true);

                if (!activeAteWeeks.Any())
                {
                    return;
                }

                // A week covers seven days from its TimeStamp date, day 0 through day 6 inclusive;
                // for a TimeStamp on day 10, days 10 to 16 match and day 17 does not. If weeks
                // overlap, the first one in the loaded order wins.
                MovementProgramWeek currentprogramWeek = activeAteWeeks.FirstOrDefault(b => b.TimeStamp.Date <=
                                                                                            System.DateTimeOffset.Now.Date &&
                                                                                            b.TimeStamp.AddDays(6).Date >=
                                                                                            System.DateTimeOffset.Now.Date);
                if (currentprogramWeek == null)
                {
                    return;
                }
                currentprogramWeek.IsCurrentWeek = true;

                // turnoff the one in the db
                foreach (MovementProgramWeek movementProgramWeek in activeAteWeeks.Where(e =>
                    e.Id != currentprogramWeek.Id))
                {
                    movementProgramWeek.IsCurrentWeek = false;
                }

                // Writes back every loaded week, the current one with true and the rest with
                // false.
                await _movementprogramRepository.UpdateBulkAsync(activeAteWeeks);
            }
            catch (Exception e)
            {
                // Errors are logged without member properties and not rethrown, so callers cannot
                // tell whether the update happened.
                Logger logger = new Logger();
                logger.LogException(e);
            }
        }

        /// <summary>
        /// Downloads healthy habit cards and, on code 0, replaces the whole local table with them.
        /// </summary>
        public async Task<HealthyHabitsResult> DownloadHealthyHabits()
        {
            try
            {

                HealthyHabitsResponseDto healthyHabitsResponse = await _apiService.DownloadHealthyHabits(new HealthyHabitsRequestDto(){AppRelease = AppRelease, ConnectionToken = ConnectionToken});

                if (healthyHabitsResponse.ReturnCode == 0)
                {
                    var habits = new List<HealthyHabit>();
                    // Only the name, description, card image and card link of each DTO are kept.
                    foreach (var hh in healthyHabitsResponse.HealthyHabits)
                    {
                        HealthyHabit habit = new HealthyHabit
                        {
                            Name = hh.Name,
                            Description = hh.Description,
                            CardImage = hh.CardImage,
                            CardLink = hh.CardLink
                        };

                        habits.Add(habit);
                    }

                    // A delete-all followed by a bulk insert makes the table mirror the latest
                    // download, with no matching or merging of rows.
                    await _healthyHabitsRepository.DeleteAllAsync();
                    await _healthyHabitsRepository.InsertBulkAsync(habits);
                }

                // Code 0 maps to Success, -1 to ApplicationAuthenticationInvalid and any other
                // code to NoActiveAteTrackingBeFound; for non-zero codes the table is left
                // untouched.
                if (healthyHabitsResponse.ReturnCode == 0)
                {
                    return HealthyHabitsResult.Success;
                }

                if (healthyHabitsResponse.ReturnCode == -1)
                {
                    return HealthyHabitsResult.ApplicationAuthenticationInvalid;
                }

                return HealthyHabitsResult.NoActiveAteTrackingBeFound;
            }
            catch (Exception e)
            {
                // Logging here reads UserProfile, so this catch relies on a login having happened.
                var properties = new Dictionary<LogEventPropertyType, string>
                {
                    [LogEventPropertyType.UserId] = UserProfile.MemberID.ToString(),
                    [LogEventPropertyType.UserName] = UserProfile.MemberName
                };

                _logger.LogException(e, properties);

                return HealthyHabitsResult.ApplicationAuthenticationInvalid;
            }
        }
        /// <summary>
        /// Fetches notifications for UserProfile's member. The raw response comes back without a
        /// ReturnCode check, and null after a logged exception.
        /// </summary>
        public async Task<CustomerNotificationResponse> DownloadNotifications()
        {
            try
            {
                return await _apiService.DownloadNotifications(new CustomerNotificationRequest
                {
                    AppRelease = AppRelease,
                    ConnectionToken = ConnectionToken,
                    MemberID = UserProfile.MemberID.ToString()
                });
            }
            catch (Exception e)
            {
                _logger.LogException(e, GetUserLogProperties());
                return null;
            }
        }

        /// <summary>
        /// Follows the same pattern for the member's weight baseline, so callers must check both
        /// for null and for the response's own return code.
        /// </summary>
        public async Task<WeightRetrieveResponse> DownloadWeightBaseline()
        {
            try
            {
                return await _apiService.DownloadWeightBaseline(new WeightRetrieveRequest
                {
                    AppRelease = AppRelease,
                    ConnectionToken = ConnectionToken,
                    MemberID = UserProfile.MemberID.ToString()
                });
            }
            catch (Exception e)
            {
                _logger.LogException(e, GetUserLogProperties());
                return null;
            }
        }

        /// <summary>
        /// The member's id and name for exception logs; reads UserProfile, so it needs a login.
        /// </summary>
        private Dictionary<LogEventPropertyType, string> GetUserLogProperties() => new Dictionary<LogEventPropertyType, string>
        {
            [LogEventPropertyType.UserId] = UserProfile.MemberID.ToString(),
            [LogEventPropertyType.UserName] = UserProfile.MemberName
        };

        /// <summary>
        /// Returns the disclaimer text for the given location when the code is 0. Any other code or
        /// an exception yields string.Empty, so callers see no difference between an empty
        /// disclaimer and a failure.
        /// </summary>
        public async Task<string> GetDisclaimerText(string disclaimerLocation)
        {
            try
            {
                DisclaimerResponse disclaimerResponse = await _apiService.GetDisclaimer(new DisclaimerRequest
                {
                    ConnectionToken =  ConnectionToken,
                    AppRelease = AppRelease,
                    DisclaimerLocation = disclaimerLocation
                });

                string disclaimerText = string.Empty;

                if (disclaimerResponse.ReturnCode == 0)
                {
                    disclaimerText = disclaimerResponse.DisclaimerText;
                }

                return disclaimerText;
            }
            catch (Exception e)
            {
                Logger logger = new Logger();
                logger.LogException(e);
                return string.Empty;
            }
        }
    }
}
