// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// The data uses a feature that is not supported.
	/// </summary>
	public class PdfUnsupportedDataException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfUnsupportedDataException(string message) : base(message)
		{
		}
	}
}
