/*
 * Shows a short rating confirmation dialog that closes itself. The message and icon come from the
 * dialog parameters, with defaults when they are empty. The dialog waits the timeout, in seconds,
 * and then runs CloseCommand.
 */
using DradaLio.StaticExtensions;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;

namespace DradaLio.ViewModels
{
    public class MealRatedDialogViewModel : DialogViewModelBase
    {
        public MealRatedDialogViewModel(Services.ICoreServices coreServices) : base(coreServices)
        {
        }

        private string _icon;

        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>
        /// The keys match the property names Message and Icon, plus a literal Timeout key.
        /// </summary>
        private (string, decimal?, string) ExtractNavParams(IDialogParameters parameters)
        {
            decimal? timeout = parameters.GetValue<decimal?>("Timeout");
            string message = parameters.GetValue<string>(nameof(Message));
            string icon = parameters.GetValue<string>(nameof(Icon));

            return (message, timeout, icon);
        }

        public override async void OnDialogOpened(IDialogParameters parameters)
        {
            var (message, timeout, icon) = ExtractNavParams(parameters);

            Icon = icon.IsEmpty() ? "\uf46c" : icon;
            Message = message.IsEmpty() ? "Thanks for your rating!" : message;

            // Timeout is in seconds: 2.5 becomes 2500 ms after Math.Round. A missing value falls
            // back to SharedConstants.MealRatedDialogTimeout.
            await Task.Delay(
                (int)Math.Round(
                    (timeout ?? Resources.SharedConstants.MealRatedDialogTimeout) * 1000
                    )
                );

            CloseCommand?.Execute();
        }
    }
}
