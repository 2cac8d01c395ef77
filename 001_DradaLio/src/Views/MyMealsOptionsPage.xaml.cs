/*
 * Builds the meal options page from its markup, then hides the meal selection list from screen
 * readers.
 */
namespace DradaLio.Views
{
    using Xamarin.Forms;

    public partial class MyMealsOptionsPage : BasePage
    {
        public MyMealsOptionsPage()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because MealSelectionListView is only assigned once
            // the markup is loaded.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            MealSelectionListView.SetValue(Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, false);
        }
    }
}
