using HappyFridayClient;

namespace merged
{
	/// <summary>
	/// The program's preference store (EditorOptions.Preferences), one per application name: records
	/// and texts by key, each kept either as secure or as plain (the flag), within an optional group.
	/// Written from its callers, the licence manager AssistantType and DeviceToken. The norbera
	/// version's callers name the same store StoreStack, with its typed members.
	/// </summary>
	public interface DeviceInvoker : norbera.services.StoreStack
	{
		/// <summary>
		/// Stores the record under the key, replacing what was there; true once it is written.
		/// </summary>
		bool JoinMemory (string key, ActivitySettings value, bool secure = false, string group = null);

		/// <summary>
		/// The record stored under the key, or null.
		/// </summary>
		ActivitySettings CloseProcess (string key, bool secure = false, string group = null);

		/// <summary>
		/// Removes the key, secure and plain; true when there was something to remove.
		/// </summary>
		bool BuildControl (string key, string group = null);

		/// <summary>
		/// The text stored under the key, or null.
		/// </summary>
		string ReduceGroup (string key, bool secure = false, string group = null);
	}
}
