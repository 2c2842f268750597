namespace merged
{
    /// <summary>
    /// How a backup item source is set up (DriveHelper.config); sources start at lockCollection
    /// and pass the setting through unchanged.
    /// </summary>
    public enum PackageManager
    {
        lockCollection
    }
}
