// Stand-in for Prism.Common.ParametersBase and the navigation/dialog parameter types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Common
{
    /// <summary>
    /// This class lacks the query-string constructor and the TryGetValue and GetValues members of
    /// Prism's ParametersBase, so a string such as "id=1" cannot be parsed into entries.
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public object this[string key] => _entries.FirstOrDefault(e => string.Equals(e.Key, key, StringComparison.Ordinal)).Value;

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key);

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key) => _entries.Any(e => string.Equals(e.Key, key, StringComparison.Ordinal));

        /// <summary>
        /// A missing key gives default(T). Values convert as Prism converts them.
        /// </summary>
        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries)
            {
                if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                {
                    return (T)ConvertValue(entry.Value, typeof(T));
                }
            }

            return default;
        }

        private static object ConvertValue(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (target.IsEnum)
            {
                return Enum.Parse(target, value.ToString());
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return Convert.ChangeType(value, target);
            }

            throw new InvalidCastException($"Unable to convert the value of type '{value.GetType().FullName}' to '{type.FullName}'.");
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class ParametersExtensions
    {
        public static bool ContainsKey(this IEnumerable<KeyValuePair<string, object>> parameters, string key)
        {
            return parameters.Any(e => string.Equals(e.Key, key, StringComparison.Ordinal));
        }
    }
}

namespace Prism.Navigation
{
    using Prism.Common;

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        int Count { get; }

        IEnumerable<string> Keys { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        /// <summary>
        /// Kept apart from the entries, as Prism keeps its internal parameters.
        /// </summary>
        internal NavigationMode Mode { get; set; } = NavigationMode.New;
    }

    public enum NavigationMode
    {
        Back,
        New,
        Forward,
        Refresh
    }

    public static class INavigationParametersExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            return parameters is NavigationParameters navigationParameters ? navigationParameters.Mode : NavigationMode.New;
        }
    }
}

namespace Prism.Services.Dialogs
{
    using Prism.Common;

    public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }
}
