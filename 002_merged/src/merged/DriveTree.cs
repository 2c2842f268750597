namespace merged
{
    /// <summary>
    /// One of the program's hidden-string accessors. Its table is not in the repository: the key
    /// is handed back as text, nothing is decoded.
    /// </summary>
    public static class DriveTree
    {
        public static string CloseDisk(int key)
        {
            return key.ToString();
        }
    }
}
