namespace merged
{
    /// <summary>
    /// Write-only object property plus a lookup of a file by hash.
    /// </summary>
    public interface DriveConverter
    {
        object FormatMenuItem { set; }
        /// <summary>
        /// Returns an untyped object; callers must cast.
        /// </summary>
        object get_file(string hash);
    }
}
