namespace merged
{
    /// <summary>
    /// Numbered from 0, so default(AssistantInvoker) is variableHandle.
    /// </summary>
    public enum AssistantInvoker : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
        fontAvailable = 3,
        idAvailable = 4,
    }
}
