using System;

namespace merged
{
	/// <summary>
	/// One record of an older backup's file list (Manifest.mbdb): domain, path, content hash,
	/// mode, size and the three times in seconds since 1970.
	/// </summary>
	public sealed class ContextStack
	{
		public string userDataHandle;
		public string childOutput;
		public byte[] outputEnabled;
		public int JoinSelection;
		public int valuesLength;
		public uint optionsInitialized;
		public uint idToken;
		public uint logInstance;

		/// <summary>
		/// A record's time as a date (UTC).
		/// </summary>
		public static DateTime UncheckEditor(uint seconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
		}
	}
}
