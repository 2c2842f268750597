namespace merged
{
    /// <summary>
    /// The device backup password prompt (AddinLayout.deviceBackupPasswordView), as the program's
    /// prompt (ToolboxType) offers it: shows label, waits, and hands back the password entered,
    /// or null after Cancel.
    /// </summary>
    public interface CommandSite
    {
        string BuildStream(string label);
    }
}
