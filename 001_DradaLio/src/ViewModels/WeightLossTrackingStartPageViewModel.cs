/*
 * Starts weight-loss tracking for the member: the next command saves an active tracking record,
 * announces the change and moves on to the height page.
 */
using DradaLio.Models;
using DradaLio.Services;
using DradaLio.Services.Data;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradaLio.ViewModels
{
    public class WeightLossTrackingStartPageViewModel : DialogViewModelBase
    {
        private readonly ICoreServices coreServices;
        private readonly ITrackingDetailDataStore detailDataStore;

        public WeightLossTrackingStartPageViewModel(ICoreServices coreServices,
                                                    ITrackingDetailDataStore detailDataStore)
            : base(coreServices)
        {
            this.coreServices = coreServices;
            this.detailDataStore = detailDataStore;

            // The save is awaited before navigating, so the record is stored and the event is
            // queued before the next page opens.
            NavigateNextRequested = new DelegateCommand(async () => {
                await SaveDetail();
                await NavigateNext();
            });
        }

        #region Commands

        public System.Windows.Input.ICommand NavigateNextRequested { get; }

		#endregion

		#region Command Methods

		private async Task NavigateNext()
		{
			await Navigation.NavigateAsync("WeightLossHeightPage");
		}

		#endregion

		#region

		private async Task SaveDetail()
		{
			var detail = new TrackingDetail
			{
				Id = MemberId,
				Active = true
			};

            await detailDataStore.AddAsync(detail);

            // Subscribers are notified on the main thread, after the store call completes.
            Device.BeginInvokeOnMainThread(() =>
            {
                CoreServices.Events.GetEvent<Events.WeightLossDataUpdatedEvent>().Publish();
            });
        }

		private bool _canGoBack;

		/// <summary>
		/// Arriving new or forward enables back navigation; returning or refreshing leaves
		/// CanGoBack as it was.
		/// </summary>
		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			switch (parameters.GetNavigationMode())
			{
				case NavigationMode.New:
				case NavigationMode.Forward:
					CanGoBack = true;
					break;
				case NavigationMode.Back:
				case NavigationMode.Refresh:
					break;
			}
			base.OnNavigatedTo(parameters);
		}

		/// <summary>
		/// When leaving by going back, a ClickedBack flag is added to the navigation parameters
		/// before the base handling runs.
		/// </summary>
		public override void OnNavigatedFrom(INavigationParameters parameters)
		{
			if (parameters.GetNavigationMode() == NavigationMode.Back)
			{
				parameters.Add("ClickedBack", true);
			}
			base.OnNavigatedFrom(parameters);
		}

		#endregion
	}
}
