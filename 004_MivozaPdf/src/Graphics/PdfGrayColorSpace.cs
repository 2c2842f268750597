// DeviceGray colour space; missing from the tree, written from its callers.
using System.ComponentModel;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The DeviceGray colour space.
	/// </summary>
	public class PdfGrayColorSpace : PdfColorSpace
	{
		public PdfGrayColorSpace() : base(PdfNames.DeviceGray)
		{
			type = PdfColorSpaceType.Gray;
		}

		public override bool Equals(object obj)
		{
			return obj is PdfGrayColorSpace;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal override string SaveStore
		{
			get { return "/DeviceGray"; }
		}

		public override int ColorComponentCount
		{
			get { return 1; }
		}

		internal override PdfColorSpaceType ShowReference
		{
			get { return PdfColorSpaceType.Gray; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			byte gray = (byte)(color[colorOffset] * 255 + 0.5);
			rgb[rgbOffset] = rgb[rgbOffset + 1] = rgb[rgbOffset + 2] = gray;
		}

		internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
			destination[destinationOffset] = source[sourceOffset];
		}

		internal override PdfColor CopyResource(double[] components)
		{
			return new PdfGrayColor(components[0]);
		}
	}
}
