using System.Diagnostics;

namespace merged
{
    /// <summary>
    /// Opens a web address in the user's browser (another version's fmr, whose class name is here
    /// the contacts export DockingPaneResolver). Written from its callers, QueueSite and Template:
    /// true when the opener started; it throws when it can't be started, and Template then shows
    /// the address instead.
    /// </summary>
    public static class UrlLauncher
    {
        public static bool fmr(string url)
        {
            return Process.Start("open", url) != null;
        }
    }
}
