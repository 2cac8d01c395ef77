/*
 * Builds a page with front and side photo grids and, once its XAML layout loads, gives both grids
 * localized accessibility names and help text.
 */
using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class WeightLossPhotosPage : BasePage
    {
        public WeightLossPhotosPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named grids are only assigned when
            // the XAML loads.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            // Each grid gets the same three settings; only the resource strings differ.
            FrontPhotoGrid.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            FrontPhotoGrid.SetValue(AutomationProperties.NameProperty, DradaLio.Resources.Strings.TakeFrontPhotoButtonName);
            FrontPhotoGrid.SetValue(AutomationProperties.HelpTextProperty, DradaLio.Resources.Strings.AccessibilityFrontFacingHelpText);

            SidePhotoGrid.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            SidePhotoGrid.SetValue(AutomationProperties.NameProperty, DradaLio.Resources.Strings.TakeSidePhotoButtonName);
            SidePhotoGrid.SetValue(AutomationProperties.HelpTextProperty, DradaLio.Resources.Strings.AccessibilitySideFacingPhotoHelpText);
        }
    }
}
