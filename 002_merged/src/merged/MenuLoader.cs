namespace merged
{
	/// <summary>
	/// What the user chose in the licence view (BitmapToken.action), which its presenter
	/// CommandConverter answers.
	/// </summary>
	public enum MenuLoader
	{
		urlInitialized,
		userDataHandle,
		childOutput,
		idHandle,
		managerAvailable
	}
}
