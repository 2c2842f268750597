namespace merged
{
	/// <summary>
	/// Change kinds with implicit values 0, 1 and 2 in declaration order. The same three values
	/// are the main window's start-up stages (TemplateSerializer.PrintAssembly): on load it runs
	/// every childOutput action, then userDataHandle, then urlInitialized.
	/// </summary>
	public enum ConditionEventArgs
	{
		added,
		changed,
		removed,
		urlInitialized = added,
		userDataHandle = changed,
		childOutput = removed
	}
}
