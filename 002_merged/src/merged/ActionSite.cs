/*
 * Three cases valued 0 through 2, from lockCollection to cancelHandle.
 */
namespace merged
{   
    public enum ActionSite
    {
        lockCollection,
        userDataList,
        cancelHandle
    }
}
