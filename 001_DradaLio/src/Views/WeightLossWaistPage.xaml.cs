/*
 * Code-behind for a compiled XAML page built on BasePage.
 */
using DradaLio.Extensions;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WeightLossWaistPage : BasePage
    {
		public WeightLossWaistPage()
		{
			// Named controls stay null until this builds the markup.
			InitializeComponent();
		}
    }
}
