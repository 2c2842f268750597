namespace merged
{
    /// <summary>
    /// The device-backup password view (AddinLayout.deviceBackupPasswordView): asks for the password with a
    /// message and returns it, or null when the user cancels.
    /// </summary>
    public interface BookmarkType
    {
        string NavigateControl(string message);
    }
}
