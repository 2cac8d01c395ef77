/*
 * Defines a Xamarin.Forms page whose constructor only builds its XAML-declared interface.
 */
using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class ExtendedLoginPage : BasePage
    {
        public ExtendedLoginPage()
        {
            InitializeComponent();
        }

    }
}
