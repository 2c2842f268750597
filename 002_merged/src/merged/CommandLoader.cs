/*
 * Splits a path around its last separator and its last extension marker into directory, name and
 * extension. A second overload defaults the separator to '/'.
 */
using System;

namespace merged {
    public static class CommandLoader {
        public static void FormatMenuItem(string path, out string directory, out string name, out string extension, char separator)
        {
            int separatorIndex = path.LastIndexOf(separator);
            directory = path.Substring(0, separatorIndex + 1);
            int dotIndex = path.LastIndexOf(WindowSite.FormatMenuItem(2226));
            // A marker right after the separator or inside the directory part is ignored.
            if (dotIndex == separatorIndex + 1 || dotIndex < separatorIndex) {
                dotIndex = -1;
            }
            int nameEnd = dotIndex;
            // With no marker, the whole tail becomes the name and the extension is empty, so "a/b"
            // gives "a/", "b" and "".
            if (dotIndex < 0) {
                dotIndex = path.Length - 1;
                nameEnd = path.Length;
            }
            name = path.Substring(separatorIndex + 1, nameEnd - 1 - separatorIndex);
            extension = path.Substring(dotIndex + 1);
        }

        public static void FormatMenuItem(string path, out string directory, out string name, out string extension)
        {
            FormatMenuItem(path, out directory, out name, out extension, '/');
        }
    }
}
