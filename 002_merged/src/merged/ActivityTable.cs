namespace merged
{
	/// <summary>
	/// Shows a dialog as an ActivityQueue describes it (its text, its kind and its buttons) and
	/// hands back the number of the button chosen and the name that goes with it.
	/// </summary>
	public interface ActivityTable
	{
		(int, string) JoinCommand (ActivityQueue dialog);
	}
}
