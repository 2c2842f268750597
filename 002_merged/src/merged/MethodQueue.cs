/*
 * Exception with a message and an inner exception, plus a public urlInitialized string field.
 */
using System;

namespace merged
{
	public sealed class MethodQueue : Exception
	{
		public string urlInitialized;

		public MethodQueue(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
