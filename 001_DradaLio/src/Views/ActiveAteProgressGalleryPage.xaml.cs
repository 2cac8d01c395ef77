/*
 * Code-behind for a XAML-compiled page derived from BasePage that adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradaLio.ViewModels;
using Syncfusion.SfBusyIndicator.XForms;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAteProgressGalleryPage : BasePage
    {
        public ActiveAteProgressGalleryPage()
        {
            // Builds the controls declared in XAML, so it must run before any code uses them.
            InitializeComponent();
        }
    }
}
