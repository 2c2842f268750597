// Lab colour; missing from the tree, written from its callers (PdfLabColorSpace).
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A colour in a Lab colour space.
	/// </summary>
	public class PdfLabColor : PdfColor
	{
		/// <summary>
		/// A colour of colorSpace.
		/// </summary>
		public PdfLabColor(PdfLabColorSpace colorSpace) : base(colorSpace)
		{
		}

		/// <summary>L* component.</summary>
		public double L { get; set; }

		/// <summary>a* component.</summary>
		public double A { get; set; }

		/// <summary>b* component.</summary>
		public double B { get; set; }

		public override PdfColor Copy()
		{
			return new PdfLabColor(ColorSpace as PdfLabColorSpace) { L = L, A = A, B = B };
		}

		internal override int DetachDockingPane(double[] values, int offset)
		{
			values[offset] = L;
			values[offset + 1] = A;
			values[offset + 2] = B;
			return 3;
		}
	}
}
