/*
 * Returns int-keyed rows of object arrays from two strings, an int from two strings, and bytes
 * from one string, and takes one string in BuildDisk.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace merged
{
    public interface FormTree
    {
        IEnumerable<KeyValuePair<int, object[]>> EditMenuItem(string p0, string p1);
        void BuildDisk(string p0);
        int RemoveDomain(string p0, string p1);
        byte[] ToggleRegistry(string p0);
    }
}
