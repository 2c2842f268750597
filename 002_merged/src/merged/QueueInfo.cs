namespace merged
{
	/// <summary>
	/// The kind of a data source, which decides how its extraction reports progress.
	/// </summary>
	public enum QueueInfo
	{
		urlInitialized,
		userDataHandle
	}
}
