using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// One backup of the signed-in account (OutlineLoader.metadata lists them): its id, the device's
	/// name, product type and serial number (written to a restored backup's Info.plist), and its
	/// snapshots.
	/// </summary>
	public sealed class RegistryInvoker
	{
		public RegistryInvoker(PageEventArgs metadata)
		{
			urlInitialized = metadata;
		}

		/// <summary>
		/// The account listing that holds this backup.
		/// </summary>
		public PageEventArgs urlInitialized { get; }

		public string userDataHandle { get; set; }

		public string managerAvailable { get; set; }

		public string userDataLength { get; set; }

		public string outputEnabled { get; set; }

		public List<ConfigContext> queryHandle { get; } = new List<ConfigContext>();
	}
}
