namespace merged
{
    /// <summary>
    /// Three values from 0; the default value is variableHandle.
    /// </summary>
    public enum CommandLayout : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
    }
}
