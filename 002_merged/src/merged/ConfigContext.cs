using System;

namespace merged
{
    /// <summary>
    /// Written from its callers (CommandQueue, ProjectConverter, DockingPaneScope): one snapshot of a
    /// device's iCloud backup: its device, date, the system version it was made with (the restored
    /// Info.plist's Product Version), its display name and the name the restored folder takes. The
    /// only caller that builds one (ProjectConverter) passes 0, false and nulls for the rest.
    /// </summary>
    public sealed class ConfigContext
    {
        public readonly RegistryInvoker urlInitialized;

        public readonly DateTime rootAddress;

        public readonly string idHandle;

        public readonly string managerAvailable;

        public readonly string UncheckQueue;

        public ConfigContext(RegistryInvoker device, DateTime date, int index, bool committed, string version, string name, string folderName, object details)
        {
            urlInitialized = device;
            rootAddress = date;
            idHandle = version;
            managerAvailable = name;
            UncheckQueue = folderName;
        }
    }
}
