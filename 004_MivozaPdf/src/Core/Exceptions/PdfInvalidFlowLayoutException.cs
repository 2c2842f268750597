// Missing from the tree; written from its callers.
using System;

namespace Mivoza.Pdf.Core.Exceptions
{
	/// <summary>
	/// Flow content cannot be laid out.
	/// </summary>
	public class PdfInvalidFlowLayoutException : PdfException
	{
		/// <summary>
		/// Initializes the exception with a message.
		/// </summary>
		public PdfInvalidFlowLayoutException(string message) : base(message)
		{
		}
	}
}
