namespace merged
{
    /// <summary>
    /// Stand-in for a plugged-in phone's file service, which ComponentEventArgs.AttachClient hands
    /// out. No device service is here (ServerFactory answers that no device is connected), so none
    /// is ever made.
    /// </summary>
    public interface PluginDesigner
    {
        /// <summary>
        /// The files in a folder of the phone (ConditionAttribute's source folders, each with its
        /// flag); null when there is nothing to list.
        /// </summary>
        System.Collections.Generic.IEnumerable<DeploymentEventArgs> JoinCommand(string folder, bool flag, System.Threading.CancellationToken token);
    }
}
