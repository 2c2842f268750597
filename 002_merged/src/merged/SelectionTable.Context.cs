using System;

namespace merged
{
	/// <summary>
	/// SelectionTable's app context: the sheets of the new-backup, message and password windows
	/// are presented through its Application. Kept apart from SelectionTable.cs because it rests
	/// on the start chain (AssistantType, NetworkToken), and compiles once that does.
	/// </summary>
	public partial class SelectionTable
	{
		/// <summary>
		/// The running app context, the one the start set.
		/// </summary>
		public static NetworkToken urlInitialized {
			get { return AssistantType.eig.ekk as NetworkToken; }
		}
	}
}
