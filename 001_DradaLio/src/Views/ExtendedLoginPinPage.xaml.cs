/*
 * Code-behind for a page whose layout is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedLoginPinPage : BasePage
    {
        public ExtendedLoginPinPage()
        {
            // Builds the XAML-declared controls before they can be used.
            InitializeComponent();
        }
    }
}
