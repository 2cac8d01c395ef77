/*
 * Rotates the page's Gauge element to follow the view model's GaugeAngle. When a
 * WeightLossBmiPageViewModel becomes the binding context, the page subscribes to its property
 * changes, and each GaugeAngle change updates the gauge's existing rotation transform.
 */
using DradaLio.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DradaLio.Views
{
    public partial class WeightLossBmiPage : BasePage
    {
        private WeightLossBmiPageViewModel viewModel;

        public WeightLossBmiPage()
        {
            InitializeComponent();
            BindingContextChanged += BindingContextChangeHandler;
        }

        private void BindingContextChangeHandler(object sender, System.EventArgs e)
        {
            // Any other binding context type gives null here, so no subscription is made.
            viewModel = BindingContext as WeightLossBmiPageViewModel;

            if (viewModel is null)
            {
                return;
            }

            viewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (viewModel is null || e.PropertyName != nameof(WeightLossBmiPageViewModel.GaugeAngle))
            {
                return;
            }

            // The cast throws if Gauge's RenderTransform is not a CompositeTransform.
            var transform = (CompositeTransform)Gauge.RenderTransform;
            transform.Rotation = viewModel.GaugeAngle;
        }
    }
}
