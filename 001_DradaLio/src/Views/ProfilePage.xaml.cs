/*
 * Loads the profile page's layout from XAML, then hides its collection view from the accessibility
 * tree so screen readers skip it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading;
using Xamarin.Forms.Internals;
using DradaLio.ViewModels;
using DradaLio.Models;
using DradaLio.Resources;



namespace DradaLio.Views
{
    public partial class ProfilePage : BasePage
    {
        public ProfilePage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, because ProfileCollectionView exists only once the
            // XAML has loaded.
            SetAutomationProperties();
        }

        private void SetAutomationProperties()
        {
            ProfileCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        }

        
    }
}
