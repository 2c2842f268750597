// CMYK colour; missing from the tree, written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A colour in the DeviceCMYK space.
	/// </summary>
	public class PdfCmykColor : PdfColor
	{
		private static readonly PdfCmykColorSpace cmykColorSpace = new PdfCmykColorSpace();

		private double c, m, y, k;

		/// <summary>
		/// A colour from cyan, magenta, yellow and black (0 to 1).
		/// </summary>
		public PdfCmykColor(double c, double m, double y, double k) : base(cmykColorSpace)
		{
			this.c = c;
			this.m = m;
			this.y = y;
			this.k = k;
		}

		/// <summary>Cyan, 0 to 1.</summary>
		public double C { get { return c; } set { c = value; } }

		/// <summary>Magenta, 0 to 1.</summary>
		public double M { get { return m; } set { m = value; } }

		/// <summary>Yellow, 0 to 1.</summary>
		public double Y { get { return y; } set { y = value; } }

		/// <summary>Black, 0 to 1.</summary>
		public double K { get { return k; } set { k = value; } }

		public override PdfColor Copy()
		{
			return new PdfCmykColor(c, m, y, k);
		}

		internal override int DetachDockingPane(double[] values, int offset)
		{
			values[offset] = c;
			values[offset + 1] = m;
			values[offset + 2] = y;
			values[offset + 3] = k;
			return 4;
		}

		public override bool Equals(object obj)
		{
			PdfCmykColor other = obj as PdfCmykColor;
			return other != null && other.c == c && other.m == m && other.y == y && other.k == k;
		}

		public override int GetHashCode()
		{
			return c.GetHashCode() ^ m.GetHashCode() ^ y.GetHashCode() ^ k.GetHashCode();
		}
	}
}
