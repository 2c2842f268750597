namespace merged
{
	/// <summary>
	/// Describes one record type of a backup source: urlInitialized lists the files that hold
	/// it, userDataHandle the paths that belong to it, and childOutput the reader that parses it.
	/// </summary>
	public sealed class ActionDictionary
	{
		public string[] urlInitialized;

		public string[] userDataHandle;

		public OptionsEventArgs childOutput;
	}
}
