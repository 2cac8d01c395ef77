/*
 * Page whose constructor only loads its XAML-defined layout through InitializeComponent.
 */
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    public partial class WeightLossHeightPage : DradaLio.Views.BasePage
    {
        
        public WeightLossHeightPage()
        {
            this.InitializeComponent();
        }
    }
}
