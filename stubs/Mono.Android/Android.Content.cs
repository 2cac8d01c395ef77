// Stand-in for Android.Content (Context, Intent, flags), Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public const string NotificationService = "notification";

        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        /// <summary>
        /// Only the notification service name yields an object, a new NotificationManager on each
        /// call; Android returns a system service for each name it defines, not null.
        /// </summary>
        public virtual object GetSystemService(string name)
        {
            return name == NotificationService ? new NotificationManager() : null;
        }

        /// <summary>
        /// An intent naming an activity class starts (or, with SingleTop/ClearTop, re-delivers to)
        /// that activity through the main looper; any other intent is recorded as opened.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.ActivityType == null)
            {
                lock (PhoneState.OpenedIntents)
                {
                    PhoneState.OpenedIntents.Add(intent);
                }
                return;
            }

            // The match is the latest running instance of the class wherever it sits, and nothing
            // above it is finished, whereas on Android SingleTop reuses only the activity at the
            // top of the task and ClearTop finishes the activities above it.
            var running = PhoneState.Activities.LastOrDefault(a => a.GetType() == intent.ActivityType);
            if (running != null && (intent.Flags & (ActivityFlags.SingleTop | ActivityFlags.ClearTop)) != 0)
            {
                Looper.MainLooper.Post(() => running.PerformNewIntent(intent));
                return;
            }

            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            activity.Intent = intent;
            Looper.MainLooper.Post(() => activity.PerformCreate(null));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        ClearTop = 0x04000000,
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        /// <summary>The activity class an explicit intent starts; null for implicit intents.</summary>
        public Type ActivityType { get; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value : null;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    /// <summary>Opens the app's assets from <see cref="PhoneState.AssetsDirectory"/>.</summary>
    public class AssetManager
    {
        public Stream Open(string fileName)
        {
            var path = Path.Combine(PhoneState.AssetsDirectory ?? string.Empty, fileName);
            if (!File.Exists(path))
            {
                throw new Java.IO.IOException(fileName);
            }
            return File.OpenRead(path);
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
