/*
 * Backs the home screen with six commands that open notifications, three workout areas, an FAQ
 * page and a blog page, and it sizes its cards from the display height when constructed. The three
 * workout commands share one path: they flag a recent level-up or redo in Preferences, ask the
 * movement program service whether the member's activate questions are answered, push the
 * questions page modally when they are not, and then navigate to the destination. OnNavigatedTo
 * lets other pages route back through here, either to reopen the questions page or to forward to
 * the page named in ReturnPageForQuestion. The persisted HasModalNavigationBeenInitiated
 * preference, once set, stops the questions prompt from appearing again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DradaLio.Models;
using DradaLio.Resources;
using DradaLio.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class ActiveAteHomePageViewModel : ViewModelBase
    {
        private readonly string _memberName;
        /// <summary>
        /// Reports whether the current member has completed the activate questions; only
        /// HomePgAreActivateQuestionsUnAnsweredAsync uses it.
        /// </summary>
        protected readonly IMovementProgramService _movementProgramService;
        /// <summary>
        /// Backing field for ActiveAteHomeCardHeight, holding a XAML length string such as "120"
        /// rather than a number.
        /// </summary>
        public string _activeAteHomeCardHeight;
        public string _activeAteCardGridHeight;

        public string Greetings { get; }
        public ICommand OpenNotificationsCommand { get; }
        public ICommand OpenMovementProgramsCommand { get; }
        public ICommand OpenMicrowaveMovesCommand { get; }
        public ICommand OpenStretchesCommand { get; }
        public ICommand OpenFAQCommand { get; }
        public ICommand OpenLiteBitesCommand { get; }

        public ActiveAteHomePageViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService)
            : base(coreServices)
        {
            _movementProgramService = movementProgramService;

            // Each command passes its handler to the base class's ExecuteTaskInLockAsync instead
            // of running it directly; because DelegateCommand takes an Action, these async lambdas
            // become async void.
            OpenNotificationsCommand = new DelegateCommand(async () =>
            {
                await ExecuteTaskInLockAsync(() => OpenNotifications());
            });

            OpenMovementProgramsCommand = new DelegateCommand(async () =>
            {
                await ExecuteTaskInLockAsync(() => OpenMovementPrograms());
            });

            OpenMicrowaveMovesCommand = new DelegateCommand(async () =>
            {
                await ExecuteTaskInLockAsync(() => OpenMicrowaveMoves());
            });

            OpenStretchesCommand = new DelegateCommand(async () =>
            {
                await ExecuteTaskInLockAsync(() => OpenStretches());
            });

            OpenFAQCommand = new DelegateCommand(async () =>
            {
                await ExecuteTaskInLockAsync(() => OpenFAQs());
            });

            OpenLiteBitesCommand = new DelegateCommand(async () =>
            {
                await ExecuteTaskInLockAsync(() => OpenLiteBites());
            });

            Greetings = "Let's move";
            // Sizes are chosen once per view model instance, so a later display change does not
            // recompute them.
            PhoneSizeChanges();
        }


        private void PhoneSizeChanges()
        {
            try
            {
                // MainDisplayInfo.Height is in physical pixels, so a 1334-pixel-tall screen gets
                // 100 and "Auto", while a 2436-pixel one gets 120 and "*", which is star sizing in
                // a Forms grid definition.
                if (DeviceDisplay.MainDisplayInfo.Height > 1350)
                {
                    ActiveAteHomeCardHeight = "120";
                    ActiveAteCardGridHeight = "*";
                }
                else
                {
                    ActiveAteHomeCardHeight = "100";
                    ActiveAteCardGridHeight = "Auto";
                }
            }
            catch (Exception ex)
            {
                // If the display query throws, the exception is only logged and both heights stay
                // null.
                Logger.LogException(ex);
            }
        }

        public string ActiveAteHomeCardHeight
        {
            get => _activeAteHomeCardHeight;
            set
            {
                SetProperty(ref _activeAteHomeCardHeight, value);
            }
        }

        public string ActiveAteCardGridHeight
        {
            get => _activeAteCardGridHeight;
            set
            {
                SetProperty(ref _activeAteCardGridHeight, value);
            }
        }

        /// <summary>
        /// With NavigateToQuestionsTab it opens the questions page and passes on the return page,
        /// defaulting to MovementProgramPage; with only ReturnPageForQuestion it goes straight to
        /// that page; with neither key it does nothing beyond the base call.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey("NavigateToQuestionsTab"))
            {
                var navigationParams = new NavigationParameters();
                if (parameters.ContainsKey("ReturnPageForQuestion"))
                    navigationParams.Add("ReturnPageForQuestion", parameters["ReturnPageForQuestion"].ToString());
                else
                    navigationParams.Add("ReturnPageForQuestion", "MovementProgramPage");

                // The third argument true selects modal navigation in Prism's NavigateAsync
                // overload.
                await Navigation.NavigateAsync("ActiveAteQuestionsPage", navigationParams, true);
            }
            else if (parameters.ContainsKey("ReturnPageForQuestion"))
            {
                await Navigation.NavigateAsync(parameters["ReturnPageForQuestion"].ToString());
            }
        }

        private async Task<INavigationResult> OpenMovementPrograms()
        {
            // Runs before the questions check, so the from-home flag is set even when the
            // questions page comes first.
            HandleRecentLevelUpOrRedoNavigationStuff();

            // When questions are pending, the questions page is pushed modally with this page as
            // its return target, and the navigation to MovementProgramPage below still runs
            // afterwards.
            if (await HomePgAreActivateQuestionsUnAnsweredAsync())
            {
                var navigationParams = new NavigationParameters();
                navigationParams.Add("ReturnPageForQuestion", "MovementProgramPage");

                await Navigation.NavigateAsync("ActiveAteQuestionsPage", navigationParams, true);
            }

            return await Navigation.NavigateAsync("MovementProgramPage");
        }


        /// <summary>
        /// Same sequence as OpenMovementPrograms, with MicrowaveMovesWorkoutListPage as both return
        /// page and destination.
        /// </summary>
        private async Task<INavigationResult> OpenMicrowaveMoves()
        {
            HandleRecentLevelUpOrRedoNavigationStuff();

            if (await HomePgAreActivateQuestionsUnAnsweredAsync())
            {
                var navigationParams = new NavigationParameters();
                navigationParams.Add("ReturnPageForQuestion", "MicrowaveMovesWorkoutListPage");

                await Navigation.NavigateAsync("ActiveAteQuestionsPage", navigationParams, true);
            }

            return await Navigation.NavigateAsync("MicrowaveMovesWorkoutListPage");
        }

        /// <summary>
        /// Same sequence as OpenMovementPrograms, with StretchesWorkoutListPage as both return page
        /// and destination.
        /// </summary>
        private async Task<INavigationResult> OpenStretches()
        {
            HandleRecentLevelUpOrRedoNavigationStuff();

            if (await HomePgAreActivateQuestionsUnAnsweredAsync())
            {
                var navigationParams = new NavigationParameters();
                navigationParams.Add("ReturnPageForQuestion", "StretchesWorkoutListPage");

                await Navigation.NavigateAsync("ActiveAteQuestionsPage", navigationParams, true);
            }

            return await Navigation.NavigateAsync("StretchesWorkoutListPage");
        }

        /// <summary>
        /// Copies a true RecentLevelUpOrRedo preference into RecentLevelUpOrRedoFromHome; when the
        /// key is missing or false nothing is written, so an earlier RecentLevelUpOrRedoFromHome
        /// value is left unchanged.
        /// </summary>
        private static void HandleRecentLevelUpOrRedoNavigationStuff()
        {
            // Stuff to do with level up/redo
            if (Preferences.ContainsKey("RecentLevelUpOrRedo") && Preferences.Get("RecentLevelUpOrRedo", false))
            {
                Preferences.Set("RecentLevelUpOrRedoFromHome", true);
            }
            // END OF level up/redo stuff
        }

        private async Task OpenFAQs()
        {
            // Only full internet access counts as online, so NetworkAccess values such as
            // ConstrainedInternet or Local also show the offline alert and return without opening
            // anything.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(DradaLio.Resources.Strings.OfflineMode, "Please try again when you come back online", DradaLio.Resources.Strings.OK);
                return;
            }

            var url = "https://www.mealplanner.example/jump-start-faqs/";
            // Device.OpenUri hands the address to the platform, so the page opens outside the app.
            Device.OpenUri(new Uri(url));
        }

        /// <summary>
        /// Same offline check and external open as OpenFAQs, with a different address.
        /// </summary>
        private async Task OpenLiteBites()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(DradaLio.Resources.Strings.OfflineMode, "Please try again when you come back online", DradaLio.Resources.Strings.OK);
                return;
            }

            var url = "https://www.mealplanner.example/blogs/";
            Device.OpenUri(new Uri(url));
        }

        private async Task<INavigationResult> OpenNotifications()
        {
            return await Navigation.NavigateAsync("NotificationListPage");
        }

        /// <summary>
        /// Returns true only when the caller should show the questions page. Complete answers give
        /// false, and incomplete answers give false once HasModalNavigationBeenInitiated is set;
        /// otherwise it sets that flag, shows an explanatory alert and gives true. For example, a
        /// first visit with unanswered questions alerts and returns true, and a second visit
        /// returns false with no alert.
        /// </summary>
        protected async Task<bool> HomePgAreActivateQuestionsUnAnsweredAsync()
        {
            try
            {
                var isActivateQuestionsComplete = await _movementProgramService.CheckActivateQuestionsAsync(UserSession.UserProfile.MemberID, false);
                if (isActivateQuestionsComplete)
                    return false;
                
                    if (!isActivateQuestionsComplete && Preferences.Get("HasModalNavigationBeenInitiated", false))
                        return false;
                
                    // The flag is set before the alert is awaited, so a prompt that is interrupted
                    // here still counts as shown.
                    Preferences.Set("HasModalNavigationBeenInitiated", true);
                    await PageDialogs.DisplayAlertAsync(string.Empty, "Please answer the following questions so we can customise a program for you.", DradaLio.Resources.Strings.OK);
                    
                    return true;
                
            }
            catch (Exception)
            {
                // Any exception is treated as unanswered, so the caller opens the questions page;
                // an exception from the service call, for example, skips both the alert and the
                // flag.
                return true;
            }
        }
    }
}
