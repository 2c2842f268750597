namespace merged
{
    public interface IconService : ConditionSet
    {
        /// <summary>
        /// Size is unsigned 64-bit, so values past the int range fit.
        /// </summary>
        ulong Size { get; }
        int Mode { get; }
        System.Threading.Tasks.Task<System.IO.Stream> OpenServer(System.Threading.CancellationToken p0);
        System.Threading.Tasks.Task RegisterDisk(string p0, System.Threading.CancellationToken p1);
        string PathOnDisk { get; }
        /// <summary>
        /// Attributes uses the DirectoryFactory flags, so several can be set at once.
        /// </summary>
        DirectoryFactory Attributes { get; }
    }
}
