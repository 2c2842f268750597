/*
 * Declares a four-value enumeration numbered 0 through 3.
 */
namespace merged
{
    public enum TemplateProvider
    {
        lockCollection = 0,
        userDataList = 1,
        cancelHandle = 2,
        activeColor = 3,
    }
}
