namespace merged
{
    /// <summary>
    /// The app details side of the apps view (DockingPaneList.screen); the view controller hands
    /// it its info view once the nib has loaded.
    /// </summary>
    public interface TemplateContext
    {
        /// <summary>
        /// Hides the app details while the list is emptied for a new load.
        /// </summary>
        void BuildDisk();
    }
}
