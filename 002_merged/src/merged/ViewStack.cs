/*
 * Declares an internal enumeration of sixteen consecutive values from 0x0 to 0xf.
 */
namespace merged
{
    internal enum ViewStack
    {
        /// <summary>
        /// The values are one apart and do not form bit flags, so OR-ing two of them gives another
        /// member; for example, 0x1|0x2 gives activeColor, 0x3.
        /// </summary>
        lockCollection = 0x000,
        userDataList = 0x001,
        cancelHandle = 0x002,
        activeColor = 0x003,
        previousMessage = 0x004,
        addressHeader = 0x005,
        nextWrapper = 0x006,
        nextLog = 0x007,
        addressLength = 0x008,
        valuesHeader = 0x009,
        valuesCount = 0x00a,
        pathID = 0x00b,
        filterMap = 0x00c,
        logHeader = 0x00d,
        linePosition = 0x00e,
        rootCaption = 0x00f,
    }
}
