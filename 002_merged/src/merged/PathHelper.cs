/*
 * Declares a three-value enumeration numbered 0 through 2.
 */
namespace merged
{
    public enum PathHelper
    {
        lockCollection = 0,
        userDataList = 1,
        cancelHandle = 2,
    }
}
