namespace merged
{
	/// <summary>
	/// What the program knows about itself, read from its settings: its long name (the crash
	/// reporter's appLongName), its version label and the configured backup locations.
	/// </summary>
	public interface AssistantToken
	{
		string FormatMenuItem { get; }

		string ConnectLine { get; }

		System.Collections.Generic.IEnumerable<string> NavigateDisk { get; }
	}
}
