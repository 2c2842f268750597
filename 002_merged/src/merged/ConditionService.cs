/*
 * Binds the libc recv and send socket calls through P/Invoke on macOS. Each takes a descriptor, a
 * buffer pointer, a byte length and flags, and returns the byte count or -1.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace merged
{
	static class ConditionService
	{
		static string lockCollection;

		[DllImport("/usr/lib/libc.dylib", EntryPoint = "recv")]
		public static extern int ToggleRegistry(nint p0, nint p1, int p2, int p3);

		[DllImport("/usr/lib/libc.dylib", EntryPoint = "send")]
		public static extern int BuildDisk(nint p0, nint p1, int p2, int p3);
	}
}
