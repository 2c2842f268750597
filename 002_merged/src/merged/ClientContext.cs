namespace merged
{
    /// <summary>
    /// One file download that the iCloud client (OutlineLoader) carries out and hands back with
    /// its task (written from its callers: DirectoryQueue to a file, MemoryStack to memory).
    /// </summary>
    public interface ClientContext
    {
        /// <summary>The file's id in the backup (its manifest hash).</summary>
        string FileId { get; }
    }
}
