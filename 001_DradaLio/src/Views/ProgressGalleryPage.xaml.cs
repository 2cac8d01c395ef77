/*
 * Builds the progress gallery page from its compiled XAML, then sets which named elements screen
 * readers can reach: the photo collection view is hidden, while the busy indicator, the no-photos
 * label and the title label are exposed.
 */
using DradaLio.Converters;
using DradaLio.Controls;
using DradaLio.Resources;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressGalleryPage : BasePage
    {
        public ProgressGalleryPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named XAML elements used here are only
            // assigned during that call.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            ProgressGalleryCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
            BusyIndicator.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            NoPhotosTakenLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            ProgressGalleryTitleLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        }

    }
}
