namespace merged
{
    /// <summary>
    /// Three codes numbered from 0.
    /// </summary>
    public enum EmulatorAttribute : int
    {
        variableHandle = 0,
        uriList = 1,
        versionInstance = 2,
    }
}
