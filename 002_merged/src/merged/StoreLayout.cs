namespace merged
{
    /// <summary>
    /// Two-state value; the first member is the default.
    /// </summary>
    public enum StoreLayout
    {
        nextLine,
        lastNode
    }
}
