/*
 * Splits a path at its last separator and at the last marker text from PartitionFactory into a
 * directory (keeping the separator), a file name and an extension; the shorter overload uses '/'.
 */
using System;

namespace merged
{
    public static class PartitionType
    {
        public static void ToggleRegistry(string path, out string directory, out string fileName, out string extension, char separator)
        {
            var separatorIndex = path.LastIndexOf(separator);
            directory = path.Substring(0, separatorIndex + 1);
            var dotIndex = path.LastIndexOf(PartitionFactory.ToggleRegistry(2206));
            // A marker right after the separator, or before it, means no extension. For "a/b" the
            // separator is at 1, giving directory "a/", and with no marker nameEnd becomes 3,
            // fileName "b" and extension "".
            if (dotIndex == separatorIndex + 1 || dotIndex < separatorIndex)
                dotIndex = -1;
            var nameEnd = dotIndex;
            if (dotIndex < 0)
            {
                dotIndex = path.Length - 1;
                nameEnd = path.Length;
            }


            fileName = path.Substring(separatorIndex + 1, nameEnd - 1 - separatorIndex);
            extension = path.Substring(dotIndex + 1);
        }

        public static void ToggleRegistry(string path, out string directory, out string fileName, out string extension)
        {
            ToggleRegistry(path, out directory, out fileName, out extension, '/');
        }
    }
}
