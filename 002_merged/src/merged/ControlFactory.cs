namespace merged
{
	/// <summary>
	/// Marks an item that a list shows and the user can pick (see OptionsType, which adds the
	/// selection flags).
	/// </summary>
	public interface ControlFactory
	{
	}
}
