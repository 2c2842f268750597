namespace merged
{
	/// <summary>
	/// The exports' strings by name: formats, element names and captions. Their table is not in
	/// the repository and is not rebuilt: the name comes back as text.
	/// </summary>
	static class RequestCache
	{
		internal static string GetClassificationType (string name)
		{
			return name;
		}
	}
}
