using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace DradaLio.StaticExtensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Retrieves the description of an enum value
        /// </summary>
        /// <param name="enumValue">The enum value that has a description tag</param>
        /// <returns>the description, if available, otherwise it will be an empty string</returns>
        public static string GetDescription(this Enum enumValue) =>
            enumValue.GetType()
                .GetMember(enumValue.ToString())
                .First()
                .GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
    }
}
