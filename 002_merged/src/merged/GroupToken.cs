/*
 * Eight cases valued 0 through 7, from lockCollection to nextLog.
 */
namespace merged
{
	public enum GroupToken
	{
		lockCollection,
		userDataList,
		cancelHandle,
		activeColor,
		previousMessage,
		addressHeader,
		nextWrapper,
		nextLog
	}
}
