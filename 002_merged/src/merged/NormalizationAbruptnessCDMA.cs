/*
 * Binds the C library recv and send socket calls from libc.dylib through P/Invoke. It also
 * declares a contract with a boolean event and an object array.
 */
using System;
using System.Runtime.InteropServices;

namespace merged
{
    internal static class NodeOptions
    {
        private static string urlInitialized;
        /// <summary>
        /// The absolute libc.dylib path ties these bindings to macOS; each call returns the number
        /// of bytes transferred, or -1 on failure, as the POSIX calls do.
        /// </summary>
        [DllImport("/usr/lib/libc.dylib", EntryPoint = "recv")]
        public static extern int PublishResource(IntPtr p0, IntPtr p1, int p2, int p3);
        [DllImport("/usr/lib/libc.dylib", EntryPoint = "send")]
        public static extern int JoinCommand(IntPtr p0, IntPtr p1, int p2, int p3);
    }

    public interface NodeStream
    {
        event Action<bool> currentId;
        object[] AllocateEditor { get; }
    }
}
