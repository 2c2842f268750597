/*
 * Declares a two-value enumeration numbered 0 and 1.
 */
namespace merged
{
    public enum SolutionService
    {
        lockCollection = 0,
        userDataList = 1,
    }
}
