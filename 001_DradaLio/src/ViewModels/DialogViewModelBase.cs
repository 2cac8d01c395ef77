/*
 * Base for Prism dialog view models: it keeps the parameters the dialog was opened with, and
 * CloseCommand raises RequestClose with those same parameters so the dialog service closes the
 * dialog and hands them back.
 */
using System;
using DradaLio.Services;
using Prism.Commands;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DradaLio.ViewModels
{
    public abstract class DialogViewModelBase : ViewModelBase, IDialogAware
    {
        private IDialogParameters _parameters;

        protected DialogViewModelBase(ICoreServices coreServices) : base(coreServices)
        {
            CloseCommand = new DelegateCommand(() => { RequestClose?.Invoke(_parameters); });
        }

        public event Action<IDialogParameters> RequestClose;

        public DelegateCommand CloseCommand { get; }

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {

        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // Overrides must call base, or CloseCommand sends null.
            _parameters = parameters;
        }
    }
}
