namespace merged
{
    /// <summary>
    /// The progress that downloads report to (written from its callers: each download keeps the
    /// one it was handed, and DiskLayout, which sums the downloads' bytes and counts, is one).
    /// </summary>
    public interface WindowType
    {
    }
}
