namespace merged
{
    /// <summary>
    /// A parameterless callback: a menu request, or work queued to run later.
    /// </summary>
    public delegate void NetworkContext();
}
