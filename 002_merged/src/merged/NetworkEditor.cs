namespace merged
{
    /// <summary>
    /// The app list side of the apps view (DockingPaneList.menu); the view controller fills it
    /// with its app table once the nib has loaded.
    /// </summary>
    public interface NetworkEditor
    {
        /// <summary>
        /// Adds one app to the list.
        /// </summary>
        void BuildDisk(NetworkRequest entry);

        /// <summary>
        /// Empties the list.
        /// </summary>
        void ToggleRegistry();
    }
}
