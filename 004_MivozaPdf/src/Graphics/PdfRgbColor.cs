// RGB colour; missing from the tree, written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A colour in the DeviceRGB space.
	/// </summary>
	public class PdfRgbColor : PdfColor
	{
		private static readonly PdfRgbColorSpace rgbColorSpace = new PdfRgbColorSpace();

		private byte r;
		private byte g;
		private byte b;

		/// <summary>
		/// Black.
		/// </summary>
		public PdfRgbColor() : base(rgbColorSpace)
		{
		}

		/// <summary>
		/// A colour from its red, green and blue (0 to 255).
		/// </summary>
		public PdfRgbColor(byte r, byte g, byte b) : base(rgbColorSpace)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}

		/// <summary>Red, 0 to 255.</summary>
		public byte R { get { return r; } set { r = value; } }

		/// <summary>Green, 0 to 255.</summary>
		public byte G { get { return g; } set { g = value; } }

		/// <summary>Blue, 0 to 255.</summary>
		public byte B { get { return b; } set { b = value; } }

		/// <summary>Black.</summary>
		public static PdfRgbColor Black { get { return new PdfRgbColor(0, 0, 0); } }

		/// <summary>White.</summary>
		public static PdfRgbColor White { get { return new PdfRgbColor(255, 255, 255); } }

		public override PdfColor Copy()
		{
			return new PdfRgbColor(r, g, b);
		}

		internal override int DetachDockingPane(double[] values, int offset)
		{
			values[offset] = r / 255.0;
			values[offset + 1] = g / 255.0;
			values[offset + 2] = b / 255.0;
			return 3;
		}

		public override bool Equals(object obj)
		{
			PdfRgbColor other = obj as PdfRgbColor;
			return other != null && other.r == r && other.g == g && other.b == b;
		}

		public override int GetHashCode()
		{
			return (r << 16) | (g << 8) | b;
		}
	}
}
