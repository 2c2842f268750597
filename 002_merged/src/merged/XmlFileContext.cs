/*
 * Declares internal single-bit values from 0x001 to 0x800. The value 0x008 is skipped, so the
 * sequence jumps from cancelHandle at 0x004 to activeColor at 0x010.
 */
namespace merged
{
    internal enum XmlFileContext
    {
        lockCollection = 0x001,
        userDataList = 0x002,
        cancelHandle = 0x004,
        activeColor = 0x010,
        previousMessage = 0x020,
        addressHeader = 0x040,
        nextWrapper = 0x080,
        nextLog = 0x100,
        addressLength = 0x200,
        valuesHeader = 0x400,
        valuesCount = 0x800,
    }
}
