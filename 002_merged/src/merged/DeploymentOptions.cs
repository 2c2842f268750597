namespace merged
{
	/// <summary>
	/// The style of a message the program shows, which picks the icon shown beside it.
	/// </summary>
	public enum DeploymentOptions
	{
		userDataList,
		cancelHandle,
		activeColor,
		previousMessage,
		addressHeader,
		nextWrapper,
		nextLog,
		addressLength
	}
}
