/*
 * Declares internal bit flags with a zero value and six single bits from 0x01 to 0x20.
 */
using System;

namespace merged
{
    [
        Flags
    ]
    internal enum
    StreamAttribute
    {
        lockCollection = 0x000,
        userDataList = 0x001,
        cancelHandle = 0x002,
        activeColor = 0x004,
        previousMessage = 0x008,
        addressHeader = 0x010,
        nextWrapper = 0x020,
        /// <summary>
        /// 0x3f equals 0x01|0x02|0x04|0x08|0x10|0x20, so this one value sets every single-bit flag.
        /// </summary>
        nextLog = 0x03f,
    }
}
