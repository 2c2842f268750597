/*
 * Four cases valued 0 through 3, from lockCollection to activeColor.
 */
namespace merged
{
	enum DeploymentList
	{
		lockCollection,
		userDataList,
		cancelHandle,
		activeColor
	}
}
