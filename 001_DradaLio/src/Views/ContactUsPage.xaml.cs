/*
 * Loads the contact page's XAML, then sets accessibility flags so screen readers reach the spiel
 * label but skip the collection view.
 */
using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class ContactUsPage : BasePage
    {
        public ContactUsPage()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the named controls used here.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            ContactUsSpielLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            ContactUsCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        }
    }
}
