namespace merged
{
    /// <summary>
    /// Stand-in for a plugged-in phone's file service, which ComponentEventArgs.AttachClient hands
    /// out. No device service is here (ServerFactory answers that no device is connected), so none
    /// is ever made; it holds no members until a built caller reads files through it.
    /// </summary>
    public interface PluginDesigner
    {
    }
}
