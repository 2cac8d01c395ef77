/*
 * Code-behind for a XAML page derived from BasePage; the constructor builds the XAML-defined
 * controls, then listens for replacement of the page's binding context.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using DradaLio.ViewModels;
using Xamarin.Forms;

namespace DradaLio.Views
{
    public partial class ActiveAteActivityTrackerResultsPage : BasePage
    {
        private ActiveAteActivityTrackerResultsPageViewModel viewModel;

        public ActiveAteActivityTrackerResultsPage()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, so any binding context set while the XAML
            // loads does not raise this handler; only later assignments do.
            BindingContextChanged += BindingContextChangeHandler;
        }

        private void BindingContextChangeHandler(object sender, EventArgs e)
        {
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var x = viewModel;
        }


    }
}
