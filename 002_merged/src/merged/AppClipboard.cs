namespace merged
{
	/// <summary>
	/// The injected clipboard (EditorOptions.Clipboard): AssistantType puts the client id on it.
	/// Its callers name it DatabaseLayout, the name of the program's log-style enum
	/// (DatabaseLayout.cs).
	/// </summary>
	public interface AppClipboard
	{
		void ConnectLine(string text);
	}
}
