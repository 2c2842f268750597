using System;

namespace merged
{
	/// <summary>
	/// The connection to a device failed (its service or a call to it).
	/// </summary>
	public sealed class TextFileProvider : Exception
	{
		public TextFileProvider (string message) : base (message)
		{
		}
	}
}
