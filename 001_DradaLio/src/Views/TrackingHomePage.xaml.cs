/*
 * Builds the tracking home page from its XAML and exposes its two cards to screen readers, each
 * named after its displayed text and given a localized help explanation.
 */
using DradaLio.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackingHomePage : BasePage
    {
        public TrackingHomePage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the card fields are only assigned once the
            // XAML has loaded.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            ActiveAteCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            // The accessible name is the card's text at construction time and does not follow
            // later text changes.
            ActiveAteCard.SetValue(AutomationProperties.NameProperty, ActiveAteCard.Text);
            ActiveAteCard.SetValue(AutomationProperties.HelpTextProperty, Strings.AccessibilityActiveAteCardCardExplanation);
            WeightTrackingCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            WeightTrackingCard.SetValue(AutomationProperties.NameProperty, WeightTrackingCard.Text);
            WeightTrackingCard.SetValue(AutomationProperties.HelpTextProperty, Strings.AccessibilityWeightTrackingCardExplanation);
        }
    }
}
