namespace merged
{
    /// <summary>
    /// Written from its callers: an export's options view as the UI factory builds it
    /// (ConfigEventArgs.PublishResource, an ImageToken), which the export's pane shows.
    /// </summary>
    public interface MenuTree
    {
    }
}
