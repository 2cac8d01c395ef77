// Stand-in for Firebase.Messaging (the push service base class and messages) and
// WindowsAzure.Messaging (the notification hub, whose registrations are kept in a static list).
using System;
using System.Collections.Generic;
using Android.Content;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage
    {
        private readonly Notification _notification;

        /// <summary>Stand-in constructor: the push the phone's user sends.</summary>
        public RemoteMessage(string title, string body, IDictionary<string, string> data)
        {
            if (title != null || body != null)
            {
                _notification = new Notification(title, body);
            }
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification()
        {
            return _notification;
        }

        public class Notification
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}

namespace WindowsAzure.Messaging
{
    public class Registration
    {
        public Registration(string hubName, string token, string[] tags)
        {
            HubName = hubName;
            Token = token;
            Tags = tags;
            RegistrationId = Guid.NewGuid().ToString();
        }

        public string HubName { get; }

        public string Token { get; }

        public string[] Tags { get; }

        public string RegistrationId { get; }
    }

    public class NotificationHub
    {
        private readonly string _hubName;

        /// <summary>
        /// The connection string and context are ignored and no service is contacted: Register only
        /// adds to the static list with a random id, and Unregister drops every registration under
        /// this hub name.
        /// </summary>
        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
            _hubName = notificationHubPath;
        }

        /// <summary>Every live registration of every hub (lock it to read from another thread).</summary>
        public static List<Registration> Registrations { get; } = new List<Registration>();

        public Registration Register(string token, params string[] tags)
        {
            var registration = new Registration(_hubName, token, tags ?? new string[0]);
            lock (Registrations)
            {
                Registrations.Add(registration);
            }
            return registration;
        }

        public void Unregister()
        {
            lock (Registrations)
            {
                Registrations.RemoveAll(r => r.HubName == _hubName);
            }
        }
    }
}
