namespace merged
{
    /// <summary>
    /// Numbered from 1, so default 0 is not a named member.
    /// </summary>
    public enum ProcessAttribute : int
    {
        variableHandle = 1,
        uriList = 2,
        versionInstance = 3,
        fontAvailable = 4,
    }
}
