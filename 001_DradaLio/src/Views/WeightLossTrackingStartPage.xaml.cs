/*
 * Code-behind for a BasePage whose layout comes only from its compiled XAML.
 */
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightLossTrackingStartPageView : BasePage
    {
        public WeightLossTrackingStartPageView()
        {
            // Named XAML controls stay null until this runs.
            InitializeComponent();
        }
    }
}
