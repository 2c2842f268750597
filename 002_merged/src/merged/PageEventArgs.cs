using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// Written from its callers (OutlineLoader.metadata, CommandQueue): a signed-in iCloud
	/// account (userDataHandle, its id) and its device backups (urlInitialized).
	/// </summary>
	public sealed class PageEventArgs
	{
		public readonly string userDataHandle;
		public readonly List<RegistryInvoker> urlInitialized = new List<RegistryInvoker>();

		public PageEventArgs(string accountId) {
			this.userDataHandle = accountId;
		}
	}
}
