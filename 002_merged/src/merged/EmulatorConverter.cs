namespace merged
{
    /// <summary>
    /// Takes the ContextList icon plus four strings.
    /// </summary>
    public interface EmulatorConverter
    {
        void FormatMenuItem(ContextList options, string first, string second, string third, string fourth);
    }
}
