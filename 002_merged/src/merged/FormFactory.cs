/*
 * Exception type with a message and an optional inner exception; it adds nothing else.
 */
using System;

namespace merged
{
	public sealed class FormFactory : Exception
	{
		public FormFactory(string message)
			: base(message)
		{
		}

		public FormFactory(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
