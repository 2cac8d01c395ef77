/*
 * Builds the cart page and makes its order card readable by screen readers, with a fixed name and
 * help text built from localized resource strings.
 */
using DradaLio.Resources;

using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class CartPage : BasePage
    {
        public CartPage()
        {
            InitializeComponent();

            // Places the card in the accessibility tree so screen readers can reach it and
            // announce the name and help text set below.
            OrderNowCard.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            OrderNowCard.SetValue(AutomationProperties.NameProperty, "Order Now");
            // The help text joins two localized strings with one space between them.
            OrderNowCard.SetValue(AutomationProperties.HelpTextProperty, $"{Strings.AccessibilityOrderNowCardExplanation} {Strings.AccessibilityThisOpenWebBrowser}");
        }
    }
}
