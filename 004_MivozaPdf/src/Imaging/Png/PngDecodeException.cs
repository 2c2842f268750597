/*
 * Declares the exception thrown for PNG decoding failures such as a bad signature; it just
 * forwards its message to PdfImageDecodeException.
 */
namespace Mivoza.Pdf.Imaging.Png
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
	public class PngDecodeException : PdfImageDecodeException
	{
		public PngDecodeException(string message) : base(message)
		{
		}
	}
}
