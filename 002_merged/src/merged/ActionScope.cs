namespace merged
{
	/// <summary>
	/// The kind of a backup source, by which the source list groups its entries.
	/// </summary>
	public enum ActionScope
	{
		rootAddress,
		userDataLength,
		parentReason
	}
}
