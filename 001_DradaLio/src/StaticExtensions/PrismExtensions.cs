using Prism.Common;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DradaLio.StaticExtensions
{
    public static class PrismExtensions
    {
        public static void AddIfNonExistent<TVal>(this INavigationParameters iNavParams, string key, TVal value)
        {
            // Read before the key check; a key that already holds a non-default value is kept,
            // while a default or null value is replaced by value under the same key.
            var currentValue = iNavParams.GetValue<TVal>(key);
            if (iNavParams.ContainsKey(key))
            {
                if (!currentValue?.Equals(default(TVal)) ?? false)
                {
                    return;
                }

                iNavParams.GetInternalValuesList().RemoveAll(kvp => kvp.Key == key);
                iNavParams.Add(key, value);
            }
            else
            {
                iNavParams.Add(key, value);
            }
        }


        /// <summary>
        /// Converts a given <see cref="object"/> into a parameters object with the given
        /// <paramref name="key"/>. NOTE: This function instantiates a new parameters object
        /// each time it is called.
        /// </summary>
        /// <param name="thing">The item being converted to parameters</param>
        /// <param name="key">The key the item will have in the instantiated parameters object</param>
        /// <typeparam name="TNavParams">A type derived from <see cref="ParametersBase"/>, such as
        /// <see cref="NavigationParameters"/></typeparam>
        /// <returns>A parameters object containing the value of <paramref name="thing"/> with the key <paramref name="key"/></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TNavParams ToNavParams<TNavParams>(this object thing, string key)
            where TNavParams : ParametersBase, new()
        {
            TNavParams @params = new TNavParams();
            @params.Add(key, thing);
            return @params;
        }


        /// <summary>
        /// Checks to see if the given <see cref="INavigationParameters"/> object is null or empty
        /// </summary>
        /// <param name="params">The <see cref="INavigationParameters"/> being checked in the extension</param>
        /// <returns><see langword="true"/>, if the <see cref="INavigationParameters"/> object is either null or empty, otherwise <see langword="false"/></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(this INavigationParameters @params) => @params is null || @params.Count == 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(this IDialogParameters @params) => @params is null || @params.Count == 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(this ParametersBase @params) => @params is null || @params.Count == 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNotNullOrEmpty(this INavigationParameters @params) => @params is not null && @params.Count != 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNotNullOrEmpty(this IDialogParameters @params) => @params is not null && @params.Count != 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNotNullOrEmpty(this ParametersBase @params) => @params is not null && @params.Count != 0;


        /// <summary>
        /// Reaches the parameters' backing list through reflection by taking the first field of
        /// type List&lt;KeyValuePair&lt;string, object&gt;&gt;; First() throws if no such field
        /// exists.
        /// </summary>
        public static List<KeyValuePair<string, object>> GetInternalValuesList(this ParametersBase first)
        {
            var allFields = first.GetType().GetAllFields();
            var firstFieldsOfType =
                allFields.First(f => f.FieldType == typeof(List<KeyValuePair<string, object>>));
            // This is the live backing list, so changes to it change the parameters object itself.
            var kvps = (List<KeyValuePair<string, object>>)firstFieldsOfType.GetValue(first);
            return kvps;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<KeyValuePair<string, object>> GetInternalValuesList(this INavigationParameters nParams) =>
            ((ParametersBase)nParams).GetInternalValuesList();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static List<KeyValuePair<string, object>> GetInternalValuesList(this IDialogParameters dParams) =>
            ((ParametersBase)dParams).GetInternalValuesList();
        
        /// <summary>
        /// Does nothing if either side is null; otherwise merges other into first in place, with
        /// other's values winning on shared keys.
        /// </summary>
        public static void Merge(this INavigationParameters first, INavigationParameters other)
        {
            if (first is null || other is null)
            {
                return;
            }
 
            var firstParamsKvps = first.GetInternalValuesList();
            var otherParamsKvps = other.GetInternalValuesList();
            firstParamsKvps.MergeInto(otherParamsKvps);
        }

        public static void Merge(this IDialogParameters first, IDialogParameters other)
        {
            if (first is null || other is null)
            {
                return;
            }

            var firstParamsKvps = first.GetInternalValuesList();
            var otherParamsKvps = other.GetInternalValuesList();
            firstParamsKvps.MergeInto(otherParamsKvps);
        }
    }
}
