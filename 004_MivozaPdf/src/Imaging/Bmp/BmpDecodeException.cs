/*
 * Declares the exception type for BMP decoding failures; it only forwards its message to
 * PdfImageDecodeException, so callers catching that base type also catch BMP errors.
 */
namespace Mivoza.Pdf.Imaging.Bmp
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Drawing;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Text;
	using global::Mivoza.Pdf;
	using global::Mivoza.Pdf.Core;
	using global::Mivoza.Pdf.Core.Cos;
	using global::Mivoza.Pdf.Graphics;
	public class BmpDecodeException : PdfImageDecodeException
	{
		public BmpDecodeException(string message) : base(message)
		{
		}
	}
}
