// A rectangle in visual coordinates (origin top left, y going down); missing from the tree,
// written from its callers.
using System;
using System.Globalization;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Rectangle given by its top-left corner and size, in visual coordinates.
	/// </summary>
	public class PdfVisualRectangle
	{
		/// <summary>
		/// An empty rectangle at the origin.
		/// </summary>
		public PdfVisualRectangle()
		{
		}

		/// <summary>
		/// A rectangle from its left, top, width and height.
		/// </summary>
		public PdfVisualRectangle(double left, double top, double width, double height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// A copy of another rectangle.
		/// </summary>
		public PdfVisualRectangle(PdfVisualRectangle rectangle)
			: this(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height)
		{
		}

		/// <summary>Left edge.</summary>
		public double Left { get; set; }

		/// <summary>Top edge.</summary>
		public double Top { get; set; }

		/// <summary>Width.</summary>
		public double Width { get; set; }

		/// <summary>Height.</summary>
		public double Height { get; set; }

		/// <summary>
		/// True when the point lies in the rectangle (edges included).
		/// </summary>
		public bool IsPointInRectangle(PdfPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");
			return point.X >= Left && point.X <= Left + Width && point.Y >= Top && point.Y <= Top + Height;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "[L:{0:0.######} T:{1:0.######} W:{2:0.######} H:{3:0.######}]", Left, Top, Width, Height);
		}
	}
}
