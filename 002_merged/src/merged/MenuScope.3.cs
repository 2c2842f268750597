namespace merged
{
    public static partial class MenuScope
    {
        /// <summary>
        /// Hidden-string accessor: its table is not in the repository, so the key comes back as
        /// text and nothing is decoded.
        /// </summary>
        public static string ResolveTextFile(int key)
        {
            return key.ToString();
        }
    }
}
