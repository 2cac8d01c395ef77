/*
 * Code-behind that passes accordion toggles and reset and delete taps to the page's
 * AddCustomActivityPageViewModel, first taking focus from the activityname field in most handlers.
 */
using System;
using DradaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCustomActivityPage : BasePage
    {
        public AddCustomActivityPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void DescriptionAccordion_OnItemStateChanged(object? sender, ToggledEventArgs e)
        {
            // The type pattern skips the call when BindingContext is null or another type, so a
            // toggle on an unbound page does nothing.
            if (BindingContext is AddCustomActivityPageViewModel viewModel)
            {
                viewModel.UpdateTitle();
            }
        }

        private void TimeAccordion_OnItemStateChanged(object? sender, ToggledEventArgs e)
        {
            // Focus is removed only when the accordion opens (e.Value is true); the title is
            // refreshed on both opening and closing.
            if (e.Value)
            {
                activityname.Unfocus();
            }

            if (BindingContext is AddCustomActivityPageViewModel viewModel)
            {
                viewModel.UpdateTitle();
            }
        }

        private async void ResetPage_OnClicked(object sender, EventArgs e)
        {
            activityname.Unfocus();
            
            if (BindingContext is AddCustomActivityPageViewModel viewModel)
            {
                // Awaiting the reset before UpdateTitle builds the title from the reset values
                // rather than the old ones.
                await viewModel.ResetPage();
                viewModel.UpdateTitle();
            }
            
        }

        private void DeleteActivity_OnTapped(object? sender, EventArgs e)
        {
            activityname.Unfocus();

            if (BindingContext is AddCustomActivityPageViewModel viewModel)
            {
                // Unlike reset, this call is not awaited.
                viewModel.ConfirmDeletion();

            }
        }

        private void CategoryAccordion_OnItemStateChanged(object? sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                activityname.Unfocus();
            }

            if (BindingContext is AddCustomActivityPageViewModel viewModel)
            {
                viewModel.UpdateTitle();
            }
        }
    }
}
