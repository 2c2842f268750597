namespace merged
{
    /// <summary>
    /// Four codes numbered from 0.
    /// </summary>
    public enum DirectoryDesigner : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
        fontAvailable = 3,
    }
}
