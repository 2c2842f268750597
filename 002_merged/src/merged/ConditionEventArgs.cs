namespace merged
{
	/// <summary>
	/// Change kinds with implicit values 0, 1 and 2 in declaration order.
	/// </summary>
	public enum ConditionEventArgs
	{
		added,
		changed,
		removed
	}
}
