namespace merged
{
	/// <summary>
	/// What the usage tracker sends with every request: the tracking id (nothing is sent without
	/// it), the client id, the program's name and its version.
	/// </summary>
	public sealed class SolutionCollection
	{
		public string variableHandle;

		public string uriList;

		public string versionInstance;

		public string fontAvailable;
	}
}
