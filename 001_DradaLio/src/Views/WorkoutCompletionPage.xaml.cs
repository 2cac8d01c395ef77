/*
 * Code-behind for a XAML page whose markup is compiled at build time, with no logic of its own.
 */
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkoutCompletionPage : BasePage
    {
        public WorkoutCompletionPage()
        {
            // Builds the page's controls from its XAML.
            InitializeComponent();
        }
    }
}
