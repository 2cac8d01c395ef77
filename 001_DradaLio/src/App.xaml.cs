/*
 * Sets up the Prism container and the first screen. Prism calls RegisterTypes before
 * OnInitialized, so every service, page and dialog named here can be resolved by the time
 * OnInitialized resolves the meal-rating store, adds the rate-button converter, listens for the
 * notification message and navigates to the login page. Types registered as singletons give one
 * shared instance, and so one shared state, to everything that injects them; the rest are built
 * anew on each resolve. Pages are reached by their class name, which every NavigateAsync path must
 * match.
 */
using DradaLio.Converters;
using DradaLio.Services;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using DradaLio.ViewModels;
using DradaLio.Views;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio
{
    /// <summary>
    /// The Prism application: registers what the code injects and every page for navigation, and
    /// opens the login page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The platform head passes its initializer, whose own registrations are added alongside
        /// the ones below; the base constructor then runs registration and OnInitialized.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        /// <summary>
        /// Runs once at start-up, after all registrations. The override returns nothing, so it is
        /// async void and Prism does not await the navigation at its end.
        /// </summary>
        protected override async void OnInitialized()
        {
            // Must come before the navigation below, so that pages built from XAML find the
            // application's resources.
            InitializeComponent();
            // The converter is handed one store instance resolved here, not a new one per binding,
            // although the store is registered as transient below. It has to be in Resources
            // before the first page that names it as a static resource is built, which is why it
            // is added ahead of the navigation.
            Resources.Add("RateButtonTextValueConverter", new MealRateButtonTextValueConverter(Container.Resolve<IMealRatingDataStore>()));

            // A tapped push notification (MainActivity.OnNewIntent) opens the notifications list
            // over the page on screen; its back returns there.
            MessagingCenter.Subscribe<object>(this, "GoToNotificationsListPage", async sender =>
                await NavigationService.NavigateAsync("NotificationListPage", new NavigationParameters { { "IsRootPage", true } }));

            // A NavigationPage wraps LoginPage, so pages opened later are pushed onto its stack
            // and get a back button. As the first navigation, it sets the application's main page.
            await NavigationService.NavigateAsync("NavigationPage/LoginPage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The Xamarin.Essentials implementations are registered behind their interfaces, so
            // that view models and services take them by injection rather than through the static
            // API.
            containerRegistry.RegisterSingleton<IAppInfo, AppInfoImplementation>();
            containerRegistry.RegisterSingleton<IVersionTracking, VersionTrackingImplementation>();
            containerRegistry.RegisterSingleton<IFileSystem, FileSystemImplementation>();
            containerRegistry.RegisterSingleton<IBrowser, BrowserImplementation>();
            containerRegistry.RegisterSingleton<IConnectivity, ConnectivityImplementation>();

            // These are singletons, one instance per container. Any state held by the session, the
            // database connection, the API client or the notification service is therefore shared
            // by every page that injects them.
            containerRegistry.RegisterSingleton<IApplicationSettings, ApplicationSettings>();
            containerRegistry.RegisterSingleton<ILogger, Logger>();
            containerRegistry.RegisterSingleton<ILocalDatabase, LocalDatabase>();
            containerRegistry.RegisterSingleton<IApiService, ApiService>();
            containerRegistry.RegisterSingleton<IUserSession, UserSession>();
            containerRegistry.RegisterSingleton<INotificationService, NotificationService>();
            // From here on each type is transient: every resolve, including the construction of
            // each page's view model, builds a new instance. Anything these keep in fields is not
            // seen by other instances.
            containerRegistry.Register<ICoreServices, CoreServices>();
            containerRegistry.Register<ISavedLoginService, SavedLoginService>();
            containerRegistry.Register<IMemberDetailsDataService, MemberDetailsDataService>();
            containerRegistry.Register<IMovementProgramService, MovementProgramService>();
            containerRegistry.Register<IActivityTypeStrategyService, ActivityTypeStrategyService>();
            containerRegistry.Register<IPhotoService, PhotoService>();
            containerRegistry.Register<IBackgroundWeekUpdater, BackgroundWeekUpdater>();

            // This is an open generic registration. Resolving IDataRepository for any entity type
            // builds a DataRepository of that same type, so no separate line is needed for each
            // entity.
            containerRegistry.Register(typeof(IDataRepository<>), typeof(DataRepository<>));
            containerRegistry.Register<IUserProfileDataStore, UserProfileDataStore>();
            containerRegistry.Register<IMemberListDetailDataStore, MemberListDetailDataStore>();
            containerRegistry.Register<IFoodInfoDataStore, FoodInfoDataStore>();
            containerRegistry.Register<IFoodInfoDayDataStore, FoodInfoDayDataStore>();
            containerRegistry.Register<IFoodInfoPoolDataStore, FoodInfoPoolDataStore>();
            containerRegistry.Register<IFoodInfoPoolMealDataStore, FoodInfoPoolMealDataStore>();
            containerRegistry.Register<IMealRatingDataStore, MealRatingDataStore>();
            containerRegistry.Register<IActiveAteQuestionDataStore, ActiveAteQuestionDataStore>();
            containerRegistry.Register<IActiveAteAnswerDataStore, ActiveAteAnswerDataStore>();
            containerRegistry.Register<IBirthDetailDataStore, BirthDetailDataStore>();
            containerRegistry.Register<IHeightMeasurementDataStore, HeightMeasurementDataStore>();
            containerRegistry.Register<IWeightMeasurementDataStore, WeightMeasurementDataStore>();
            containerRegistry.Register<IWaistMeasurementDataStore, WaistMeasurementDataStore>();
            containerRegistry.Register<IGoalWeightMeasurementDataStore, GoalWeightMeasurementDataStore>();
            containerRegistry.Register<INoteDataStore, NoteDataStore>();
            containerRegistry.Register<IPhotoDetailDataStore, PhotoDetailDataStore>();
            containerRegistry.Register<ITrackingDetailDataStore, TrackingDetailDataStore>();
            containerRegistry.Register<IWeightLossProgressDetailDataStore, WeightLossProgressDetailDataStore>();

            // Each page is registered under its class name, the name used by paths such as
            // "NavigationPage/LoginPage" and "NotificationListPage" above. Navigating to a page
            // that is not registered here fails.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<ExtendedLoginPage>();
            containerRegistry.RegisterForNavigation<ExtendedLoginPinPage>();
            containerRegistry.RegisterForNavigation<MainPage>();
            containerRegistry.RegisterForNavigation<HomePage>();
            containerRegistry.RegisterForNavigation<MyMealsPage>();
            containerRegistry.RegisterForNavigation<MyMealsOptionsPage>();
            containerRegistry.RegisterForNavigation<ActiveAteHomePage>();
            containerRegistry.RegisterForNavigation<ActiveAteQuestionsPage>();
            containerRegistry.RegisterForNavigation<TrackingHomePage>();
            containerRegistry.RegisterForNavigation<MoreTabs>();
            containerRegistry.RegisterForNavigation<CartPage>();
            containerRegistry.RegisterForNavigation<ProfilePage>();
            containerRegistry.RegisterForNavigation<MyProfilePage>();
            containerRegistry.RegisterForNavigation<ContactUsPage>();
            containerRegistry.RegisterForNavigation<ProgressGalleryPage>();
            containerRegistry.RegisterForNavigation<ActiveAteProgressGalleryPage>();
            containerRegistry.RegisterForNavigation<ActiveAteActivityTrackerResultsPage>();
            containerRegistry.RegisterForNavigation<AddCustomActivityPage>();
            containerRegistry.RegisterForNavigation<NotificationListPage>();
            containerRegistry.RegisterForNavigation<NotificationMessagePage>();
            containerRegistry.RegisterForNavigation<MyMealsRatingsPage>();
            containerRegistry.RegisterForNavigation<WeightLossTrackingStartPageView>();
            containerRegistry.RegisterForNavigation<WeightLossHeightPage>();
            containerRegistry.RegisterForNavigation<WeightLossWeightPage>();
            containerRegistry.RegisterForNavigation<WeightLossBmiPage>();
            containerRegistry.RegisterForNavigation<WeightLossGoalWeightPage>();
            containerRegistry.RegisterForNavigation<WeightLossWaistPage>();
            containerRegistry.RegisterForNavigation<WeightLossPhotosPage>();
            containerRegistry.RegisterForNavigation<WeightLossResultsSummaryPage>();
            containerRegistry.RegisterForNavigation<WeightLossBirthPage>();
            containerRegistry.RegisterForNavigation<WeightLossResultsPage>();
            containerRegistry.RegisterForNavigation<WeightLossUpdatePage>();
            containerRegistry.RegisterForNavigation<MovementProgramPage>();
            containerRegistry.RegisterForNavigation<MovementProgramWorkoutListPage>();
            containerRegistry.RegisterForNavigation<MovementProgramWorkoutPage>();
            containerRegistry.RegisterForNavigation<WorkOutVideoPage>();
            containerRegistry.RegisterForNavigation<WorkoutCompletionPage>();
            containerRegistry.RegisterForNavigation<ImproveTrainingPage>();
            containerRegistry.RegisterForNavigation<ActivityFeedbackPage>();
            containerRegistry.RegisterForNavigation<MicrowaveMovesWorkoutListPage>();
            containerRegistry.RegisterForNavigation<StretchesWorkoutListPage>();
            containerRegistry.RegisterForNavigation<FormingHealthyHabitsPage>();
            containerRegistry.RegisterForNavigation<TermsAndConditionsPage>();

            // Each dialog is paired with its view model explicitly and is opened through Prism's
            // dialog service by the view's class name.
            containerRegistry.RegisterDialog<WelcomePageDialogView, WelcomePageDialogViewModel>();
            containerRegistry.RegisterDialog<MealRatedDialog, MealRatedDialogViewModel>();
        }
    }
}
