namespace merged
{
    /// <summary>
    /// Three codes numbered from 0.
    /// </summary>
    public enum EditorTable : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
    }
}
