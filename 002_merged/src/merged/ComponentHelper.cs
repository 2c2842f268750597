/*
 * Five cases valued 0 through 4, from lockCollection to previousMessage.
 */
namespace merged
{
	public enum ComponentHelper
	{
		lockCollection,
		userDataList,
		cancelHandle,
		activeColor,
		previousMessage
	}
}
