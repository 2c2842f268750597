// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// Base of the library's exceptions.
	/// </summary>
	public class PdfException : Exception
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfException(string message) : base(message)
		{
		}
	}
}
