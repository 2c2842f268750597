namespace merged
{
    /// <summary>
    /// Two-state code where 0, the default value, is variableHandle.
    /// </summary>
    public enum ClientInvoker : int
    {
        variableHandle = 0,
        uriList = 1,
    }
}
