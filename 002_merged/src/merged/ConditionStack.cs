namespace merged
{
	/// <summary>
	/// A condition that a resolver raises and clears (see BookmarkResolver): listeners keep the
	/// raised ones and count them, so a condition is known only by its identity.
	/// </summary>
	public interface ConditionStack
	{
	}
}
