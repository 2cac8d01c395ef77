using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Auth;

namespace DradaLio.StaticExtensions
{
    public static class MiscellaneousExtensions
    {
        /// <summary>
        /// Grabs the password from the properties of an <see cref="Account"/>. Replacement for 
        /// <see cref="Xamarin.Auth.Account.Password"/> from the Xamarin.Auth library.
        /// </summary>
        /// <param name="account">The account from which you wish to retrieve the password</param>
        /// <returns>A <see cref="string"/> the account password</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string GetPassword(this Account account) => account.Properties["PASSWORD"];


        /// <summary>
        /// Retrieves all the fields for a given type (e.g. int)
        /// </summary>
        /// <param name="t">The type whose fields are being retrieved</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="FieldInfo"/></returns>
        public static IEnumerable<FieldInfo> GetAllFields(this Type t)
        {
            if (t is null)
            {
                return Enumerable.Empty<FieldInfo>();
            }

            BindingFlags flags = BindingFlags.DeclaredOnly |
                                 BindingFlags.Public |
                                 BindingFlags.NonPublic |
                                 BindingFlags.Instance |
                                 BindingFlags.Static;
            // Recurses up the base chain to the end, collecting each type's own fields so
            // inherited private fields are included too.
            return t.GetFields(flags).Concat(GetAllFields(t.BaseType));
        }


        /// <summary>
        /// Returns the most derived base just below object, or t itself when t derives directly
        /// from object or has no base.
        /// </summary>
        public static Type RecurseBaseType(this Type t)
        {
            if (t.BaseType != null)
            {
                if (t.BaseType == typeof(object))
                {
                    return t;
                }

                return RecurseBaseType(t.BaseType);
            }

            return t;
        }
    }
}
