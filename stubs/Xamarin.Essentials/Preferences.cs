// Stand-in for Xamarin.Essentials.Preferences and SecureStorage: values live in
// preferences.json and securestorage.json in FileSystem.AppDataDirectory.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly FileStore _store = new FileStore("preferences.json");

        public static bool ContainsKey(string key)
        {
            return _store.TryGet(key, out _);
        }

        public static void Remove(string key)
        {
            _store.Remove(key);
        }

        public static void Clear()
        {
            _store.Clear();
        }

        public static string Get(string key, string defaultValue)
        {
            return _store.TryGet(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Every type is kept as a string and parsed on read, so a value stored as one type and
        /// read as another parses or falls back to the default, where SharedPreferences on Android
        /// throws a ClassCastException.
        /// </summary>
        public static bool Get(string key, bool defaultValue)
        {
            return _store.TryGet(key, out var value) && bool.TryParse(value, out var result) ? result : defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            return _store.TryGet(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public static long Get(string key, long defaultValue)
        {
            return _store.TryGet(key, out var value) && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public static double Get(string key, double defaultValue)
        {
            return _store.TryGet(key, out var value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        /// <summary>A null value removes the key, as on the device.</summary>
        public static void Set(string key, string value)
        {
            if (value == null)
            {
                _store.Remove(key);
            }
            else
            {
                _store.Set(key, value);
            }
        }

        public static void Set(string key, bool value)
        {
            _store.Set(key, value.ToString());
        }

        public static void Set(string key, int value)
        {
            _store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, long value)
        {
            _store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, double value)
        {
            _store.Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }

    public static class SecureStorage
    {
        private static readonly FileStore _store = new FileStore("securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(_store.TryGet(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            _store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return _store.Remove(key);
        }

        public static void RemoveAll()
        {
            _store.Clear();
        }
    }
}
