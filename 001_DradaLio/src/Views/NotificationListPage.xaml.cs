/*
 * Xamarin.Forms page that loads its compiled XAML and sends hardware back presses to its view
 * model's GoBackCommand.
 */
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationListPage : BasePage
    {
        public NotificationListPage()
        {
            InitializeComponent();

        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is NotificationListPageViewModel viewModel)
            {
                viewModel.GoBackCommand.Execute(null);
            }
            // Returning true marks the press handled, so default navigation never runs, even when
            // the binding context is not that view model.
            return true;
        }
    }
}
