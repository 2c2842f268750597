using System;
using System.Text;

namespace merged
{
    /// <summary>
    /// Text helpers of the exports (written from their callers: the CSV and vCard writers, the
    /// contacts export and the licence reminder's wording).
    /// </summary>
    public sealed class MethodInvoker
    {
        /// <summary>
        /// The encoding the exports write their files in.
        /// </summary>
        public static readonly Encoding urlInitialized = new UTF8Encoding(false);

        /// <summary>
        /// A field's text as written: null gives "", and the surrounding white space is dropped.
        /// </summary>
        public static string UncheckEditor(string text)
        {
            return text == null ? string.Empty : text.Trim();
        }

        /// <summary>
        /// Joins the parts with the separator; null parts count as empty.
        /// </summary>
        public static string LoadActivity(string[] parts, string separator)
        {
            return parts == null ? string.Empty : string.Join(separator, parts);
        }

        /// <summary>
        /// A count as text.
        /// </summary>
        public static string UncheckQueue(int count)
        {
            return count.ToString();
        }
    }
}
