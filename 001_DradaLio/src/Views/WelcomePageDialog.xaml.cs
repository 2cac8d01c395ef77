/*
 * Builds the welcome dialog, a Xamarin.Forms frame whose elements are declared in XAML, and
 * exposes its image, message label, two cards and home link to screen readers with names and help
 * text. The constructor must create the XAML tree before setting those properties, then moves
 * focus to the image.
 */
namespace DradaLio.Views {
    using Xamarin.Forms.Xaml;
    
    
    public partial class WelcomePageDialogView : global::Xamarin.Forms.Frame {
        
        /// <summary>
        /// InitializeComponent must run first because it creates the named elements that
        /// SetAutomationProperties and Focus use.
        /// </summary>
        public WelcomePageDialogView() {
            this.InitializeComponent();
            this.SetAutomationProperties();
            // Focus comes after the accessibility setup, so the image already carries its spoken
            // name when it gets focus.
            this.WelcomeToTelneTorImage.Focus();
        }
        
        /// <summary>
        /// Each element is put into the accessibility tree so that screen readers can reach it.
        /// </summary>
        private void SetAutomationProperties()
        {
            WelcomeToTelneTorImage.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            WelcomeToTelneTorImage.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, "Welcome to the Dradalio!");

            AppWelcomeMessageLabel.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            // The two message resources are joined with one space, so "A" and "B" become "A B".
            AppWelcomeMessageLabel.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, DradaLio.Resources.Strings.AppWelcomeMessage1 + " " + DradaLio.Resources.Strings.AppWelcomeMessage2);

            ShowMeMyMenuCard.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            // Card names come from the same resources as the visible card text.
            ShowMeMyMenuCard.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, DradaLio.Resources.Strings.ShowMeMyMenuCardText);
            ShowMeMyMenuCard.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, "Activate this to go to your menu.");

            SetupWeightTrackingCard.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            SetupWeightTrackingCard.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, DradaLio.Resources.Strings.SetUpWeightTrackerCardText);
            SetupWeightTrackingCard.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, "Activate this to setup weight tracking.");

            GoToHomeLink.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            GoToHomeLink.SetValue(Xamarin.Forms.AutomationProperties.NameProperty, DradaLio.Resources.Strings.GoToHomeLinkText);
            GoToHomeLink.SetValue(Xamarin.Forms.AutomationProperties.HelpTextProperty, "Activate this to go to the home screen.");
        }
    }
}
