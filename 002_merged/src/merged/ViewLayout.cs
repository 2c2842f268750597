namespace merged
{
    /// <summary>
    /// A prepared restore set, of the kind given: QuoteBookmark is the folder of the extracted
    /// backup to put on the device and UncheckEditor hands the restore, for a user name, the
    /// password hash it asks for (PathSettings.FindBookmark passes both to ConnectContext).
    /// Written from that one caller: no file declares the class under any name, and no restore
    /// set ships in this repository, so there is no folder (null) and no user has a hash (null).
    /// </summary>
    public sealed class ViewLayout
    {
        public enum PackageManager
        {
            urlInitialized
        }

        public readonly PackageManager kind;

        public ViewLayout(PackageManager kind)
        {
            this.kind = kind;
        }

        public string QuoteBookmark => null;

        public byte[] UncheckEditor(string username)
        {
            return null;
        }
    }
}
