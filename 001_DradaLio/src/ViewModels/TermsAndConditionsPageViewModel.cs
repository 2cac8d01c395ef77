using DradaLio.Services;
using Prism.Navigation;

namespace DradaLio.ViewModels
{
    /// <summary>
    /// View model for the terms and conditions page: the text the server holds for the page's
    /// location, shown as HTML.
    /// </summary>
    public class TermsAndConditionsPageViewModel : ViewModelBase
    {
        private string _bodyText;

        public TermsAndConditionsPageViewModel(ICoreServices coreServices) : base(coreServices)
        {
        }

        public string BodyText
        {
            get => _bodyText;
            set => SetProperty(ref _bodyText, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            BodyText = await UserSession.GetDisclaimerText("TermsAndConditions");
        }
    }
}
