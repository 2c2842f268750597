using System;

namespace merged
{
	/// <summary>
	/// A failure while extracting files, with a message for the user; the low-level cause is kept
	/// as the inner exception.
	/// </summary>
	public sealed class DeviceAttribute : Exception
	{
		public DeviceAttribute(string message) : base(message)
		{
		}

		public DeviceAttribute(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
