namespace merged
{
	/// <summary>
	/// The injected clipboard (EditorOptions.Clipboard); nothing reads from it yet. Its callers
	/// name it DatabaseLayout, the name of the program's log-style enum (DatabaseLayout.cs).
	/// </summary>
	public interface AppClipboard
	{
	}
}
