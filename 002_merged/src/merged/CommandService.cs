namespace merged
{
    /// <summary>
    /// Written from its callers: a data view's dialog text (WindowOptions.urlInitialized) for a
    /// type name and a detail; DataViewModelReflectionUtils.GetDialogText is one.
    /// </summary>
    public delegate string CommandService(string typeName, string detail);
}
