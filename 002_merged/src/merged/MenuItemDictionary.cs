namespace merged
{
    /// <summary>
    /// A store of values by key.
    /// </summary>
    public interface MenuItemDictionary
    {
        /// <summary>
        /// The value stored under key, or null when there is none.
        /// </summary>
        object CloseDisk(string key);

        void CheckFile(string key, object value);
    }
}
