/*
 * Sends the cart page's user to online ordering through one command that first checks connectivity
 * and then opens an order URI carrying an auto-login token.
 */
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;
using DradaLio.Services;

namespace DradaLio.ViewModels
{
    public class CartPageViewModel : ViewModelBase
    {

        public CartPageViewModel(ICoreServices coreServices) : base(coreServices)
        {
            OpenOrderNowCommand = new DelegateCommand(async () => await OpenOrderNow());
        }
        public ICommand OpenOrderNowCommand { get; }

        private async Task OpenOrderNow()
        {
            // Any network access level other than full internet counts as offline here and only
            // shows the alert.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PageDialogs.DisplayAlertAsync(Resources.Strings.OfflineMode, $"Please try again when you come back online", Resources.Strings.OK);
            }
            else
            {
                var loginUri = await CoreServices.UserSession.GetOrderNowUriWithAutoLoginToken();
                Device.OpenUri(loginUri);
            }
        }
    }
}
