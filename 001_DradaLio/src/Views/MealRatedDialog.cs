/*
 * Code-behind for a Frame whose content is built from XAML compiled at build time.
 */
using Prism.Services.Dialogs.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealRatedDialog : Frame
    {
        /// <summary>
        /// InitializeComponent builds the XAML-defined children; skipping it leaves the frame
        /// empty.
        /// </summary>
        public MealRatedDialog() => InitializeComponent();
    }
}
