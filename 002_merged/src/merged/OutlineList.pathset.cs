namespace merged
{
    /// <summary>
    /// Written from their caller (AspectEventArgs): the bundled icons of the apps whose data an
    /// iCloud backup holds, looked up by app id, and the icon shown while an app's own icon loads.
    /// </summary>
    public partial interface OutlineList
    {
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
    }
}
