// Stand-in for the Android Forms platform's services: Xamarin.Forms runs for real with no renderer. Main-thread work
// goes to the Android main looper that the phone pumps, alerts and action sheets wait for the phone's user, and the
// page the user sees gets Prism's Appearing/Disappearing calls when it changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using AndroidLooper = Android.OS.Looper;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Runs Xamarin.Forms with no renderers. Init works only on its first call: it records the main
    /// thread, installs a SynchronizationContext and platform services that post work to the
    /// Android main looper, and subscribes to Forms' alert and action-sheet messages. Each such
    /// request then waits in OpenDialogs until Answer removes it and sets its result.
    /// LoadApplication keeps the application and starts it. UpdateVisiblePage finds the top page,
    /// marks every page in the main and modal stacks as enabled, and sends Disappearing and
    /// Appearing when the top page changes. Timers started through the platform services stay
    /// listed until they fire, which is what NextTimerDue reports.
    /// </summary>
    public static class HeadlessPlatform
    {
        private static readonly object _lock = new object();
        private static readonly List<DateTime> _timers = new List<DateTime>();
        private static Page _visiblePage;

        /// <summary>Alerts and action sheets the app has opened, oldest first, until the user answers them.</summary>
        public static List<object> OpenDialogs { get; } = new List<object>();

        public static Application Application { get; private set; }

        public static Thread MainThread { get; private set; }

        /// <summary>When the next one-shot or repeating timer is due, or null.</summary>
        public static DateTime? NextTimerDue
        {
            get
            {
                lock (_lock)
                {
                    return _timers.Count == 0 ? (DateTime?)null : _timers.Min();
                }
            }
        }

        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            if (MainThread != null)
            {
                return;
            }

            MainThread = Thread.CurrentThread;

            // The XAML loader registers its resource loader with the DependencyService, which looks only
            // in the assemblies loaded when it first runs.
            _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(HeadlessPlatform), Page.AlertSignalName, (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(HeadlessPlatform), Page.ActionSheetSignalName, (page, args) => Open(args));
        }

        public static void LoadApplication(FormsAppCompatActivity activity, Application application)
        {
            Application = application;
            application.SendStart();
        }

        /// <summary>The user's answer to the oldest open alert or action sheet.</summary>
        public static void Answer(object dialog, string button)
        {
            lock (_lock)
            {
                OpenDialogs.Remove(dialog);
            }

            if (dialog is AlertArguments alert)
            {
                alert.SetResult(button == alert.Accept);
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                sheet.SetResult(button);
            }
        }

        /// <summary>
        /// The page on top: the last modal page, else the main page, down to the current page of its
        /// navigation and tabbed pages. When it changes, the old one disappears and the new one appears.
        /// </summary>
        public static Page UpdateVisiblePage()
        {
            var main = Application?.MainPage;
            Page page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (page is NavigationPage || page is TabbedPage)
            {
                var current = (page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage;
                if (current == null)
                {
                    break;
                }

                page = current;
            }

            foreach (var shown in Pages(main).Concat(main?.Navigation.ModalStack.SelectMany(Pages) ?? Enumerable.Empty<Page>()))
            {
                // A page whose renderer exists; alerts a page asks for before that wait until then.
                shown.IsPlatformEnabled = true;
            }

            if (page != _visiblePage)
            {
                var previous = _visiblePage;
                _visiblePage = page;
                previous?.SendDisappearing();
                page?.SendAppearing();
            }

            return page;
        }

        private static IEnumerable<Page> Pages(Page page)
        {
            if (page == null)
            {
                yield break;
            }

            yield return page;
            var children = page is NavigationPage navigationPage ? navigationPage.Navigation.NavigationStack : (page as TabbedPage)?.Children ?? (IEnumerable<Page>)Array.Empty<Page>();
            foreach (var child in children.SelectMany(Pages))
            {
                yield return child;
            }
        }

        private static void Open(object dialog)
        {
            lock (_lock)
            {
                OpenDialogs.Add(dialog);
            }
        }

        private static void Post(Action action) => AndroidLooper.MainLooper.Post(action);

        private class LooperSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => HeadlessPlatform.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == MainThread)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    HeadlessPlatform.Post(() =>
                    {
                        d(state);
                        done.Set();
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        private class PlatformServices : IPlatformServices
        {
            private static readonly HttpClient _http = new HttpClient();

            public bool IsInvokeRequired => Thread.CurrentThread != MainThread;

            /// <summary>
            /// Always Light, whereas the Android platform reads the theme from the device's
            /// night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Post(action);

            public Ticker CreateTicker() => new LooperTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                    case NamedSize.Large: return 20;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await _http.GetAsync(uri, cancellationToken);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new CacheStore();

            public void OpenUriAction(Uri uri)
            {
                var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString()));
                global::Android.App.Application.Context.StartActivity(intent);
            }

            /// <summary>
            /// Runs the callback on the main looper after each interval for as long as it returns true.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                DateTime due = DateTime.UtcNow + interval;
                lock (_lock)
                {
                    _timers.Add(due);
                }

                Timer timer = null;
                timer = new Timer(_ => Post(() =>
                {
                    lock (_lock)
                    {
                        _timers.Remove(due);
                    }

                    timer.Dispose();
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Every view measures 40 by 20 whatever the constraints, whereas the Android platform
            /// measures the native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(40, 20));
        }

        /// <summary>
        /// The app's storage for Forms' image cache: a folder under the app's files.
        /// </summary>
        private class CacheStore : IIsolatedStorageFile
        {
            private static string Full(string path) => Path.Combine(global::Android.App.PhoneState.DataDirectory, "forms-cache", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        private class LooperTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Post(() => SendSignals()), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private class PhoneDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// The sizes and scale are fixed, whereas Android's device info reads them from the
            /// display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 2340);

            public override Size ScaledScreenSize => new Size(392.7, 850.9);

            public override double ScalingFactor => 2.75;
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Each system style is an empty Label style, whereas the Android provider fills its
            /// styles from the theme's text appearances.
            /// </summary>
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                foreach (var key in new[] { Device.Styles.BodyStyleKey, Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                {
                    resources[key] = new Style(typeof(Label));
                }

                return resources;
            }
        }
    }
}
