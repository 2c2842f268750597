namespace merged
{
    /// <summary>
    /// Takes ConfigOptions plus four strings.
    /// </summary>
    public interface EmulatorConverter
    {
        void FormatMenuItem(ConfigOptions options, string first, string second, string third, string fourth);
    }
}
