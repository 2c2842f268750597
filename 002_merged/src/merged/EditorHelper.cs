namespace merged
{
    /// <summary>
    /// Five codes from 0; PaneDesigner.Action receives these.
    /// </summary>
    public enum EditorHelper : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
        fontAvailable = 3,
        idAvailable = 4,
    }
}
