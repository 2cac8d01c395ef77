/*
 * Page code-behind: loads its XAML and exposes its binding context as a typed view model.
 */
using DradaLio.ViewModels;

namespace DradaLio.Views
{
    public partial class MyMealsRatingsPage : BasePage
    {
        public MyMealsRatingsPage()
        {
            InitializeComponent();
        }

        public MyMealsRatingsPageViewModel ViewModel
        {
            get
            {
                // Yields null if the binding context is unset or another type.
                return BindingContext as MyMealsRatingsPageViewModel;
            }
        }
    }
}
