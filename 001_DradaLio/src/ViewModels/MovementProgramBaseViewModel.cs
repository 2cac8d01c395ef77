/*
 * Shared base for the movement program screens. It keeps the program service for subclasses and
 * reruns a question check each time the page becomes the active tab. The constructor subscribes to
 * IsActiveChanged and Destroy unsubscribes, so the two form a pair. The check reads one-shot flags
 * from Xamarin.Essentials Preferences, removes the ones it acts on and may navigate away. A true
 * result tells the caller to stop loading the page.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using DradaLio.Functions;
using DradaLio.Services;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;

namespace DradaLio.ViewModels
{
    public class MovementProgramBaseViewModel : ViewModelBase
    {
        protected readonly IMovementProgramService MovementProgramService;

        public MovementProgramBaseViewModel(ICoreServices coreServices, IMovementProgramService movementProgramService) : base(coreServices)
        {
            MovementProgramService = movementProgramService;
            IsActiveChanged += OnIsActiveChanged;
        }

        public override void Destroy()
        {
            base.Destroy();
            IsActiveChanged -= OnIsActiveChanged;
        }

        /// <summary>
        /// Acts only when the page turns active. As an async void handler it discards the result,
        /// and the check logs its own errors.
        /// </summary>
        private async void OnIsActiveChanged(object sender, EventArgs e)
        {
            if (!IsActive)
            {
                return;
            }

            await AreActivateQuestionsUnAnsweredAsync();
        }

        /// <summary>
        /// Returns true after it has moved the user elsewhere. Returns false when the current page
        /// should carry on, or when an exception was logged.
        /// </summary>
        protected async Task<bool> AreActivateQuestionsUnAnsweredAsync()
        {
            try
            {
                bool chkRecentLevelUpOrRedo = false;
                bool chkRecentLevelUpOrRedoFromHome = false;
                bool recentReset = false;
                bool QuestionsTriggeredFromTrackingTab = false;

                if (Preferences.ContainsKey("RecentLevelUpOrRedo"))
                    chkRecentLevelUpOrRedo =  Preferences.Get("RecentLevelUpOrRedo", default(bool));

                // A true level-up or redo flag takes precedence and the service is never called.
                // The flag is consumed, and the home flag is removed only when it was true. The
                // user then lands on the home tab or the navigation root.
                if (chkRecentLevelUpOrRedo)
                {
                    //clear out the setting after using it
                    Preferences.Remove("RecentLevelUpOrRedo");
                    if (Preferences.ContainsKey("RecentLevelUpOrRedoFromHome"))
                        chkRecentLevelUpOrRedoFromHome = Preferences.Get("RecentLevelUpOrRedoFromHome", default(bool));

                    if (chkRecentLevelUpOrRedoFromHome)
                    {
                        Preferences.Remove("RecentLevelUpOrRedoFromHome");
                        await Navigation.SelectTabAsync("ActiveAteHomePage");
                    }
                    else
                        await Navigation.GoBackToRootAsync();
              
                    return true;
                }

                // When the service check returns true, the RecentReset flag decides. Without it
                // the method returns false and the page stays. With it, a true tracking-tab flag
                // sends the user back to the root, and otherwise the method returns false. Both
                // flags are removed once read.
                if (await MovementProgramService.CheckActivateQuestionsAsync(UserSession.UserProfile.MemberID, false))
                {
                    if (Preferences.ContainsKey("RecentReset"))
                    {
                        recentReset = Preferences.Get("RecentReset", default(bool));
                        Preferences.Remove("RecentReset");
                    }
                    if (recentReset)
                    {
                        if (Preferences.ContainsKey("QuestionsTriggeredFromTrackingTab"))
                        {
                            QuestionsTriggeredFromTrackingTab = Preferences.Get("QuestionsTriggeredFromTrackingTab", default(bool));
                            Preferences.Remove("QuestionsTriggeredFromTrackingTab");
                        }

                        if (QuestionsTriggeredFromTrackingTab)
                            await Navigation.GoBackToRootAsync();
                        else
                            return false;
                    }
                    else
                        return false; //reload questions page continues from whatever modular routine was in progress.
                }

                // Reached when the service check returns false, and also after the tracking-tab
                // case. In both cases the caller is told to stop.
                await Navigation.GoBackToRootAsync();

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Turns the view model's type name into a page name by dropping "ViewModel", then folds
        /// several pages onto one name. For example, ImproveTrainingPageViewModel gives
        /// MovementProgramPage.
        /// </summary>
        private string GetPageName()
        {
            var name = (this.GetType().Name).Replace("ViewModel", String.Empty);
            switch (name)
            {
                case "MovementProgramPage":
                case "ImproveTrainingPage":
                case "WorkoutCompletionPage":
                case "ActivityFeedbackPage":
                case "MovementProgramWorkoutListPage":
                    return "MovementProgramPage";
                // The workout and video pages take the name of whichever list page appears first
                // in this order in the current navigation URI. With no match the result is an
                // empty string.
                case "WorkOutVideoPage":
                case "MovementProgramWorkoutPage":
                    string uri = Navigation.GetNavigationUriPath();
                    if (uri.Contains("StretchesWorkoutListPage"))
                        return "StretchesWorkoutListPage";
                    else if (uri.Contains("MovementProgramWorkoutListPage"))
                        return "MovementProgramWorkoutListPage";
                    else if (uri.Contains("MicrowaveMovesWorkoutListPage"))
                        return "MicrowaveMovesWorkoutListPage";
                    else return string.Empty;
                default: return name;
            }
        }
    }
}
