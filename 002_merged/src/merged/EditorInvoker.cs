namespace merged
{
	/// <summary>
	/// The platform's screen information (EditorOptions.Platform): the number of screens that
	/// AssistantType reports at start.
	/// </summary>
	public interface EditorInvoker
	{
		int NumberOfScreens { get; }
	}
}
