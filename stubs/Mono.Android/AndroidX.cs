// Stand-in for AndroidX.Core.App (notification builder) and AndroidX.Work (WorkManager):
// enqueued work is recorded in PhoneState.EnqueuedWork, and the phone runs it.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Java.Util.Concurrent;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Style
        {
        }

        public class BigTextStyle : Style
        {
        }

        public class Builder
        {
            private readonly Notification _notification;

            public Builder(Context context, string channelId)
            {
                _notification = new Notification { ChannelId = channelId };
            }

            public Builder SetContentTitle(string title)
            {
                _notification.ContentTitle = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.ContentText = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetColor(int argb)
            {
                _notification.Color = argb;
                return this;
            }

            /// <summary>
            /// This setter, SetStyle and SetPriority ignore their argument and store nothing,
            /// unlike NotificationCompat.Builder, which carries them into the notification.
            /// </summary>
            public Builder SetShowWhen(bool show)
            {
                return this;
            }

            public Builder SetStyle(Style style)
            {
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Builder SetPriority(int priority)
            {
                return this;
            }

            /// <summary>
            /// Each call returns the same Notification object, so setters called after Build change
            /// notifications already built; NotificationCompat.Builder builds a new one each time.
            /// </summary>
            public Notification Build()
            {
                return _notification;
            }
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        /// <summary>
        /// Always true here; Android reports the user's setting for the app.
        /// </summary>
        public bool AreNotificationsEnabled()
        {
            return true;
        }
    }
}

namespace AndroidX.Work
{
    public class WorkerParameters
    {
    }

    public abstract class ListenableWorker
    {
        protected ListenableWorker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        protected ListenableWorker(Context context, WorkerParameters workerParams)
        {
        }

        public class Result
        {
            private readonly string _name;

            private Result(string name)
            {
                _name = name;
            }

            public static Result InvokeSuccess()
            {
                return new Result("Success");
            }

            public static Result InvokeFailure()
            {
                return new Result("Failure");
            }

            public override string ToString()
            {
                return _name;
            }
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        public abstract Result DoWork();
    }

    public abstract class WorkRequest
    {
    }

    public class PeriodicWorkRequest : WorkRequest
    {
        private PeriodicWorkRequest(Type workerType, TimeSpan repeatInterval, TimeSpan initialDelay)
        {
            WorkerType = workerType;
            RepeatInterval = repeatInterval;
            InitialDelay = initialDelay;
        }

        public Type WorkerType { get; }

        public TimeSpan RepeatInterval { get; }

        public TimeSpan InitialDelay { get; }

        public class Builder
        {
            private readonly Type _workerType;
            private readonly TimeSpan _repeatInterval;
            private TimeSpan _initialDelay;

            private Builder(Type workerType, TimeSpan repeatInterval)
            {
                _workerType = workerType;
                _repeatInterval = repeatInterval;
            }

            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker
            {
                return new Builder(typeof(TWorker), repeatInterval);
            }

            public Builder SetInitialDelay(long duration, TimeUnit timeUnit)
            {
                _initialDelay = timeUnit switch
                {
                    TimeUnit.Milliseconds => TimeSpan.FromMilliseconds(duration),
                    TimeUnit.Seconds => TimeSpan.FromSeconds(duration),
                    TimeUnit.Minutes => TimeSpan.FromMinutes(duration),
                    TimeUnit.Hours => TimeSpan.FromHours(duration),
                    _ => TimeSpan.FromDays(duration),
                };
                return this;
            }

            public WorkRequest Build()
            {
                // The repeat interval is kept as given; WorkManager raises any interval under
                // fifteen minutes to fifteen minutes.
                return new PeriodicWorkRequest(_workerType, _repeatInterval, _initialDelay);
            }
        }
    }

    public enum ExistingPeriodicWorkPolicy
    {
        Replace,
        Keep,
    }

    public class WorkManager
    {
        private static readonly WorkManager _instance = new WorkManager();

        public static WorkManager GetInstance(Context context)
        {
            return _instance;
        }

        public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
        {
            // This only records the request; with Replace the new request takes the old entry's
            // place in the list, while WorkManager cancels the old work and schedules the new.
            var work = PhoneState.EnqueuedWork;
            lock (work)
            {
                var index = work.FindIndex(w => w.Key == uniqueWorkName);
                if (index < 0)
                {
                    work.Add(new KeyValuePair<string, PeriodicWorkRequest>(uniqueWorkName, request));
                }
                else if (policy == ExistingPeriodicWorkPolicy.Replace)
                {
                    work[index] = new KeyValuePair<string, PeriodicWorkRequest>(uniqueWorkName, request);
                }
            }
        }
    }
}
