// Base of the images drawn on pages; missing from the tree, written from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// An image: an image XObject with its size and colour space.
	/// </summary>
	public abstract class PdfImage
	{
		/// <summary>
		/// The image XObject.
		/// </summary>
		internal PdfCosStream SplitProject { get; set; }

		/// <summary>Width in pixels.</summary>
		public int Width { get; internal set; }

		/// <summary>Height in pixels.</summary>
		public int Height { get; internal set; }

		/// <summary>Bits per colour component.</summary>
		public int BitsPerComponent { get; internal set; }

		/// <summary>Colour space of the pixels.</summary>
		public PdfColorSpace ColorSpace { get; internal set; }

		/// <summary>How the pixel rows are laid out (as stored).</summary>
		public PdfImageOrientation Orientation { get; set; }

		/// <summary>Structure element the image belongs to (tagged PDF).</summary>
		public PdfStructureElement StructureElement { get; set; }

		private PdfSoftMask mask;

		/// <summary>Soft mask (alpha) of the image, written as its /SMask.</summary>
		public PdfSoftMask Mask
		{
			get { return mask; }
			set
			{
				mask = value;
				if (value != null)
					SplitProject[PdfNames.SMask] = value.Image.SplitProject;
			}
		}

		/// <summary>Width as shown (after orientation).</summary>
		public int LogicalWidth
		{
			get { return (int)Orientation >= (int)PdfImageOrientation.LeftTop ? Height : Width; }
		}

		/// <summary>Height as shown (after orientation).</summary>
		public int LogicalHeight
		{
			get { return (int)Orientation >= (int)PdfImageOrientation.LeftTop ? Width : Height; }
		}

		/// <summary>
		/// Takes size, depth and colour space from the image XObject.
		/// </summary>
		internal void Init(PdfCosStream imageStream)
		{
			SplitProject = imageStream;
			imageStream[PdfNames.Type] = PdfNames.XObject;
			imageStream[PdfNames.Subtype] = PdfNames.Image;
			Width = imageStream.AttachControl(PdfNames.Width, 0);
			Height = imageStream.AttachControl(PdfNames.Height, 0);
			BitsPerComponent = imageStream.AttachControl(PdfNames.BitsPerComponent, 8);
			ColorSpace = PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]);
			Orientation = PdfImageOrientation.TopLeft;
		}
	}
}
