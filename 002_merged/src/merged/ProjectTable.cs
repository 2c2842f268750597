/*
 * Declares a two-value enumeration numbered 0 and 1.
 */
namespace merged
{
    public enum ProjectTable
    {
        lockCollection = 0,
        userDataList = 1,
    }
}
