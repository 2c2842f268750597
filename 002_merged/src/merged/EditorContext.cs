using System;

namespace merged
{
    /// <summary>
    /// Logging helpers that send every entry to DialogQueue at the same level.
    /// </summary>
    internal static class EditorContext {
        /// <summary>
        /// Builds a log entry on an exception.
        /// </summary>
        /// <param name="task">A short description of the task underway in which an exception was encountered.</param>
        /// <param name="exception">The exception.</param>
        public static void FormatMenuItem(string task, Exception exception) {
            DialogQueue.FormatMenuItem(WindowSite.FormatMenuItem(160012) + task, DialogQueue.MenuItemList.versionInstance, exception);
        }


        /// <summary>
        /// Builds a log entry.
        /// </summary>
        /// <param name="task">A short description of the task underway in which an exception was encountered.</param>
        /// <param name="details">Description of the exception that was encountered.</param>
        public static void FormatMenuItem(string task, string details, bool backgroundQueue) {
            DialogQueue.FormatMenuItem(string.Format(WindowSite.FormatMenuItem(160039), task, details), DialogQueue.MenuItemList.versionInstance, null );
        }
    }
}
