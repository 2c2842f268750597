namespace merged
{
    /// <summary>
    /// Eleven codes 0 to 10; the default value is variableHandle.
    /// </summary>
    public enum PaneLoader : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
        fontAvailable = 3,
        idAvailable = 4,
        versionSet = 5,
        variableMap = 6,
        syncObjectToken = 7,
        lineID = 8,
        cancelEnabled = 9,
        childSyncObject = 10,
    }
}
