// The phone's main thread: pumps the Android main looper, waits for the app's work to settle (queued main-thread
// work, HTTP requests in flight, timers due soon), carries out the user's lines and prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DradaLio.Phone
{
    public partial class Device
    {
        private static readonly TimeSpan QuietPeriod = TimeSpan.FromMilliseconds(700);
        private static readonly TimeSpan TimerHorizon = TimeSpan.FromSeconds(3);
        private static readonly TimeSpan MaxSettle = TimeSpan.FromSeconds(30);
        private static int _requestsInFlight;
        private readonly TextWriter _out;
        private readonly Screen _screen;

        public Device(TextWriter output)
        {
            _out = output;
            _screen = new Screen(output);
            HttpTracker.Start(delta => Interlocked.Add(ref _requestsInFlight, delta));
        }

        public void Start(Action startSequence)
        {
            Run(startSequence);
            Settle();
            _screen.Print();
        }

        /// <summary>
        /// Carries out one line of the user's and prints the screen after the app's work has settled.
        /// </summary>
        public void Execute(string line)
        {
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try
            {
                Run(() => Commands.Run(_screen, verb, rest));
            }
            catch (Exception ex)
            {
                _out.WriteLine($"! {ex.Message}");
            }

            Settle();
            _screen.Print();
        }

        private void Run(Action action)
        {
            action();
            Pump();
        }

        private static bool Pump()
        {
            var ran = false;
            while (Looper.MainLooper.RunNext())
            {
                ran = true;
            }

            return ran;
        }

        private void Settle()
        {
            var started = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (started.Elapsed < MaxSettle)
            {
                var busy = Pump();
                HeadlessPlatform.UpdateVisiblePage();
                busy |= Looper.MainLooper.PendingCount > 0 || Volatile.Read(ref _requestsInFlight) > 0 || HttpTracker.RetryMayFollow;
                var due = HeadlessPlatform.NextTimerDue;
                busy |= due.HasValue && due.Value - DateTime.UtcNow < TimerHorizon && started.Elapsed < TimeSpan.FromSeconds(8);
                if (busy)
                {
                    quiet.Restart();
                }
                else if (quiet.Elapsed >= QuietPeriod)
                {
                    return;
                }

                Thread.Sleep(5);
            }
        }
    }

    /// <summary>
    /// Counts the HTTP requests in flight through the diagnostics that HttpClient publishes.
    /// </summary>
    internal class HttpTracker : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static HttpTracker _instance;
        private static DateTime _lastFailure = DateTime.MinValue;

        /// <summary>
        /// The app retries a failed request after a few seconds, so the phone waits that long after a failure.
        /// </summary>
        public static bool RetryMayFollow => DateTime.UtcNow - _lastFailure < TimeSpan.FromSeconds(3.5);
        private readonly Action<int> _onChange;

        private HttpTracker(Action<int> onChange)
        {
            _onChange = onChange;
        }

        public static void Start(Action<int> onChange)
        {
            if (_instance == null)
            {
                _instance = new HttpTracker(onChange);
                DiagnosticListener.AllListeners.Subscribe(_instance);
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                _onChange(1);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                _onChange(-1);
                if (value.Value?.GetType().GetProperty("RequestTaskStatus")?.GetValue(value.Value) is System.Threading.Tasks.TaskStatus status && status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                {
                    _lastFailure = DateTime.UtcNow;
                }
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
