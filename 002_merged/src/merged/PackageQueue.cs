/*
 * Interop structure that records its own marshaled size, a name marshaled as a platform string,
 * and an optional GUID copied into unmanaged memory that Dispose releases.
 */
using System;
using System.Runtime.InteropServices;


	namespace merged {
	internal partial struct PackageQueue : IDisposable {

		/// <summary>
		/// The size of this structure.
		/// </summary>
		public uint variableHandle;

		[MarshalAs(UnmanagedType.LPTStr)]
		public string elo;

		public IntPtr elp;

		public IntPtr uriList;


		public PackageQueue(string name, Guid id) {
			this.variableHandle = (uint) Marshal.SizeOf(typeof (PackageQueue));
			elo = name;
			// An empty GUID leaves the pointer zero, so Dispose has nothing to free.
			if (id != Guid.Empty) {
				uriList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof (Guid)));
				Marshal.StructureToPtr(id, uriList, true);
			} else {
				uriList = IntPtr.Zero;
			}
			elp = IntPtr.Zero;
		}


		public void Dispose() {
			FormatMenuItem(true);
		}

		/// <summary>
		/// Frees the id's memory, if any was allocated.
		/// </summary>
		void FormatMenuItem(bool disposing) {
			if (uriList != IntPtr.Zero) {
				Marshal.FreeHGlobal(uriList);
				// Zeroing the pointer makes a second Dispose a no-op instead of a double free.
				uriList = IntPtr.Zero;
			}
		}
	}
}
