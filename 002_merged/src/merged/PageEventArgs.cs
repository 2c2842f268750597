using System.Collections.Generic;

namespace merged
{
    /// <summary>
    /// Written from its callers (OutlineLoader.metadata, CommandQueue): an iCloud account as the
    /// service lists it, its id (the key of CommandQueue's loaders) and the devices with backups.
    /// </summary>
    public sealed class PageEventArgs
    {
        public string userDataHandle;

        public List<RegistryInvoker> urlInitialized = new List<RegistryInvoker>();
    }
}
