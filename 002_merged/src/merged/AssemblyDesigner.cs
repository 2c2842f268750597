namespace merged
{
	public enum AssemblyDesigner : int
	{
		activeQuery = 0, lineAvailable = 1, keywordsID = 2,
	}
}
