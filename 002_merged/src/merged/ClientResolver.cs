namespace merged
{
	/// <summary>
	/// Same members and implicit values, 0 and 1, as ClientDictionary.
	/// </summary>
	public enum ClientResolver
	{
		/// <summary>
		/// The cache.
		/// </summary>
		cache,
		/// <summary>
		/// The etag.
		/// </summary>
		etag
	}
}
