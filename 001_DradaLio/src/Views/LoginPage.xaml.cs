/*
 * Builds the login page from its compiled XAML, then exposes the banner, credential fields, login
 * button and busy indicator to screen readers, giving the banner a spoken name and hint.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            // Must run before the accessibility setup, because it creates the named controls that
            // SetAutomationProperties uses.
            InitializeComponent();

            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            // Login page computer display
            TelneTorLoginBanner.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            TelneTorLoginBanner.SetValue(AutomationProperties.NameProperty, "Welcome to Lite and Easy. ");
            TelneTorLoginBanner.SetValue(AutomationProperties.HelpTextProperty, "Scroll down to login.");

            // control identifiers
            UserNameInput.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            PasswordInput.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            LoginButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            BusyIndicator.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            // Copies the title's current value once, so a later change to Title does not update
            // this hint.
            BusyIndicator.SetValue(AutomationProperties.HelpTextProperty, BusyIndicator.Title);
        }
    }
}
