using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// Written from its callers (CommandQueue, ProjectConverter, DockingPaneScope): one device of an
    /// iCloud account, its backup id, the three texts that go into the restored backup's Info.plist
    /// (its name, serial number and product type) and its snapshots.
    /// </summary>
    public sealed class RegistryInvoker
    {
        public readonly PageEventArgs urlInitialized;

        public string userDataHandle;

        public string managerAvailable;

        public string outputEnabled;

        public string userDataLength;

        public List<ConfigContext> queryHandle = new List<ConfigContext>();

        public RegistryInvoker(PageEventArgs account)
        {
            urlInitialized = account;
        }
    }
}
