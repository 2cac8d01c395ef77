// Stand-in for Android.App: application, activities, services, notifications and the
// manifest attributes the head's classes carry.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Nothing reaches an Android runtime: activities, notification channels and posted
    /// notifications are only recorded in PhoneState, and the JNI reference and ownership passed to
    /// Application are ignored.
    /// </summary>
    public class Application : Context
    {
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
            Context = this;
        }

        /// <summary>The running application (set by the constructor).</summary>
        public static Context Context { get; private set; }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        /// <summary>Stand-in entry point: the activity starts running, then OnCreate runs.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            PhoneState.Activities.Add(this);
            OnCreate(savedInstanceState);
        }

        /// <summary>Stand-in entry point: a new intent reaches the running activity.</summary>
        public void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        public void Finish()
        {
            // Only drops the activity from PhoneState; unlike Android, no OnPause, OnStop or
            // OnDestroy callback follows.
            PhoneState.Activities.Remove(this);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }
    }

    public abstract class Service : Context
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public string Icon { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }

        public bool Enabled { get; set; }

        public bool DirectBootAware { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    /// <summary>What a built notification shows (set through NotificationCompat.Builder).</summary>
    public class Notification
    {
        public string ChannelId { get; set; }

        public string ContentTitle { get; set; }

        public string ContentText { get; set; }

        public int SmallIcon { get; set; }

        public int Color { get; set; }

        public bool AutoCancel { get; set; }

        public PendingIntent ContentIntent { get; set; }
    }

    public class NotificationManager
    {
        public static NotificationManager FromContext(Context context)
        {
            return new NotificationManager();
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (PhoneState.NotificationChannels)
            {
                PhoneState.NotificationChannels[channel.Id] = channel;
            }
        }

        public void Notify(int id, Notification notification)
        {
            lock (PhoneState.PostedNotifications)
            {
                PhoneState.PostedNotifications[id] = notification;
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
    }

    public class PendingIntent
    {
        private readonly Context _context;

        private PendingIntent(Context context, Intent intent)
        {
            _context = context;
            Intent = intent;
        }

        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The request code and flags are ignored, so each call builds a fresh PendingIntent,
            // whereas Android matches an existing one by intent and request code and applies
            // UpdateCurrent, OneShot or Immutable.
            return new PendingIntent(context, intent);
        }

        /// <summary>Stand-in: the user taps it, so the intent is started.</summary>
        public void Send()
        {
            _context.StartActivity(Intent);
        }
    }
}
