/*
 * Code-behind for the home page that, once the XAML layout loads, gives four cards accessibility
 * metadata. Each card is put in the accessible tree, named with its own displayed text and given a
 * localized help string.
 */
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradaLio.Resources;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage
    {
        public HomePage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named card fields are only assigned
            // when the XAML loads, so calling it earlier would hit null references.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            ShowMeMyMenuCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            // The card's Text is copied at construction, so the spoken name will not follow later
            // changes to the text.
            ShowMeMyMenuCard.SetValue(AutomationProperties.NameProperty, ShowMeMyMenuCard.Text);
            ShowMeMyMenuCard.SetValue(AutomationProperties.HelpTextProperty, Strings.AccessibilityShowMeMyMenuCardExplanation);

            WeightTrackingCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            WeightTrackingCard.SetValue(AutomationProperties.NameProperty, WeightTrackingCard.Text);
            WeightTrackingCard.SetValue(AutomationProperties.HelpTextProperty, Strings.AccessibilityWeightTrackingCardExplanation);

            OrderNowCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            OrderNowCard.SetValue(AutomationProperties.NameProperty, OrderNowCard.Text);
            // Unlike the other cards, this help text joins two localized strings with a single
            // space between them.
            OrderNowCard.SetValue(AutomationProperties.HelpTextProperty, $"{Strings.AccessibilityOrderNowCardExplanation} {Strings.AccessibilityThisOpenWebBrowser}");

            ContactUsCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            ContactUsCard.SetValue(AutomationProperties.NameProperty, ContactUsCard.Text);
            ContactUsCard.SetValue(AutomationProperties.HelpTextProperty, Strings.AccessibilityContactUsCardExplanation);
        }
    }
}
