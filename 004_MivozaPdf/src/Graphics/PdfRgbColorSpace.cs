// DeviceRGB colour space; missing from the tree, written from its callers.
using System.ComponentModel;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The DeviceRGB colour space.
	/// </summary>
	public class PdfRgbColorSpace : PdfColorSpace
	{
		public PdfRgbColorSpace() : base(PdfNames.DeviceRGB)
		{
			type = PdfColorSpaceType.Rgb;
		}

		public override bool Equals(object obj)
		{
			return obj is PdfRgbColorSpace;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal override string SaveStore
		{
			get { return "/DeviceRGB"; }
		}

		public override int ColorComponentCount
		{
			get { return 3; }
		}

		internal override PdfColorSpaceType ShowReference
		{
			get { return PdfColorSpaceType.Rgb; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			for (int i = 0; i < 3; i++)
				rgb[rgbOffset + i] = (byte)(color[colorOffset + i] * 255 + 0.5);
		}

		internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
			for (int i = 0; i < 3; i++)
				destination[destinationOffset + i] = source[sourceOffset + i];
		}

		internal override PdfColor CopyResource(double[] components)
		{
			return new PdfRgbColor((byte)(components[0] * 255 + 0.5), (byte)(components[1] * 255 + 0.5), (byte)(components[2] * 255 + 0.5));
		}
	}
}
