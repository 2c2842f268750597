using System;
using System.IO;
using System.Text;

namespace merged
{
    /// <summary>
    /// The program's assembly, its text-to-bytes rule for signed licence data, and the folder
    /// that updates are downloaded to.
    /// </summary>
    public static partial class MenuItemSet
    {
        public static System.Reflection.Assembly FormatMenuItem()
        {
            return System.Reflection.Assembly.GetEntryAssembly() ?? typeof(MenuItemSet).Assembly;
        }

        public static byte[] fly(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static string ConnectLine()
        {
            return Path.GetTempPath();
        }
    }
}
