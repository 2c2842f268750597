// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// The PDF data is damaged or not valid.
	/// </summary>
	public class PdfInvalidDataException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfInvalidDataException(string message) : base(message)
		{
		}
	}
}
