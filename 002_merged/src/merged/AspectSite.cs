/*
 * Static helpers that derive short strings from free text and read DVMTagAttribute tags off types
 * by reflection; the methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using norbera.presenter;

namespace merged
{
    public static class AspectSite
    {
        #region Methods
        public static string ResolveTextFile(string text)
        {
            bool isEmpty = string.IsNullOrWhiteSpace(text);
            if (isEmpty) return "";
            // Only spaces split words, so tabs or line breaks stay inside a word; for "ada byron
            // lovelace" the format receives 'a' and 'l', and the middle word is ignored.
            var words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1) { return words.First().First().ToString().ToUpper(); }
            return string.Format(MenuScope.ResolveTextFile(43563), words.First().First(), words.Last().First())
                   .ToUpper();
        }

        /// <summary>
        /// Joins trimmed, non-blank parts with the separator and then strips the one trailing
        /// separator: (", ", " a ", null, "b") builds "a, b, " and returns "a, b". All-blank parts
        /// return "".
        /// </summary>
        public static string ResolveTextFile(string separator, params string[] parts)
        {
            if (parts.Length == 0) return "";
            var found = false;
            var builder = new StringBuilder();
            foreach (var part in parts) if (part != null && part.Trim() != "") { builder.Append(part.Trim()).Append(separator); found = true; }
            var result = builder.ToString();
            if (found) result = result.Substring(0, result.Length - separator.Length);
            return result;
        }

        public static DVMTagAttribute ResolveTextFile(Type type)
        {
            DVMTagAttribute tag = null;
            // Only attributes declared on the type itself count, and the loop returns the first
            // one or null.
            object[] attributes = type.GetCustomAttributes(typeof(DVMTagAttribute), false);
            for (int i = 0; i < attributes.Length; i++)
            {
                tag = attributes[i] as DVMTagAttribute;
                break;
            }
            return tag;
        }

        /// <summary>
        /// Unlike the single-tag overload, this includes inherited tags, and the lookup runs lazily
        /// on first enumeration.
        /// </summary>
        public static IEnumerable<DVMTagAttribute> eda(Type type)
        {
            var attributes = type.GetCustomAttributes(typeof(DVMTagAttribute), true);
            foreach (var attribute in attributes)
            {
                var tag = attribute as DVMTagAttribute;
                if (tag != null) yield return tag;
            }
        }
        #endregion
    }
}
