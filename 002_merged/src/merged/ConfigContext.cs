using System;

namespace merged
{
	/// <summary>
	/// Written from its callers (CommandQueue, DockingPaneScope, ProjectConverter): one snapshot
	/// of a device's iCloud backup (urlInitialized): its date (rootAddress), size, whether it is
	/// complete, its id, name (UncheckQueue), the system version it was taken on (idHandle) and
	/// the partition it lists (managerAvailable).
	/// </summary>
	public sealed class ConfigContext
	{
		public readonly RegistryInvoker urlInitialized;
		public readonly DateTime rootAddress;
		public readonly long userDataLength;
		public readonly bool outputEnabled;
		public readonly string userDataHandle;
		public readonly string UncheckQueue;
		public readonly string idHandle;
		public readonly string managerAvailable;

		public ConfigContext(RegistryInvoker device, DateTime date, long size, bool complete, string id, string name, string systemVersion, string partition) {
			this.urlInitialized = device;
			this.rootAddress = date;
			this.userDataLength = size;
			this.outputEnabled = complete;
			this.userDataHandle = id;
			this.UncheckQueue = name;
			this.idHandle = systemVersion;
			this.managerAvailable = partition;
		}
	}
}
