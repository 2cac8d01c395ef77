/*
 * String helpers for emptiness checks, conversion to SecureString and integers, meal-name plurals,
 * and turning HTML fragments into either styled documents or plain text with whitespace cleanup.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text.RegularExpressions;
using DradaLio.Functions;

namespace DradaLio.StaticExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Null, empty and whitespace-only strings all count as empty, and ToSecureString and
        /// PluraliseMealTerm rely on this.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsEmpty(this string aString)
        {
            return String.IsNullOrWhiteSpace(aString);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNotEmpty(this string aString)
        {
            return !String.IsNullOrWhiteSpace(aString);
        }
        /// <summary>
        /// Converts the text to a secure string.
        /// </summary>
        /// <param name="aString">A string.</param>
        /// <exception cref="InvalidOperationException">ToSecureString() cannot work with empty strings!</exception>
        public static SecureString ToSecureString(this string aString)
        {
            // Whitespace-only text is rejected as well, because IsEmpty uses IsNullOrWhiteSpace.
            if (IsEmpty(aString))
            {
                throw new InvalidOperationException("ToSecureString() cannot work with empty strings!");
            }

            var s = new SecureString();
            // Characters are inserted one by one at their own index; the result is not made
            // read-only.
            for (var i = 0; i < aString.Length; i++)
            {
                s.InsertAt(i, aString[i]);
            }

            return s;
        }

        /// <summary>
        /// Converts to the nullableint.
        /// </summary>
        /// <param name="theString">The string.</param>
        public static int? ToNullableInt(this string theString)
        {
            // With TryParse defaults, surrounding spaces are allowed, but null, blank text,
            // decimals and values outside the int range all give null.
            return int.TryParse(theString, out int v) ? (int?) v : null;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int ToInt(this string theString)
        {
            // Unparsable input becomes 0, so "0" and "abc" cannot be told apart here.
            return theString.ToNullableInt().GetValueOrDefault();
        }

        public static string PluraliseMealTerm(this string mealType)
        {
            if (mealType.IsEmpty())
                return String.Empty;

            // Two names have irregular plurals matched exactly; everything else just gets an "s"
            // appended, so "Breakfast" becomes "Breakfasts".
            return mealType switch
            {
                "Meal In a Bowl" => "Meals in a Bowl",
                "Easy Bites Meal" => "Easy Bites",
                _ => mealType + "s",
            };

        }
        public static string WrapInStyledHtmlDocWithCustomFont(this string htmlFragment, string fontPath = "Lato-Regular.ttf")
        {
            // Unlike IsEmpty, this check still wraps whitespace-only fragments; only null or empty
            // input returns an empty string.
            if (string.IsNullOrEmpty(htmlFragment))
                return String.Empty;

            return HtmlHelper.SurroundWithCustomFont(htmlFragment, fontPath);
        }

        /// <summary>
        /// Removes the HTML tags and spacing where appropriate.
        /// </summary>
        /// <param name="htmlFragment">The html fragment.</param>
        /// <returns></returns>
        public static string RemoveHtml(this string htmlFragment)
        {
            // The pattern matches only this exact markup, with one space after &nbsp;; any other
            // blank-line markup is left for the parser.
            var emptyParagraphRegex = "<div class=\\\"BlankLineItem\\\">&nbsp; </div>";
            // Self-closing br and p tags, with optional spaces before the slash, are turned into
            // newlines before parsing, because InnerText keeps text only and would lose the
            // breaks.
            htmlFragment = Regex.Replace(htmlFragment, @"\<br\s{0,}\/\>", "\n", RegexOptions.ECMAScript);
            htmlFragment = Regex.Replace(htmlFragment, @"\<p\s{0,}\/\>", "\n", RegexOptions.ECMAScript);
            htmlFragment = Regex.Replace(htmlFragment, emptyParagraphRegex, "\n", RegexOptions.ECMAScript);
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(htmlFragment);
            // Entities such as &amp; are decoded only after the text is extracted from the markup.
            return HtmlEntity.DeEntitize(htmlDoc.DocumentNode.InnerText);
        }

        public static string CleanString(this string theString, bool removeDoubleRegexWhitespace = false)
        {
            // This is a single pass, so three spaces become two rather than one; the optional
            // regex collapses any run of two or more whitespace characters, newlines included,
            // into a single space.
            var newValue = theString.Replace("  ", " ");
            newValue = newValue.Replace("\n ", "\n");

            if (removeDoubleRegexWhitespace)
            {
                newValue = Regex.Replace(newValue, @"\s{2,}", " ");
            }   
            
            return newValue;
        }
    }
}
