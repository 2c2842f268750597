namespace merged
{
	/// <summary>
	/// The exports' header lines by name. Their table is not in the repository and is not
	/// rebuilt: the name comes back as text.
	/// </summary>
	static class ActionShell
	{
		internal static string GetClassificationType (string name)
		{
			return name;
		}
	}
}
