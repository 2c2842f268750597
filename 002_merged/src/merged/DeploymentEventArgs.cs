using System.IO;
using System.Threading;

namespace merged
{
    /// <summary>
    /// A file on a plugged-in phone as its file service (PluginDesigner.JoinCommand) lists it:
    /// its path, its info and a way to read it. Written from its callers in ConditionAttribute;
    /// no device service is here, so nothing hands one out.
    /// </summary>
    public interface DeploymentEventArgs
    {
        string get_Path();
        Bookmark get_Info();
        /// <summary>Opens the file for reading.</summary>
        Stream QuoteBookmark(CancellationToken token);
    }
}
