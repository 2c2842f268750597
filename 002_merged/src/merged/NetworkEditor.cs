namespace merged
{
    /// <summary>
    /// The app list side of the apps view (DockingPaneList.menu); the view controller fills it
    /// with its app table once the nib has loaded.
    /// </summary>
    public interface NetworkEditor
    {
    }
}
