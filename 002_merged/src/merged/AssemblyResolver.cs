namespace merged
{
    /// <summary>
    /// Written from its callers: the apps view's app details side (DiskResolver.screen); the view
    /// controller hands it its info view once the nib has loaded.
    /// </summary>
    public sealed class AssemblyResolver : TemplateContext
    {
        public AppKit.NSView AppInfo { get; set; }

        public void BuildDisk()
        {
            SelectionTable.DeleteBitmap(() =>
            {
                if (AppInfo != null)
                    AppInfo.Hidden = true;
            });
        }
    }
}
