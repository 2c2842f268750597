// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// A page content stream is not valid.
	/// </summary>
	public class PdfInvalidPageContentException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfInvalidPageContentException(string message) : base(message)
		{
		}
	}
}
