namespace merged
{
	/// <summary>
	/// Describes one record type of a backup source: urlInitialized lists the files that hold
	/// it, userDataHandle the paths that belong to it, and childOutput the section it is listed
	/// under (one of OptionsEventArgs).
	/// </summary>
	public sealed class ActionDictionary
	{
		public string[] urlInitialized;

		public string[] userDataHandle;

		public string childOutput;
	}
}
