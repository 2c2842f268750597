namespace merged
{
    /// <summary>
    /// Groups four read-only services.
    /// </summary>
    public interface LineSite
    {
        RegistryScope threadHandler { get; }
        EditorInvoker FormatMenuItem { get; }
        norbera.services.SymbolToken symbolicHandling { get; }
        GroupManager positionAttachmentExecutor { get; }
    }
}
