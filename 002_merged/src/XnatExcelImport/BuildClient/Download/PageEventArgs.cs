using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// The signed-in account's listing (OutlineLoader.metadata): its backups, one RegistryInvoker
	/// a device, each with its snapshots.
	/// </summary>
	public sealed class PageEventArgs
	{
		/// <summary>
		/// The account's id, the key of CommandQueue's loaders.
		/// </summary>
		public string userDataHandle { get; set; }

		public List<RegistryInvoker> urlInitialized { get; } = new List<RegistryInvoker>();
	}
}
