using DradaLio.Helpers;
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.ViewModels;
using Syncfusion.Buttons.XForms;
using Syncfusion.SfGauge.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfBusyIndicator.XForms;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\ActiveAteActivityTrackerResultsPage.xaml")]
	public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {
    }
}
