using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// Written from its callers (CommandQueue, DockingPaneScope, ProjectConverter): one device's
	/// backup in an iCloud account (urlInitialized): its id (userDataHandle), the device's name
	/// (managerAvailable), serial number (outputEnabled) and product type (userDataLength), and
	/// its snapshots (queryHandle).
	/// </summary>
	public sealed class RegistryInvoker
	{
		public readonly PageEventArgs urlInitialized;
		public string userDataHandle;
		public string managerAvailable;
		public string outputEnabled;
		public string userDataLength;
		public readonly List<ConfigContext> queryHandle = new List<ConfigContext>();

		public RegistryInvoker(PageEventArgs account) {
			this.urlInitialized = account;
		}
	}
}
