namespace merged
{
    /// <summary>
    /// Holder of three strings; nothing here sets or checks them.
    /// </summary>
    public sealed class BookmarkStack
    {
        public string lockCollection;
        public string userDataList;
        public string cancelHandle;
    }
}
