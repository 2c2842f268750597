namespace merged
{
    public sealed class Template
    {
        /// <summary>
        /// Tries fmr first. On any exception it falls back to TryInvoke with two names plus
        /// AssistantType.versionInstance, and skips that when ImageCollection.ToggleRegistry is null.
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
                bool isReady = ImageCollection.ToggleRegistry == null || !ImageCollection.ToggleRegistry.TryInvoke(new DeviceScope()
                {
                    userDataList = PartitionFactory.ToggleRegistry(307111),
                    cancelHandle = PartitionFactory.ToggleRegistry(307150) + AssistantType.versionInstance
                }, out string _, out string _);
            }
        }
    }
}
