namespace merged
{
	/// <summary>
	/// The call-log export's strings by name. Their table is not in the repository and is not
	/// rebuilt: the name comes back as text.
	/// </summary>
	static class PropagationFilter
	{
		internal static string GetClassificationType (string name)
		{
			return name;
		}
	}
}
