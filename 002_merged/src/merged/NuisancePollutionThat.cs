/*
 * Binds dlopen and dlsym from libc.dylib so that native libraries can be loaded and their symbols
 * looked up at run time. It also declares a parameterless delegate and a contract that exposes a
 * StackTrace.
 */
using System;
using System.Runtime.InteropServices;

namespace merged
{
    internal delegate void MethodScope();

    internal static class NetworkStack
    {
        private static string urlInitialized;
        [DllImport("/usr/lib/libc.dylib", EntryPoint = "dlsym")]
        public static extern IntPtr PublishResource(IntPtr p0, string p1);
        /// <summary>
        /// The mode argument defaults to 0; dlopen returns IntPtr.Zero when loading fails, and
        /// dlsym does the same for a missing symbol.
        /// </summary>
        [DllImport("/usr/lib/libc.dylib", EntryPoint = "dlopen")]
        public static extern IntPtr JoinCommand(string p0, int p1 = 0);
    }

    public interface NodeCollection
    {
        System.Diagnostics.StackTrace strace { get; }
    }
}
