using DradaLio.Controls;
using DradaLio.Services;
using DradaLio.ViewModels;
using DradaLio.Views.Popups;
using FFImageLoading.Forms;
using Prism.Navigation;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyMealsPage : BasePage
    {
    }
}
