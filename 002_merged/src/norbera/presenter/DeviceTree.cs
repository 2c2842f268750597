namespace norbera.presenter
{
    /// <summary>
    /// A data model that names the files, feeds and data that belong to it (written from its
    /// callers, the editors that list an item's related files by the item's Id).
    /// </summary>
    public interface DeviceTree
    {
        string Id { get; }
        string[] RelatedFiles { get; }
        string[] RelatedFeeds { get; }
        string[] RelatedData { get; }
    }
}
