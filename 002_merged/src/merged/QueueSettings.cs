namespace merged
{
	/// <summary>
	/// One button of a DiskQueue message: its text and its kind (a plain button, or the one
	/// that cancels).
	/// </summary>
	public sealed class QueueSettings
	{
		public enum DialogDictionary
		{
			variableHandle,
			versionInstance
		}

		public readonly string variableHandle;
		public readonly DialogDictionary uriList;

		public QueueSettings(string text, DialogDictionary kind)
		{
			variableHandle = text;
			uriList = kind;
		}
	}
}
