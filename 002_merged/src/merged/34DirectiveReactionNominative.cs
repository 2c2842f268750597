/*
 * Declares a directory contract that works with Process references and DirectoryInfo, a flags
 * enum, and an unmanaged callback delegate that uses the C calling convention.
 */
using System;
using System.Runtime.InteropServices;

namespace merged
{
    public interface DirectoryAttribute
    {
        bool IncreaseFile(System.IO.DirectoryInfo p0);
        void PublishResource(ref System.Diagnostics.Process p0, System.IO.DirectoryInfo p1);
        void JoinCommand(ref System.Diagnostics.Process p0, System.IO.DirectoryInfo p1, System.IO.DirectoryInfo p2);
    }

    /// <summary>
    /// Zero stands for the empty set, and the other members are distinct powers of two that combine
    /// by bitwise OR; for example, 1 | 4 gives 5.
    /// </summary>
    [Flags]
    public enum DirectoryFactory
    {
        urlInitialized = 0,
        userDataHandle = 1,
        childOutput = 2,
        idHandle = 4,
        managerAvailable = 8,
        outputEnabled = 16
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DirectoryLoader(ref ControlQueue callback_info);
}
