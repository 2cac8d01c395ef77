/*
 * Builds the profile page from its compiled XAML, then sets screen-reader visibility: name, email
 * and both subheadings are exposed, while the two list views are hidden from the accessibility
 * tree.
 */
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : BasePage
    {
        public MyProfilePage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named controls it sets are only
            // assigned there.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            NameLabel.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            EmailLabel.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            // Setting false removes the list view itself from the accessibility tree.
            MyProfilePersonalListView.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, false);
            PersonalInfoSubHeading.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
            MyProfileWeightTrackingListView.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, false);
            WeightTrackingSubHeading.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, true);
        }
    }
}
