// Gray colour; missing from the tree, written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// A colour in the DeviceGray space.
	/// </summary>
	public class PdfGrayColor : PdfColor
	{
		private static readonly PdfGrayColorSpace grayColorSpace = new PdfGrayColorSpace();

		private double gray;

		/// <summary>
		/// A gray level, 0 (black) to 1 (white).
		/// </summary>
		public PdfGrayColor(double gray) : base(grayColorSpace)
		{
			this.gray = gray;
		}

		/// <summary>Gray level, 0 to 1.</summary>
		public double Gray { get { return gray; } set { gray = value; } }

		public override PdfColor Copy()
		{
			return new PdfGrayColor(gray);
		}

		internal override int DetachDockingPane(double[] values, int offset)
		{
			values[offset] = gray;
			return 1;
		}

		public override bool Equals(object obj)
		{
			PdfGrayColor other = obj as PdfGrayColor;
			return other != null && other.gray == gray;
		}

		public override int GetHashCode()
		{
			return gray.GetHashCode();
		}
	}
}
