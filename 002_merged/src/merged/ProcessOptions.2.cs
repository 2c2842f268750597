namespace merged
{
    /// <summary>
    /// Single no-argument operation.
    /// </summary>
    internal interface ProcessOptions
    {
        void FormatMenuItem();
    }
}
