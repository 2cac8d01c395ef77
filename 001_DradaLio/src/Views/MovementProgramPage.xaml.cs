/*
 * Code-behind for a XAML page compiled at build time; its constructor only loads the markup.
 */
using DradaLio.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MovementProgramPage : BasePage
    {
        public MovementProgramPage()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
