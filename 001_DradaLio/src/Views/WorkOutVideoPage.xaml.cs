/*
 * Code-behind for a workout video page that keeps its media element in step with tab switches, a
 * close button and the view model. The constructor subscribes to two aggregator events and a media
 * property listener. Playback pauses when another tab becomes active or the close button is
 * tapped. Media open and end, and Continue clicks, go to the view model's timer, navigation and
 * resume methods. The _mediaStarted and _mediaShouldBePaused flags are shared across these
 * handlers, so a pause requested before the media has opened still takes effect.
 */
using System;
using System.Threading.Tasks;
using DradaLio.Events;
using DradaLio.ViewModels;
using Syncfusion.XForms.BusyIndicator;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    // ReSharper disable once RedundantExtendsListEntry
    public partial class WorkOutVideoPage : BasePage
    {
        /// <summary>
        /// Prefers the view model's aggregator; when BindingContext is null or another type, falls
        /// back to the instance lazily resolved from the Prism container.
        /// </summary>
        public Prism.Events.IEventAggregator Events => ((WorkOutVideoPageViewModel)BindingContext)?.Events ?? _event.Value;


        private readonly Lazy<Prism.Events.IEventAggregator> _event =
            new Lazy<Prism.Events.IEventAggregator>(() => (Prism.Events.IEventAggregator)Prism.PrismApplicationBase.Current
                .Container
                .Resolve(typeof(Prism.Events.IEventAggregator)));


        private bool _mediaStarted;
        /// <summary>
        /// Set while another tab is active; every CurrentState change then re-issues Pause, so a
        /// player that changes state after the request is paused again.
        /// </summary>
        private bool _mediaShouldBePaused;

        public WorkOutVideoPage()
        {
            InitializeComponent();

            // Subscriptions run in the constructor, where BindingContext may not be set yet, which
            // is why Events has a fallback.
            Events.GetEvent<CloseButtonTappedEvent>().Subscribe(async () => await CloseButtonTapped());
            Events.GetEvent<TabChangedEvent>().Subscribe(OnTabChanged);

            MediaElement.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(MediaElement.CurrentState) && _mediaShouldBePaused)
                {
                    MediaElement.Pause();
                }
            };
        }

        private async void OnTabChanged(string pageName)
        {
            // Returning to this page only clears the pause flag; it does not resume playback.
            if (pageName == nameof(WorkOutVideoPage))
            {
                _mediaShouldBePaused = false;
                return;
            }

            _mediaShouldBePaused = true;

            switch (MediaElement.CurrentState)
            {
                case MediaElementState.Buffering:
                case MediaElementState.Opening:
                    // While opening or buffering, a background loop polls every 500 ms until
                    // MediaOpened sets _mediaStarted, then marshals Pause back to the UI thread.
                    await Task.Run(async () =>
                    {
                        while (!_mediaStarted)
                        {
                            await Task.Delay(TimeSpan.FromMilliseconds(500));
                        }
                        await Device.InvokeOnMainThreadAsync(() => MediaElement.Pause());
                    });
                    break;
                case MediaElementState.Closed:
                case MediaElementState.Playing:
                case MediaElementState.Stopped:
                case MediaElementState.Paused:
                    MediaElement.Pause();
                    break;
            }
        }

        private async void MediaElement_OnMediaEnded(object? sender, EventArgs e)
        {
            if (BindingContext is WorkOutVideoPageViewModel vm)
            {
                await vm.NavigateToCompletionAsync();
            }
        }

        private void MediaElement_OnMediaOpened(object? sender, EventArgs e)
        {
            // Never reset here, so later polling loops exit at once.
            _mediaStarted = true;
            if (BindingContext is WorkOutVideoPageViewModel vm)
            {
                vm.StartMediaTimer();
            }
        }

        private async Task CloseButtonTapped()
        {
            // A tap is ignored while the end-workout panel is already visible.
            if (EndWorkoutStack.IsVisible)
            {
                return;
            }

            switch (MediaElement.CurrentState)
            {
                case MediaElementState.Buffering:
                case MediaElementState.Opening:
                    await Task.Run(async () =>
                    {
                        while (!_mediaStarted)
                        {
                            await Task.Delay(TimeSpan.FromMilliseconds(500));
                        }
                        await Device.InvokeOnMainThreadAsync(() => MediaElement.Pause());
                    });
                    break;
                case MediaElementState.Closed:
                case MediaElementState.Playing:
                case MediaElementState.Stopped:
                case MediaElementState.Paused:
                    MediaElement.Pause();
                    break;
            }

            // The view model is paused only after the pause step completes, which in the opening
            // case means after the media has started.
            if(BindingContext is WorkOutVideoPageViewModel vm)
            {
                vm.PauseWorkout();
            }
        }

        private void Continue_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is WorkOutVideoPageViewModel vm)
            {
                vm.ResumeWorkout();
            }
            // The view model resumes first, then the video plays again.
            MediaElement.Play();
        }
    }
}
