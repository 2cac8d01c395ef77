using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Common;
using DradaLio.Models;

namespace DradaLio.StaticExtensions
{
    public static class IEnumerableExtensions
    {
        public static void HideSeparatorOnLastButton(this IEnumerable<ButtonModel> buttons)
        {
            ButtonModel? lastButton = buttons.LastOrDefault();
            if (lastButton is not null)
            {
                lastButton.IsSeparatorVisible = false;
            }
        }


        /// <summary>
        /// Replaces a given item (original) with another (replacement)
        /// </summary>
        /// <typeparam name="T">The type of the item being replaced</typeparam>
        /// <param name="observableCollection">The current observable collection being operated on</param>
        /// <param name="thing">The "original" item in the collection which will be "removed" (reassigned)</param>
        /// <param name="newThing">The new "replacement" item which will be in place of "thing"</param>
        public static void Replace<T>(this ObservableCollection<T> observableCollection, T thing, T newThing)
        {
            // IndexOf uses the default equality, so only the first equal item is replaced.
            int indexOfThing = observableCollection.IndexOf(thing);
            if (indexOfThing == -1)
            {
                throw new InvalidOperationException(@"Item is not in present inside the current ObservableCollection");
            }

            observableCollection[indexOfThing] = newThing;
        }

        /// <summary>
        /// Adds each of the given items to an <see cref="ObservableCollection{T}"/>,
        /// skipping items that the collection already contains.
        /// </summary>
        /// <typeparam name="T">The type of the object being inserted</typeparam>
        /// <param name="observableCollection">The current collection being added to</param>
        /// <param name="things">The list of items being inserted</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddRange<T>(this ObservableCollection<T> observableCollection, IEnumerable<T> things)
        {
            foreach (T thing in things)
            {
                if (!observableCollection.Contains(thing))
                    observableCollection.Add(thing);
            }
        }

        /// <summary>
        /// Values from second overwrite values in first that share a key; first's other entries are
        /// kept.
        /// </summary>
        public static void MergeInto(this Dictionary<string, object> first, Dictionary<string, object> second)
        {
            foreach (var key in second.Keys)
            {
                first[key] = second[key];
            }
        }

        /// <summary>
        /// Whether any pair has this key, as Dictionary.ContainsKey does for the overload above.
        /// </summary>
        public static bool ContainsKey(this List<KeyValuePair<string, object>> pairs, string key) =>
            pairs.Exists(kvp => kvp.Key == key);

        public static void MergeInto(this List<KeyValuePair<string, object>> first,
            List<KeyValuePair<string, object>> second)
        {
            // Make sure to remove keys in the `first` dictionary if they exist in `second`
            // Also make sure to add keys ot the `first` dictionary in the same order as they
            // are in the `second` dictionary
            for (int i = 0; i < first.Count; i++)
            {
                // Entries from second replace matching entries of first in place, keeping their
                // position; keys only in second are appended afterwards in second's order.
                var firstKvp = first[i];
                var secondKvp = second.Find(kvp => kvp.Key == firstKvp.Key);
                // A default KeyValuePair from Find means there was no match, so an entry with a
                // null key and null value in second cannot be told apart from no match.
                if (!secondKvp.Equals(default(KeyValuePair<string, object>)) &&
                    first.ContainsKey(secondKvp.Key))
                {
                    first.Remove(firstKvp);
                }

                if (!secondKvp.Equals(default(KeyValuePair<string, object>)) &&
                    !firstKvp.Equals(default(KeyValuePair<string, object>)))
                {
                    first.Insert(i, secondKvp);
                }
            }

            var secondKeyArray =
                second.Select(kvp => kvp.Key)
                    .Where(key => !first.ContainsKey(key))
                    .ToArray();
            for (int i = 0; i < second.Count; i++)
            {
                if (secondKeyArray.Contains(second[i].Key) && !first.ContainsKey(second[i].Key))
                {
                    first.Add(second[i]);
                }
            }
        }
    }
}
