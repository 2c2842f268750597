/*
 * Declares a six-value enumeration numbered 0 through 5.
 */
namespace merged
{
    public enum NetworkLayout
    {
        lockCollection = 0,
        userDataList = 1,
        cancelHandle = 2,
        activeColor = 3,
        previousMessage = 4,
        addressHeader = 5,
    }
}
