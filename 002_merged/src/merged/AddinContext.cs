namespace merged
{
    public static class AddinContext
    {
        /// <summary>
        /// Returns the argument itself, including null.
        /// </summary>
        public static string IncreaseFile(string item)
        {
            return item;
        }
    }
}
