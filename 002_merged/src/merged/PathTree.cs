using System;
using System.Collections.Generic;
using System.Linq;
namespace merged
{
    public sealed class PathTree
    {
        /// <summary>
        /// True only when s2 is a strictly higher dotted version than s1. A non-numeric part counts
        /// as 0 and the shorter list is padded with zeros. For example "1.2" against "1.2.0" is
        /// equal and gives false, while "1.2" against "1.10" gives true.
        /// </summary>
        public static bool ToggleRegistry(string s1, string s2)
        {
            string[] strArray1 = PluginSerializer.FormatMenuItem(s1).Split('.');
            string[] strArray2 = PluginSerializer.FormatMenuItem(s2).Split('.');
            List<int> intList1 = new List<int>();
            List<int> intList2 = new List<int>();
            foreach (string s in strArray1)
            {
                try
                {
                    intList1.Add(int.Parse(s));
                    continue;
                }
                catch (FormatException ex)
                {
                    intList1.Add(0);
                    continue;
                }
            }
            foreach (string s in strArray2)
            {
                try
                {
                    intList2.Add(int.Parse(s));
                }
                catch (FormatException ex)
                {
                    intList2.Add(0);
                    continue;
                }
            }
            for (; intList2.Count < intList1.Count; intList2.Add(0))
            {
            }
            for (; intList1.Count < intList2.Count; intList1.Add(0))
            {
            }
            for (int index = 0; index < intList1.Count; ++index)
            {
                if (intList2[index] > intList1[index])
                    return true;
                if (intList2[index] < intList1[index])
                    return false;
            }
            return false;
        }
    }
}
