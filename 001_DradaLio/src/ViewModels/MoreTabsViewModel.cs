/*
 * Gives a tabbed menu page two commands: one opens the cart page and the other opens the profile
 * page, both through the Navigation service from the base class.
 */
using System;
using System.Windows.Input;
using DradaLio.Services;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;

namespace DradaLio.ViewModels
{
    public class MoreTabsViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read of these command properties builds a new command object.
        /// </summary>
        public ICommand OrderNowCommand => new DelegateCommand(async () =>
        {
            await Navigation.NavigateAsync("CartPage");
        });

        public ICommand ProfileCommand => new DelegateCommand(async () =>
        {
            await Navigation.NavigateAsync("ProfilePage");
        });

        public MoreTabsViewModel(ICoreServices coreServices) : base(coreServices)
        {
        }
    }
}
