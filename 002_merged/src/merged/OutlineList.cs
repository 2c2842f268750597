namespace merged
{
    /// <summary>
    /// The platform's bundled resource files, each as its bytes (ServerSerializer.resources):
    /// DomainSite hands them out by media type.
    /// </summary>
    public interface OutlineList
    {
        byte[] DeleteBuilder { get; }
        byte[] RebuildBuilder { get; }
        byte[] DeployProcess { get; }
        byte[] BuildActivator { get; }
        byte[] ToggleActivator { get; }
        byte[] RebuildPath { get; }
        byte[] ExitGroup { get; }
        byte[] FreeCommand { get; }
        /// <summary>
        /// The application's icon (DeviceToken hands it to EditorOptions as the app icon).
        /// </summary>
        byte[] ToggleRegistry { get; }
        /// <summary>
        /// The picture of a folder row (IconSettings' backup folder).
        /// </summary>
        byte[] JoinCommand { get; }
        /// <summary>
        /// The apps' icons, which AspectEventArgs hands out by app id (and DisableGroup the
        /// picture an app gets when its own can't be fetched).
        /// </summary>
        byte[] QuoteBookmark { get; }
        byte[] DeleteBitmap { get; }
        byte[] AddDomain { get; }
        byte[] UncheckEditor { get; }
        byte[] LoadActivity { get; }
        byte[] UncheckQueue { get; }
        byte[] UpdateMethod { get; }
        byte[] TestBuilder { get; }
        byte[] DisposePackage { get; }
        byte[] NavigateDisk { get; }
        byte[] FreeDevice { get; }
        byte[] FreeBitmap { get; }
        byte[] AttachClient { get; }
        byte[] CloneToolbox { get; }
        byte[] UpdateFunction { get; }
        byte[] JoinSelection { get; }
        byte[] CloseConfig { get; }
        byte[] SelectFile { get; }
        byte[] SearchToolbar { get; }
        byte[] CloseEditor { get; }
        byte[] UncheckSelection { get; }
        byte[] JoinWindow { get; }
        byte[] ReplacePartition { get; }
        byte[] OpenPlugin { get; }
        byte[] DisableGroup { get; }
        /// <summary>
        /// The picture of the entry that TreeNodeConverter lists, as a stream.
        /// </summary>
        System.IO.Stream CleanConnection();
        /// <summary>
        /// The sample backup, a zip archive that PaneTable unpacks.
        /// </summary>
        byte[] DisposeOutline { get; }
    }
}
