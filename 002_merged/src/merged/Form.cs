namespace merged
{
    /// <summary>
    /// Two no-argument operations.
    /// </summary>
    public interface Form
    {
        void FormatMenuItem();
        void ConnectLine();
    }
}
