namespace merged
{
	/// <summary>
	/// Where a reader or extractor finds its files (written from its callers: the extractors'
	/// UncheckQueue overrides and LineDesigner.LocationMode): urlInitialized for the first way,
	/// userDataHandle for the second.
	/// </summary>
	public enum LineToken
	{
		urlInitialized,
		userDataHandle
	}
}
