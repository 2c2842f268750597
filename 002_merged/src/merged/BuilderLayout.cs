namespace merged
{
	/// <summary>
	/// Finds the file that a record names by its path in the source.
	/// </summary>
	public delegate ConditionSet BuilderLayout(string path);
}
