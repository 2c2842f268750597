namespace merged
{
    /// <summary>
    /// Stand-in written from its callers (PathSet, ClientLayout): an export's four labels, as
    /// PathSet.CloseConfig fills them.
    /// </summary>
    public sealed class AssistantProvider
    {
        public string urlInitialized;
        public string userDataHandle;
        public string childOutput;
        public string idHandle;
    }
}
