namespace merged
{
    /// <summary>
    /// Written from its callers: the apps view's app list side (DiskResolver.menu); the view
    /// controller hands it its app table once the nib has loaded.
    /// </summary>
    public sealed class XmlFileLoader : NetworkEditor
    {
        public PackageService UncheckEditor { get; set; }
    }
}
