/*
 * Code-behind for the meals page that builds the XAML-defined layout and then tunes how screen
 * readers see it. Some child elements are hidden from the accessibility tree so that their
 * containers are announced as single elements with help text.
 */
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.UI.Views;
using Syncfusion.SfBusyIndicator.XForms;
using DradaLio.Services;
using Prism.Navigation;
using DradaLio.Controls;
using FFImageLoading.Forms;

namespace DradaLio.Views
{
    public partial class MyMealsPage : BasePage
    {
        public MyMealsPage()
        {
            // This must run first, because it creates the named elements that
            // SetAutomationProperties changes.
            InitializeComponent();
            SetAutomationProperties();
        }

        void SetAutomationProperties()
        {
            // The title and arrow are hidden so a screen reader announces their shared container
            // once.
            CurrentDayTitle.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            CurrentDayToggleArrow.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            CurrentDayTitleAndToggleArrow.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            CurrentDayTitleAndToggleArrow.SetValue(AutomationProperties.HelpTextProperty, "Activate this to hide or show the days of the week.");

            RefreshButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            RefreshButton.SetValue(AutomationProperties.NameProperty, "Refresh menu button");
            RefreshButton.SetValue(AutomationProperties.HelpTextProperty, "Activate this button to refresh your menu and food data.");
            // The day selector is kept out of the accessibility tree, leaving the title container
            // as the toggle for the days.
            MyMealsDaySelectorCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            ReminderOrderNowButton.SetValue(AutomationProperties.HelpTextProperty, "Activate this to order more food.");

            RateSelectedBreakfastButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            RateSelectedLunchButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            BreakfastDisplayFrame.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            // Each meal frame stays accessible while its inner image is hidden, so the frame is
            // read without a separate image stop.
            BreakfastFrameImage.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            LunchDisplayFrame.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            LunchFrameImage.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);

            MyMealsPoolsCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        }
    }
}
