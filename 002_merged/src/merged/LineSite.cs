namespace merged
{
    /// <summary>
    /// Groups four read-only services.
    /// </summary>
    public interface LineSite
    {
        RegistryScope threadHandler { get; }
        EditorInvoker FormatMenuItem { get; }
        TextFileCollection symbolicHandling { get; }
        PluginToken positionAttachmentExecutor { get; }
    }
}
