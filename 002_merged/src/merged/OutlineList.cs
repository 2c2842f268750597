namespace merged
{
    /// <summary>
    /// The platform's bundled resource files, each as its bytes (ServerSerializer.resources):
    /// DomainSite hands them out by media type.
    /// </summary>
    public partial interface OutlineList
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
    }
}
