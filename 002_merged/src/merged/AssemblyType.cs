namespace merged
{
	/// <summary>
	/// The tabs of the preferences window (ServerTable.SearchTextFile opens it on one).
	/// </summary>
	public enum AssemblyType
	{
		urlInitialized,
		userDataHandle,
		childOutput,
		idHandle
	}
}
