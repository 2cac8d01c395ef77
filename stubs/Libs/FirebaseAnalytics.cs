// Stand-in for Plugin.FirebaseAnalytics: keeps the user id, user properties and logged events in lists the phone can print.
using System.Collections.Generic;

namespace Plugin.FirebaseAnalytics
{
    /// <summary>
    /// Nothing reaches Firebase here: the user id, user properties and events only stay in these
    /// static members for the life of the process, where the real plugin hands them to the Firebase
    /// SDK.
    /// </summary>
    public static class CrossFirebaseAnalytics
    {
        /// <summary>
        /// Every logged event in order; lock the list while reading it.
        /// </summary>
        public static readonly List<(string Name, IDictionary<string, object> Parameters)> LoggedEvents =
            new List<(string Name, IDictionary<string, object> Parameters)>();

        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static string UserId { get; internal set; }

        public static FirebaseAnalyticsImplementation Current { get; } = new FirebaseAnalyticsImplementation();
    }

    public class FirebaseAnalyticsImplementation
    {
        public void SetUserId(string id) => CrossFirebaseAnalytics.UserId = id;

        public void SetUserProperty(string name, string value)
        {
            lock (CrossFirebaseAnalytics.UserProperties)
            {
                CrossFirebaseAnalytics.UserProperties[name] = value;
            }
        }

        public void LogEvent(string eventName, IDictionary<string, object> parameters)
        {
            lock (CrossFirebaseAnalytics.LoggedEvents)
            {
                CrossFirebaseAnalytics.LoggedEvents.Add((eventName, parameters));
            }
        }

        public void LogEvent(string eventName, params Parameter[] parameters)
        {
            var dictionary = new Dictionary<string, object>();
            foreach (var parameter in parameters ?? new Parameter[0])
            {
                dictionary[parameter.Name] = parameter.Value;
            }

            LogEvent(eventName, dictionary);
        }
    }

    public class Parameter
    {
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }

    public static class EventName
    {
        public const string SelectContent = "select_content";
    }
}
