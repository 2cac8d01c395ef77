/*
 * Builds the contact page's two action rows, a phone call and a website link, each a ButtonModel
 * whose command acts on that same button's Description. Dialing goes through a tel: URI handed to
 * the platform, and the link opens in the system browser through Xamarin.Essentials. Both rows sit
 * in an observable collection created once in the constructor for the page to bind to.
 */
using System;
using System.Collections.ObjectModel;
using DradaLio.Models;
using Prism.Commands;
using DradaLio.Services;
using DradaLio.Functions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class ContactUsPageViewModel : ViewModelBase
    {
        public ContactUsPageViewModel(ICoreServices coreServices) : base(coreServices)
        {
            var phoneCallButton = new ButtonModel
            {
                Icon = "\uF095",
                Description = "13-00-00",
                Name = "Call us",
                AccessibilityHelpText = Resources.Strings.AccessibilityPhoneExplanation
            };

            // The lambda reads phoneCallButton.Description when the command runs, not when it is
            // built, so a later change to Description changes the number dialed.
            phoneCallButton.Command = new DelegateCommand(() =>
            {
                OpenTelephoneApp(phoneCallButton.Description);
            });

            // Only this row turns the separator off; the phone row keeps the ButtonModel default.
            var webLinkButton = new ButtonModel
            {
                Description = "https://www.mealservice.example/contact-us.aspx",
                Icon = "\uF0AC",
                Name = "Visit our website",
                IsSeparatorVisible = false,
                AccessibilityHelpText = $"{Resources.Strings.AccessibilityWebExplanation} {Resources.Strings.AccessibilityThisOpenWebBrowser}" 
            };

            // Like the phone row, this command reads Description at execution time and passes it
            // to the system browser.
            webLinkButton.Command = new DelegateCommand(async () =>
            {
                await OpenWebSite(webLinkButton.Description);
            });

            ContactUsButtonsList = new ObservableCollection<ButtonModel>
            {
                phoneCallButton,
                webLinkButton
            };
        }

        public bool ButtonsAreVisible { get; set; } = true;
        public ObservableCollection<ButtonModel> ContactUsButtonsList { get; }
        public ButtonModel SelectedContactUsButton { get; set; }
        public bool NavigationBarIsVisible { get; set; } = true;

        protected void OpenTelephoneApp(string phoneNumber)
        {
            Device.OpenUri(new Uri("tel:" + phoneNumber));
        }

        protected async Task OpenWebSite(string url)
        {
            await Browser.OpenAsync(url);
        }


    }
}
