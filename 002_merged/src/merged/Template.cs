namespace merged
{
    public sealed class Template
    {
        /// <summary>
        /// Tries fmr first. On any exception it falls back to the message view with two names plus
        /// AssistantType.versionInstance, and skips that when EditorOptions.ShowMessageView is null.
        /// </summary>
        public static void ToggleRegistry()
        {
            bool flag = false;
            try
            {
                flag = UrlLauncher.fmr(AssistantType.versionInstance);
            }
            catch
            {
                bool isReady = EditorOptions.ShowMessageView == null || EditorOptions.ShowMessageView.Invoke(new DiskQueue()
                {
                    uriList = PartitionFactory.ToggleRegistry(307111),
                    versionInstance = PartitionFactory.ToggleRegistry(307150) + AssistantType.versionInstance
                }) < 0;
            }
        }
    }
}
