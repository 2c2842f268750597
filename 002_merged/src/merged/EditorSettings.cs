namespace merged
{
    /// <summary>
    /// How a progress sheet shows progress: userDataHandle spins an indeterminate indicator, the
    /// others leave it hidden.
    /// </summary>
    public enum EditorSettings
    {
        userDataHandle,
        childOutput,
        outputCount,
    }
}
