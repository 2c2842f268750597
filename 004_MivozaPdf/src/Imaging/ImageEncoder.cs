// Base of the image encoders (PNG, TIFF) that save extracted images. Missing from the tree;
// written from its subclasses and callers.
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// Encodes raw pixel data of the given size into an image file format.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ImageEncoder
	{
		/// <summary>Width in pixels.</summary>
		protected int width;

		/// <summary>Height in pixels.</summary>
		protected int height;

		/// <summary>Bits per colour component.</summary>
		protected int bitsPerComponent;

		/// <summary>The raw pixel rows.</summary>
		protected PdfStream input;

		/// <summary>
		/// An encoder of width x height pixels read from input.
		/// </summary>
		protected ImageEncoder(int width, int height, PdfStream input)
		{
			this.width = width;
			this.height = height;
			this.input = input;
		}

		/// <summary>
		/// Gets or sets the bits per colour component.
		/// </summary>
		public int BitsPerComponent
		{
			get { return bitsPerComponent; }
			set { bitsPerComponent = value; }
		}

		/// <summary>
		/// Gets or sets the raw pixel rows.
		/// </summary>
		public PdfStream Input
		{
			get { return input; }
			set { input = value; }
		}

		/// <summary>
		/// Writes the encoded image to outputStream.
		/// </summary>
		public abstract void Encode(Stream outputStream);
	}
}
