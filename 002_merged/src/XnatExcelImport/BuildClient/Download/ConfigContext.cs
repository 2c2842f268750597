using System;

namespace merged
{
	/// <summary>
	/// One snapshot of a backup (RegistryInvoker): when it was taken, and the texts that the
	/// service gives with it (its name, the system version of the device, the key that
	/// DockingPaneScope.UncheckPartition hands on).
	/// </summary>
	public sealed class ConfigContext
	{
		public ConfigContext(RegistryInvoker backup, DateTime date, int number, bool flag, string name, string version, string key, string text)
		{
			urlInitialized = backup;
			rootAddress = date;
			childOutput = number;
			userDataLength = flag;
			UncheckQueue = name;
			idHandle = version;
			managerAvailable = key;
			outputEnabled = text;
		}

		/// <summary>
		/// The backup this snapshot belongs to.
		/// </summary>
		public RegistryInvoker urlInitialized { get; }

		public DateTime rootAddress { get; }

		public int childOutput { get; }

		public bool userDataLength { get; }

		public string UncheckQueue { get; }

		/// <summary>
		/// The device's system version, written as "Product Version" of a restored backup.
		/// </summary>
		public string idHandle { get; }

		public string managerAvailable { get; }

		public string outputEnabled { get; }
	}
}
