// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// The file's encryption is not supported or not valid.
	/// </summary>
	public class PdfEncryptionException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfEncryptionException(string message) : base(message)
		{
		}
	}
}
