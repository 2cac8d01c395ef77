/*
 * Xamarin.Forms page, built from compiled XAML, that moves focus to its feedback form each time it
 * appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityFeedbackPage : BasePage
    {
        public ActivityFeedbackPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The base page's appearing logic runs first.
            feedbackForm.Focus();
        }
    }
}
