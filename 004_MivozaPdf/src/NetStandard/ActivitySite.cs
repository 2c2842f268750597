/*
 * Maps a key string to its partner by shared position in two parallel static arrays, returning an
 * empty string when no pair exists.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class ActivitySite
    {
        private static string[] handler;
        private static string[] syncObjectLength;
        internal static string ReduceTreeNode(string handler)
        {
            string result = "";
            int index = Array.IndexOf(ActivitySite.handler, handler);
            // The length check covers keys whose index lies beyond the end of the shorter value
            // array; a key found at index 3 with three values yields "".
            if (index >= 0 && index < syncObjectLength.Length)
            {
                result = syncObjectLength[index];
            }
            return result;
        }
    }
}
