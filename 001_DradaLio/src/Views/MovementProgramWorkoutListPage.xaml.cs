/*
 * Code-behind for a page derived from BasePage; its constructor only builds the page's compiled
 * XAML layout.
 */
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MovementProgramWorkoutListPage : BasePage
    {
        public MovementProgramWorkoutListPage()
        {
            // Creates the controls declared in XAML; without this call the page would have no
            // content.
            InitializeComponent();
        }
    }
}
