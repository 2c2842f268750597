/*
 * Declares a four-value enumeration numbered 0 through 3.
 */
namespace merged
{
    public enum XmlFileDesigner
    {
        lockCollection = 0x000,
        userDataList = 0x001,
        cancelHandle = 0x002,
        activeColor = 0x003,
    }
}
