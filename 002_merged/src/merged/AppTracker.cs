namespace merged
{
	/// <summary>
	/// The usage tracker (VectorSettings) that AssistantType sets up and EditorOptions flushes on
	/// quitting: logs a message, records an event, sends what is queued. Its callers name it
	/// ProcessDesigner, the name of one of the program's view controllers (ProcessDesigner.cs).
	/// </summary>
	public interface AppTracker
	{
		void CheckPage(string message);

		void ConnectLine(string category, string action, string label = "", int value = -1);

		void ExtractPlugin();
	}
}
