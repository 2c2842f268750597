namespace merged
{
    /// <summary>
    /// What a menu group of the main menu is set up for (ConfigService.Configuration).
    /// </summary>
    public enum Dialog
    {
        PrintDatabase,
        AttachBitmap,
    }
}
