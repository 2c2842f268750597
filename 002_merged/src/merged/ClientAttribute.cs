/*
 * Exception type with a message and an optional inner exception; it adds nothing else.
 */
using System;

namespace merged
{
	public sealed class ClientAttribute : Exception
	{
		public ClientAttribute(string message)
			: base(message)
		{
		}

		public ClientAttribute(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
