namespace merged
{
    /// <summary>
    /// Written from its callers: the main window's pane switch (StreamScope.SplitStore forwards to
    /// it). It shows a pane on the main thread; AddDomain shows the current one once the window is
    /// set up.
    /// </summary>
    public sealed class PaneSelector
    {
        readonly StreamScope owner;

        public PaneSelector(StreamScope owner)
        {
            this.owner = owner;
        }

        public void AddDomain()
        {
            DeleteBitmap(owner.SplitStore);
        }

        public void DeleteBitmap(DeviceStack pane)
        {
            SelectionTable.DeleteBitmap(() => owner.TestConnection(pane));
        }
    }
}
