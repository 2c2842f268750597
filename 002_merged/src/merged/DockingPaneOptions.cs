namespace merged
{
	/// <summary>
	/// Stand-in written from its caller (ClientTree.ExtractAction): the USB password window's
	/// state — entries editable, busy (spinner), completed (close button).
	/// </summary>
	public enum DockingPaneOptions
	{
		urlInitialized,
		userDataHandle,
		childOutput
	}
}
