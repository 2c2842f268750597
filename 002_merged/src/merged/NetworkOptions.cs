namespace merged
{
    /// <summary>
    /// The kind of a backup entry in the backup list, which picks its icon.
    /// </summary>
    public enum NetworkOptions
    {
        variableHandle,
        uriList,
        fontAvailable,
        versionInstance,
    }
}
