/*
 * Sets up a workout results page and reports its taps to analytics. The constructor sizes and
 * styles the page's controls from Settings values, with some values depending on the platform. The
 * two tap handlers and the popup button handler each send App Center events and then queue
 * main-thread work that logs the top navigation entry's ScreenURL to Firebase as a screen,
 * followed by a Firebase event. Every handler depends on BindingContext being a ViewModelBase. The
 * tap handlers also need it to be an ActiviTrackerViewModel with a CompletedWorkout.
 */
using DradaLio.Controls;
using DradaLio.Helper;
using DradaLio.Models;
using DradaLio.Models.Enums;
using DradaLio.Services;
using DradaLio.ViewModels;
using FFImageLoading;
using FFImageLoading.Work;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.FirebaseAnalytics.Services;
using Prism.Navigation;
using Prism.Plugin.Popups;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DradaLio.Helper.Enums;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {

        /// <summary>
        /// Resolved through DependencyService on every access rather than being stored once.
        /// </summary>
        IFirebaseAnalyticsService FirebaseService1 => DependencyService.Get<IFirebaseAnalyticsService>();

        #region Constructor  
        public ActiveAteActivityTrackerResultsPage()
        {

            InitializeComponent();

            // Only non-iOS platforms get a fixed portrait orientation through CrossDevice.
            if (!Device.RuntimePlatform.Equals(Device.iOS))
            {
                this.CrossDevice.Orientation = "Portrait";
            }


            // Only the top two corners use the global radius, so the bottom edge stays square.
            ActiveAtePageBackground.CornerRadius = new CornerRadius(Settings.GlobalButtonCornerRadius, Settings.GlobalButtonCornerRadius, 0, 0);

            // iOS gets a 30-unit margin on every side of the exercise icon, and other platforms
            // get 50.
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.ExerciseIcon.Margin = new Thickness(30, 30, 30, 30);
            }
            else
            {
                this.ExerciseIcon.Margin = new Thickness(50, 50, 50, 50);
            }


            this.InfoIcon.Margin = 30;

            // The carousel fills the screen height less Settings.Margin50.
            this.MainCarousel.HeightRequest = Settings.ScreenHeight - (Settings.Margin50);

            this.ContinueButton.CornerRadius = Settings.GlobalButtonCornerRadius;
            this.ContinueButton.Scale = Settings.GlobalButtonScaleSize;
            this.ContinueButton.Text = Settings.ContinueText;
        }

        #endregion

        #region Protected Methods  
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The global corner radius is reapplied on every size allocation, so the button keeps
            // it whenever the page is laid out again.
            this.ContinueButton.CornerRadius = Settings.GlobalButtonCornerRadius;
        }
        #endregion

        public void Handle_Tapped1(object sender, EventArgs e)
        {
            try
            {
                // A failed cast or a null CompletedWorkout throws here, and the catch sends it to
                // Crashes before any Firebase call runs.
                Analytics.TrackEvent("Results Page Tap Event 1 " + ((ActiviTrackerViewModel)this.BindingContext).CompletedWorkout.ActivityTitle);
                Analytics.TrackEvent("Results Page Tap Event 1 " +((ViewModelBase)BindingContext).NavigationService.Navigations.CurrentPageName);
                FirebaseService1.LogEvent("ResultsPageSwipe1", new Dictionary<string, object>
                {
                    { "Message", "Workout name: " + ((ActiviTrackerViewModel)this.BindingContext).CompletedWorkout.ActivityTitle }
                });
                // The lambda runs later on the main thread, so the surrounding try does not wrap
                // its body.
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                                    // Reads the last entry of NavigationStack, which requires the
                                    // stack to hold at least one entry. For example, with a Count
                                    // of 3 it uses index 2.
                                    var tempurl = ((ViewModelBase)BindingContext).NavigationService.Navigations.NavigationStack[((ViewModelBase)BindingContext).NavigationService.Navigations.NavigationStack.Count - 1].ScreenURL;
                    FirebaseService1.LogScreen(tempurl);

                    // The "Workout name" parameter here carries the current page name, not the
                    // workout title.
                    var temp = ((ViewModelBase)BindingContext).NavigationService.Navigations.CurrentPageName;
                    FirebaseService1.LogEvent("ResultsPageSwipe2", new Dictionary<string, object>
                    {
                        { "Message", "Workout name " + temp }
                    });
                }));

            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Matches Handle_Tapped1, except that it sends no App Center event for the current page
        /// name. It logs the same ResultsPageSwipe1 and ResultsPageSwipe2 Firebase events.
        /// </summary>
        public void Handle_Tapped2(object sender, EventArgs e)

        {

            try
            {
                Analytics.TrackEvent("Results Page Tap Event 2 " + ((ActiviTrackerViewModel)this.BindingContext).CompletedWorkout.ActivityTitle);
                FirebaseService1.LogEvent("ResultsPageSwipe1", new Dictionary<string, object>
                {
                    { "Message", "Workout name: " + ((ActiviTrackerViewModel)this.BindingContext).CompletedWorkout.ActivityTitle }
                });
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    var tempurl = ((ViewModelBase)BindingContext).NavigationService.Navigations.NavigationStack[((ViewModelBase)BindingContext).NavigationService.Navigations.NavigationStack.Count - 1].ScreenURL;
                    FirebaseService1.LogScreen(tempurl);
                    var temp = ((ViewModelBase)BindingContext).NavigationService.Navigations.CurrentPageName;
                    FirebaseService1.LogEvent("ResultsPageSwipe2", new Dictionary<string, object>
                    {
                        { "Message", "Workout name " + temp }
                    });
                }));

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }


        }

        /// <summary>
        /// Reads no workout data, so it needs only a ViewModelBase context. It logs a single
        /// ResultsPopupButtonClick event carrying the current page name.
        /// </summary>
        private void PopupButtonClick(object sender, EventArgs e)
        {

            try


            {

                Analytics.TrackEvent("Results Page Popup Button Click");
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    var tempurl = ((ViewModelBase)BindingContext).NavigationService.Navigations.NavigationStack[((ViewModelBase)BindingContext).NavigationService.Navigations.NavigationStack.Count - 1].ScreenURL;
                    FirebaseService1.LogScreen(tempurl);
                    var temp = ((ViewModelBase)BindingContext).NavigationService.Navigations.CurrentPageName;
                    FirebaseService1.LogEvent("ResultsPopupButtonClick", new Dictionary<string, object>
                    {
                        { "Message", "Page Name " + temp }
                    });
                }));
            }

            catch (Exception ex)

            {

                Crashes.TrackError(ex);

            }

        }
    }
}
