// Stand-in hooks (no Android counterpart): the state of the headless phone that the Android
// stand-ins read and write, and that the phone sets up and prints.
using System;
using System.Collections.Generic;
using System.IO;
using AndroidX.Work;

namespace Android.App
{
    public static class PhoneState
    {
        private static string _dataDirectory;

        /// <summary>The app's private files folder; a new temporary folder unless set.</summary>
        public static string DataDirectory
        {
            get
            {
                if (_dataDirectory == null)
                {
                    _dataDirectory = Path.Combine(Path.GetTempPath(), "dradalio-phone-" + Guid.NewGuid().ToString("N"));
                }
                Directory.CreateDirectory(_dataDirectory);
                return _dataDirectory;
            }
            set
            {
                _dataDirectory = value;
            }
        }

        /// <summary>The folder AssetManager.Open reads from.</summary>
        public static string AssetsDirectory { get; set; }

        public static string VersionName { get; set; } = "1.0";

        /// <summary>Activities that are running (created and not finished).</summary>
        public static List<Activity> Activities { get; } = new List<Activity>();

        /// <summary>Intents started without an activity class: links, shares, dials.</summary>
        public static List<Android.Content.Intent> OpenedIntents { get; } = new List<Android.Content.Intent>();

        public static Dictionary<string, NotificationChannel> NotificationChannels { get; } = new Dictionary<string, NotificationChannel>();

        public static Dictionary<int, Notification> PostedNotifications { get; } = new Dictionary<int, Notification>();

        /// <summary>Unique periodic work by name, in the order it was first enqueued.</summary>
        public static List<KeyValuePair<string, PeriodicWorkRequest>> EnqueuedWork { get; } = new List<KeyValuePair<string, PeriodicWorkRequest>>();

        public static bool PlayServicesAvailable { get; set; } = true;

        /// <summary>
        /// Forgets everything above (and the hub registrations and the main looper's queue), so the
        /// next phone in the same process starts clean; the data folder becomes a new one.
        /// </summary>
        public static void Reset()
        {
            _dataDirectory = null;
            AssetsDirectory = null;
            VersionName = "1.0";
            Activities.Clear();
            OpenedIntents.Clear();
            NotificationChannels.Clear();
            PostedNotifications.Clear();
            EnqueuedWork.Clear();
            PlayServicesAvailable = true;
            WindowsAzure.Messaging.NotificationHub.Registrations.Clear();
            Android.OS.Looper.MainLooper.Clear();
        }
    }
}
