using System;

namespace merged
{
    internal static class Log
    {
        /// <summary>
        /// Prefixes the message with a fixed string and passes the exception on to the shared
        /// writer.
        /// </summary>
        public static void Error(string message, Exception exc)
        {
            DialogQueue.FormatMenuItem(PartitionFactory.ToggleRegistry(172002) + message,
                                    DialogQueue.MenuItemList.versionInstance, exc);
        }

        public static void Resolution(string xres, string yres, bool inch)
        {
            DialogQueue.FormatMenuItem(string.Format(PartitionFactory.ToggleRegistry(172029), xres, yres),
                                              DialogQueue.MenuItemList.versionInstance, null);
        }
    }

}
