// Pattern colour space; missing from the tree, written from its callers.
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The Pattern colour space; a colour of it paints with a pattern.
	/// </summary>
	public class PdfPatternColorSpace : PdfColorSpace
	{
		private PdfPattern pattern;

		/// <summary>
		/// A pattern space painting with pattern.
		/// </summary>
		public PdfPatternColorSpace(PdfPattern pattern) : base(new PdfCosArray())
		{
			type = PdfColorSpaceType.Pattern;
			this.pattern = pattern;
			RebuildPane.Add(PdfNames.Pattern);
			RebuildPane.Add(PdfNames.DeviceRGB);
		}

		internal PdfPatternColorSpace(PdfCosArray array) : base(array ?? new PdfCosArray())
		{
			type = PdfColorSpaceType.Pattern;
			if (RebuildPane.Length == 0)
				RebuildPane.Add(PdfNames.Pattern);
		}

		/// <summary>
		/// The pattern painted.
		/// </summary>
		public PdfPattern Pattern
		{
			get { return pattern; }
		}

		/// <summary>
		/// The COS array: [/Pattern underlying-space].
		/// </summary>
		internal PdfCosArray RebuildPane
		{
			get { return QuoteNode as PdfCosArray; }
		}

		internal override string SaveStore
		{
			get { return "/Pattern"; }
		}

		internal override string BatchBuildTemplate
		{
			get { return "SCN"; }
		}

		internal override string EnableToolbox
		{
			get { return "scn"; }
		}

		public override int ColorComponentCount
		{
			get { return 1; }
		}

		internal override PdfColorSpaceType ShowReference
		{
			get { return PdfColorSpaceType.Pattern; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
		{
			rgb[rgbOffset] = rgb[rgbOffset + 1] = rgb[rgbOffset + 2] = 0;
		}

		internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
			destination[destinationOffset] = source[sourceOffset];
		}

		internal override PdfColor CopyResource(double[] components)
		{
			return new PdfPatternColor(this);
		}
	}
}
