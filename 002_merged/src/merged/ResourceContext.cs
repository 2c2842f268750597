namespace merged
{
    /// <summary>
    /// Exposes a menu and a screen plus an index-based action.
    /// </summary>
    public interface ResourceContext
    {
        CommandScope menu { get; }
        PageQueue screen { get; }
        void FormatMenuItem(int index);
    }
}
