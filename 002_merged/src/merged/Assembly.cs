namespace merged
{
    /// <summary>
    /// Backed by ushort and numbered from 1, so the default value 0 matches no named member.
    /// </summary>
    internal enum Assembly : ushort
    {
        variableHandle = 1,
        uriList = 2,
        versionInstance = 3,
        fontAvailable = 4,
    }
}
