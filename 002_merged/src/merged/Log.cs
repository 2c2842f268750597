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
            BookmarkCollection.ToggleRegistry(PartitionFactory.ToggleRegistry(172002) + message,
                                    BookmarkCollection.ActivityDictionary.cancelHandle, exc);
        }

        public static void Resolution(string xres, string yres, bool inch)
        {
            BookmarkCollection.ToggleRegistry(string.Format(PartitionFactory.ToggleRegistry(172029), xres, yres),
                                              BookmarkCollection.ActivityDictionary.cancelHandle, null);
        }
    }

}
