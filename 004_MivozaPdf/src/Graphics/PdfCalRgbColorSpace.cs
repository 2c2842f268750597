// CalRGB colour space; missing from the tree, written from its callers (PdfCalRgbColor and the
// colour space factory). Colours are drawn as RGB, with each component raised to the space's
// gamma.
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// The CalRGB colour space: [/CalRGB dictionary].
	/// </summary>
	public class PdfCalRgbColorSpace : PdfColorSpace
	{
		internal PdfCalRgbColorSpace(PdfCosArray cosArray) : base(cosArray)
		{
			type = PdfColorSpaceType.CalRgb;
		}

		public PdfCalRgbColorSpace() : base(new PdfCosArray())
		{
			CosArray.Add(new PdfCosName("/CalRGB"));
			PdfCosDictionary dictionary = new PdfCosDictionary();
			dictionary[PdfNames.WhitePoint] = new PdfCosArray(new double[] { 0.9505, 1, 1.089 });
			CosArray.Add(dictionary);
			type = PdfColorSpaceType.CalRgb;
		}

		internal PdfCosArray CosArray
		{
			get { return QuoteNode as PdfCosArray; }
		}

		private double GetGamma(int index)
		{
			PdfCosDictionary dictionary = CosArray.Length > 1 ? CosArray[1] as PdfCosDictionary : null;
			PdfCosArray gamma = dictionary == null ? null : dictionary[PdfNames.Gamma] as PdfCosArray;
			PdfCosNumber value = gamma != null && gamma.Length > index ? gamma[index] as PdfCosNumber : null;
			return value == null ? 1 : value.Value;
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
			double[] device = new double[3];
			SelectMenuItem(color, colorOffset, device, 0);
			for (int i = 0; i < 3; i++)
				rgb[rgbOffset + i] = (byte)(device[i] * 255 + 0.5);
		}

		internal override void SelectMenuItem(double[] source, int sourceOffset, double[] destination, int destinationOffset)
		{
			for (int i = 0; i < 3; i++)
				destination[destinationOffset + i] = System.Math.Pow(source[sourceOffset + i], GetGamma(i));
		}

		internal override PdfColor CopyResource(double[] components)
		{
			return new PdfCalRgbColor(this) { Red = components[0], Green = components[1], Blue = components[2] };
		}
	}
}
