namespace merged
{
	/// <summary>
	/// The licence command that the menu's SDK actions (SolutionStack, PageInfo) report to their
	/// presenter ControlTable: urlInitialized checks the licence (QuoteBookmark), userDataHandle
	/// opens the purchase page (DeleteBitmap), childOutput opens contact support (AddDomain).
	/// </summary>
	public enum DeploymentCollection
	{
		urlInitialized,
		userDataHandle,
		childOutput
	}
}
