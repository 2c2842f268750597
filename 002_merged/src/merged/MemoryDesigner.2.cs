namespace merged
{
    /// <summary>
    /// The program's hidden-string accessor (not the generic list entry MemoryDesigner&lt;A&gt;). Its table
    /// is not in the repository: the key is handed back as text, nothing is decoded.
    /// </summary>
    public static class MemoryDesigner
    {
        public static string PublishResource(int key)
        {
            return key.ToString();
        }
    }
}
