/*
 * A XAML-compiled page derived from BasePage whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradaLio.Converters;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MovementProgramWorkoutPage : BasePage
    {
        public MovementProgramWorkoutPage()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
