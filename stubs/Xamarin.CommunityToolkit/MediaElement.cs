// Stand-in for Xamarin.CommunityToolkit.UI.Views.MediaElement, MediaElementState and MediaSource: a player without output whose state follows Play, Pause, Stop and the stand-in SimulateEnded.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum MediaElementState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public sealed class MediaSource
    {
        public MediaSource(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static implicit operator MediaSource(string path) => path == null ? null : new MediaSource(path);

        public override string ToString() => Path;
    }

    public class MediaElement : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement),
                propertyChanged: (bindable, oldValue, newValue) => ((MediaElement)bindable).OnSourceChanged());

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(MediaElement), true);

        public static readonly BindableProperty ShowsPlaybackControlsProperty =
            BindableProperty.Create(nameof(ShowsPlaybackControls), typeof(bool), typeof(MediaElement), false);

        public static readonly BindableProperty KeepScreenOnProperty =
            BindableProperty.Create(nameof(KeepScreenOn), typeof(bool), typeof(MediaElement), false);

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(MediaElement), Aspect.AspectFit);

        private static readonly BindablePropertyKey _currentStatePropertyKey =
            BindableProperty.CreateReadOnly(nameof(CurrentState), typeof(MediaElementState), typeof(MediaElement), MediaElementState.Closed);

        public static readonly BindableProperty CurrentStateProperty = _currentStatePropertyKey.BindableProperty;

        public event EventHandler MediaOpened;

        public event EventHandler MediaEnded;

        public MediaSource Source
        {
            get => (MediaSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public bool ShowsPlaybackControls
        {
            get => (bool)GetValue(ShowsPlaybackControlsProperty);
            set => SetValue(ShowsPlaybackControlsProperty, value);
        }

        public bool KeepScreenOn
        {
            get => (bool)GetValue(KeepScreenOnProperty);
            set => SetValue(KeepScreenOnProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public MediaElementState CurrentState
        {
            get => (MediaElementState)GetValue(CurrentStateProperty);
            private set => SetValue(_currentStatePropertyKey, value);
        }

        /// <summary>
        /// Play, Pause and Stop only set CurrentState: nothing is loaded or played, and Play works
        /// even with no Source, unlike the toolkit, which drives a platform player.
        /// </summary>
        public void Play() => CurrentState = MediaElementState.Playing;

        public void Pause() => CurrentState = MediaElementState.Paused;

        public void Stop() => CurrentState = MediaElementState.Stopped;

        /// <summary>
        /// Stand-in hook (the phone's <c>media-end</c>): the playing media reaches its end.
        /// </summary>
        public void SimulateEnded()
        {
            CurrentState = MediaElementState.Stopped;
            MediaEnded?.Invoke(this, EventArgs.Empty);
        }

        private void OnSourceChanged()
        {
            // A null Source goes straight to Closed without raising any event.
            if (Source == null)
            {
                CurrentState = MediaElementState.Closed;
                return;
            }

            // Opening always succeeds here: on a later main-thread pass the state becomes Playing
            // with AutoPlay, else Stopped, and MediaOpened fires; the state never passes through
            // Buffering and no failure is reported.
            CurrentState = MediaElementState.Opening;
            var source = Source;
            Device.BeginInvokeOnMainThread(() =>
            {
                // A newer source replaces this one; a Pause or Stop made while opening is kept.
                if (Source != source)
                {
                    return;
                }

                if (CurrentState == MediaElementState.Opening)
                {
                    CurrentState = AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped;
                }

                MediaOpened?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
