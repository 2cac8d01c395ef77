/*
 * Schedules a daily background database update when the Android process starts. The job is
 * registered under a unique name, so an already enqueued job is kept rather than replaced.
 */
using System;

using Android.App;
using Android.Runtime;
using AndroidX.Work;
using DradaLio.Droid.Services;
using Java.Util.Concurrent;
using Xamarin.Essentials;

namespace DradaLio.Droid
{
    [Application]
    public class MainApplication : Application
    {
        /// <summary>
        /// Android creates the application object through JNI, and the runtime needs this handle
        /// constructor to do so.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            WireUpBackgroundJobs();
        }

        private void WireUpBackgroundJobs()
        {
            var workManager = WorkManager.GetInstance(Xamarin.Essentials.Platform.AppContext);
            var today = DateTime.Today;
            var endOfToday = new DateTime(today.Year, today.Month, today.Day, 23, 59, 59);
            var untilEndOfToday = endOfToday.Subtract(DateTime.Now);
            // The delay runs from now to 23:59:59 today plus 10 minutes. At 22:00 that is about
            // 119.98 + 10 = 129.98, truncated to 129 minutes, so the first run lands shortly after
            // midnight.
            var delay = untilEndOfToday.TotalMinutes + 10
                        ; // add 10 mins so that we don't run at the exact same time as the dependencies webjob

            var workRequest = (PeriodicWorkRequest)PeriodicWorkRequest.Builder
                                                        .From<BackgroundDbUpdateWorker>(TimeSpan.FromDays(1))
                                                        .SetInitialDelay((long)delay, TimeUnit.Minutes)
                                                        .Build();

            workManager.EnqueueUniquePeriodicWork("BackgroundWeekUpdater", ExistingPeriodicWorkPolicy.Keep, workRequest);
        }
    }
}
