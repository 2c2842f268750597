namespace merged
{
    /// <summary>
    /// Format-style callback: fmt with args, as in string.Format.
    /// </summary>
    public delegate void ComponentCollection(string fmt, params object[] args);
}
