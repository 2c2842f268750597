namespace merged
{
    /// <summary>
    /// One file of an exported outline: where it goes and how it is written there.
    /// </summary>
    public interface MenuSettings
    {
        string Destination { get; set; }

        /// <summary>
        /// Returns false when the file exists and overwriteExisting is off.
        /// </summary>
        bool Write(string folder, bool overwriteExisting);
    }
}
