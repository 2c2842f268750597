// Stand-in for ObjCRuntime.BaseWrapper: the base of 003_EVDANOR's protocol wrappers, which hold the
// handle of a native object that conforms to a protocol.
using System;

namespace ObjCRuntime
{
	public abstract partial class BaseWrapper : INativeObject, IDisposable
	{
		protected BaseWrapper (IntPtr handle, bool owns) { Handle = handle; }

		public IntPtr Handle { get; protected set; }

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing) => Handle = IntPtr.Zero;
	}
}
