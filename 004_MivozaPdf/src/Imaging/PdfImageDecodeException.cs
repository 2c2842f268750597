// Missing from the tree; written from its callers.
using System;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// An image could not be decoded.
	/// </summary>
	public class PdfImageDecodeException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfImageDecodeException(string message) : base(message)
		{
		}
	}
}
