using System;

namespace merged
{
	/// <summary>
	/// A database can't be opened: no connection factory was set, or the driver failed to open it.
	/// </summary>
	public sealed class ReferenceCollection : Exception
	{
		public ReferenceCollection (string message) : base (message)
		{
		}

		public ReferenceCollection (string message, Exception inner) : base (message, inner)
		{
		}
	}
}
