/*
 * Defines a struct for native interop, laid out sequentially with byte packing so no padding sits
 * between fields. It holds two fixed-size byte arrays, a Cdecl callback, a context pointer, a
 * status word and five single-byte fields.
 */
using System;
using System.Runtime.InteropServices;

namespace merged
{
    [
        StructLayout(LayoutKind.Sequential, Pack = 0x001)
    ]
    internal struct
    PcitureCollection
    {
        /// <summary>
        /// Marshalled inline as exactly 8 bytes, not as a pointer to an array.
        /// </summary>
        [
            MarshalAs(
                UnmanagedType.ByValArray,
                SizeConst = 0x008
            ),
        ]
        public byte[] lockCollection;

        public WindowHelper
        callback;

        public IntPtr
        context;

        /// <summary>
        /// Marshalled inline as exactly 12 bytes.
        /// </summary>
        [
            MarshalAs(
                UnmanagedType.ByValArray,
                SizeConst = 0x00c
            ),
        ]
        public byte[] userDataList;

        public uint
        status;

        public byte
        primaryFlag;

        public byte
        secondaryFlag;

        public byte cancelHandle;

        public byte activeColor;

        public byte previousMessage;
    }
}
