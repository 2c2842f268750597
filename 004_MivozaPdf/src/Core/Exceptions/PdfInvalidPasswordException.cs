// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// The password does not open the file.
	/// </summary>
	public class PdfInvalidPasswordException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfInvalidPasswordException(string message) : base(message)
		{
		}
	}
}
