/*
 * Holds a string and a SecureString, and on Dispose it disposes the SecureString and sets both
 * fields to null.
 */
using System;
using System.Security;

namespace merged
{
	public sealed class ToolboxAttribute : IDisposable
	{

		public string urlInitialized;

		public SecureString userDataHandle;
		public ToolboxAttribute ()
		{
		}

		public void Dispose ()
		{
			DisposeOutline(true);
			GC.SuppressFinalize (this);
		}

		protected void DisposeOutline(bool disposing)
		{
			if (disposing)
			{
				if (userDataHandle != null) {
					userDataHandle.Dispose ();
				}
				// Because both fields are null after the first call, a repeated Dispose does
				// nothing.
				userDataHandle = null;
				urlInitialized = null;
			}

		}
	}
}
