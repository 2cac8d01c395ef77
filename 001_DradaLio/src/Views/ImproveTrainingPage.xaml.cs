/*
 * Code-behind for a XAML-compiled page built on BasePage, adding no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImproveTrainingPage : BasePage
    {
        public ImproveTrainingPage()
        {
            // Loads the compiled XAML, so its controls exist only after this call.
            InitializeComponent();
        }
    }
}
