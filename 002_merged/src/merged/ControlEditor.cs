/*
 * Numbering starts at 1, so userDataList is 2, cancelHandle is 3 and activeColor is 4, and no case
 * has the value 0.
 */
namespace merged
{
	enum ControlEditor
	{
		lockCollection = 1,
		userDataList,
		cancelHandle,
		activeColor
	}
}
