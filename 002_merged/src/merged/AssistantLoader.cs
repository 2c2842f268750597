namespace merged
{
	/// <summary>
	/// What an export kind answers for a CommandType (written from its callers: the ExitBitmap
	/// overrides fill urlInitialized with the kind's extra option names, and PathSet.TestBuilder
	/// reads them, null meaning none).
	/// </summary>
	public class AssistantLoader
	{
		public string[] urlInitialized;
	}
}
