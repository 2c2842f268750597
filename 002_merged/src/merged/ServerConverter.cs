namespace merged
{
    /// <summary>
    /// Two codes; 0 is the default.
    /// </summary>
    public enum ServerConverter : int
    {
        variableHandle = 0,
        uriList = 1,
    }
}
