/*
 * Main page view model that adds nothing to the base's core services.
 */
using DradaLio.Services;

namespace DradaLio.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(ICoreServices coreServices) : base(coreServices)
        {
        }
    }
}
