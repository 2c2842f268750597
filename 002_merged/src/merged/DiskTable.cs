namespace merged
{
    /// <summary>
    /// Combines DatabaseTree and ServerSettings with a write-only MemoryQueue.
    /// </summary>
    public interface DiskTable : DatabaseTree, ServerSettings
    {
        MemoryQueue CheckPage { set; }
    }
}
