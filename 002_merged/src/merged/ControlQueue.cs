/*
 * Defines a structure laid out for native interop. With Pack = 1 the fields sit back to back with
 * no padding. The two byte arrays marshal inline as fixed blocks of 8 and 12 bytes, and the
 * delegate field marshals as a C function pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace merged
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ControlQueue
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] urlInitialized;
        /// <summary>
        /// DirectoryLoader takes this struct by ref, so the callback stored here receives a
        /// structure of this same type.
        /// </summary>
        public DirectoryLoader userDataHandle;
        public IntPtr childOutput;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] idHandle;
        public uint managerAvailable;
        public byte outputEnabled;
        public byte rootAddress;
        public byte userDataLength;
        public byte parentReason;
        public byte queryHandle;
    }
}
