/*
 * Code-behind for a compiled XAML page that only loads its declared markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightLossWeightPage : BasePage
    {
        public WeightLossWeightPage()
        {
            // Without this call, the controls declared in XAML are never created.
            InitializeComponent();
        }
    }
}
