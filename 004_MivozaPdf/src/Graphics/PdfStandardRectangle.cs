using System;
using System.Globalization;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a rectangle in particular specified by: the coordinates of its left and lower edges, called llx and lly; 
	/// and the coordinates of its right and upper edges, called urx and ury. 
	/// </summary>
	public class PdfStandardRectangle
	{
		private PdfCosArray m_rectangle;

		/// <summary>
		/// Initializes a new instance of the PdfStandardRectangle class.
		/// All coordinates are initialized to a zero.
		/// </summary>
		public PdfStandardRectangle()
		{
			m_rectangle = new PdfCosArray(new double[4]);
		}

		/// <summary>
		/// Initializes a new instance of the PdfStandardRectangle class using the specified coordinates of the PdfRectangle bounding box.
		/// </summary>
		/// <param name="llx">The x-axis value of the left lower corner of the rectangle.</param>
		/// <param name="lly">The y-axis value of the left lower corner of the rectangle.</param>
		/// <param name="urx">The x-axis value of the upper right corner of the rectangle.</param>
		/// <param name="ury">The y-axis value of the upper right corner of the rectangle.</param>
		public PdfStandardRectangle(double llx, double lly, double urx, double ury)
			: this(new double[] { llx, lly, urx, ury })
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfStandardRectangle class using the specified coordinates oh the PdfPoint ller left lower corner of the PdfRectangle and PdfPoint upper right corner. 
		/// </summary>
		/// <param name="ll">The PdfPoint left lower corner of the rectangle.</param>
		/// <param name="ur">The PdfPoint upper right corner of the rectangle.</param>
		public PdfStandardRectangle(PdfPoint ll, PdfPoint ur)
			: this()
		{
			// Corners are stored as given, with no reordering, so ll may end up right of or above
			// ur.
			this.LL = ll;
			this.UR = ur;
		}

		/// <summary>
		/// Initializes a new instance of the PdfStandardRectangle class using the specified PdfStandardRectangle object.
		/// </summary>
		/// <param name="rectangle">PdfRectangle object to copy the coordinates from.</param>
		public PdfStandardRectangle(PdfStandardRectangle rectangle)
			: this()
		{
			if (rectangle == null)
				throw new ArgumentNullException("rectangle");
			// The LL and UR getters return new points, so the copy shares no state with the
			// source.
			this.LL = rectangle.LL;
			this.UR = rectangle.UR;
		}

		internal PdfStandardRectangle(PdfCosArray m_rectangle)
		{
			double[] coords = m_rectangle.ExtractXmlFile();
			// Normalizes so index 0 and 1 hold the minimum; the passed array is reordered in place
			// and kept as the backing store.
			if (coords[0] > coords[2])
			{
				PdfCosObject temp = m_rectangle[0];
				m_rectangle[0] = m_rectangle[2];
				m_rectangle[2] = temp;
			}
			if (coords[1] > coords[3])
			{
				PdfCosObject temp = m_rectangle[1];
				m_rectangle[1] = m_rectangle[3];
				m_rectangle[3] = temp;
			}
			this.m_rectangle = m_rectangle;
		}

		/// <summary>
		/// The caller's array is reordered in place. Example: {10, 5, 2, 8} becomes {2, 5, 10, 8}.
		/// </summary>
		internal PdfStandardRectangle(double[] m_rectangle)
		{
			if (m_rectangle[0] > m_rectangle[2])
			{
				double temp = m_rectangle[0];
				m_rectangle[0] = m_rectangle[2];
				m_rectangle[2] = temp;
			}
			if (m_rectangle[1] > m_rectangle[3])
			{
				double temp = m_rectangle[1];
				m_rectangle[1] = m_rectangle[3];
				m_rectangle[3] = temp;
			}
			this.m_rectangle = new PdfCosArray(m_rectangle);
		}

		/// <summary>
		/// Gets or sets the underlying array of coordinates.
		/// </summary>
		internal PdfCosArray CosArray
		{
			get { return m_rectangle; }
			set { m_rectangle = value; }
		}

		/// <summary>
		/// Gets the x-axis value of the left lower corner of the rectangle.
		/// </summary>
		public double LLX
		{
			get { return m_rectangle.GetElementAsNumber(0); }
			internal set { m_rectangle[0] = new PdfCosNumber(value); }
		}

		/// <summary>
		/// Gets the y-axis value of the left-lower corner of the rectangle.
		/// </summary>
		public double LLY
		{
			get { return m_rectangle.GetElementAsNumber(1); }
			internal set { m_rectangle[1] = new PdfCosNumber(value); }
		}

		/// <summary>
		/// Gets  the PdfPoint from the left lower corner of the PdfRectangle.
		/// </summary>
		public PdfPoint LL
		{
			get { return new PdfPoint(m_rectangle.GetElementAsNumber(0), m_rectangle.GetElementAsNumber(1)); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("LL");
				m_rectangle[0] = new PdfCosNumber(value.X);
				m_rectangle[1] = new PdfCosNumber(value.Y);
			}
		}

		/// <summary>
		/// Gets the x-axis value of the upper right corner of the rectangle.
		/// </summary>
		public double URX
		{
			get { return m_rectangle.GetElementAsNumber(2); }
			internal set { m_rectangle[2] = new PdfCosNumber(value); }
		}

		/// <summary>
		/// Gets the y-axis value of the upper right corner of the rectangle.
		/// </summary>
		public double URY
		{
			get { return m_rectangle.GetElementAsNumber(3); }
			internal set { m_rectangle[3] = new PdfCosNumber(value); }
		}

		/// <summary>
		/// Gets the PdfPoint from the upper right corner of the PdfRectangle.
		/// </summary>
		public PdfPoint UR
		{
			get { return new PdfPoint(m_rectangle.GetElementAsNumber(2), m_rectangle.GetElementAsNumber(3)); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("UR");
				m_rectangle[2] = new PdfCosNumber(value.X);
				m_rectangle[3] = new PdfCosNumber(value.Y);
			}
		}

		/// <summary>
		/// Gets the width of the rectangle.
		/// </summary>
		public double Width
		{
			get { return URX - LLX; }
			internal set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Width cannot be less than zero.");
				// Moves the upper-right edge and keeps the lower-left fixed.
				URX = LLX + value;
			}
		}

		/// <summary>
		/// Gets the height of the rectangle.
		/// </summary>
		public double Height
		{
			get { return URY - LLY; }
			internal set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Height cannot be less than zero.");
				URY = LLY + value;
			}
		}

		/// <summary>
		/// Converts this PdfRectangle to a human-readable string.
		/// </summary>
		public override string ToString()
		{
			return string.Format((IFormatProvider)CultureInfo.InvariantCulture,
				"[LLX:{0:0.######} LLY:{1:0.######} URX:{2:0.######} URY:{3:0.######} W:{4:0.######} H:{5:0.######} ]", 
				LLX, LLY, URX, URY, Width, Height);
		}

		/// <summary>
		/// Determines if the specified PdfPoint lies inside or outside this PdfRectangle structure.
		/// </summary>
		public bool IsPointInRectangle(PdfPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");
			return IsPointInRectangle(point.X, point.Y);
		}

		/// <summary>
		/// Determines if the specified x and y values lies inside or outside this PdfRectangle structure.
		/// </summary>
		public bool IsPointInRectangle(double x, double y)
		{
			// Edges count as inside; the check assumes LL is at or below UR.
			if (x >= (double)LLX)
				if (x <= (double)URX)
					if (y >= (double)LLY)
						return y <= (double)URY;
			return false;
		}

		internal double[] ToArray()
		{
			return m_rectangle.ExtractXmlFile();
		}

		internal bool IsEmpty
		{
			// A null array or four zero coordinates both count as empty.
			get { return (((m_rectangle == null) || ((LLX == 0) && (LLY == 0) && (URX == 0) && (URY == 0)))); }
		}

		internal PdfPoint[] MapPoints(PdfPoint[] positions)
		{
			PdfPoint[] srcPoints = new PdfPoint[] { new PdfPoint(this.LLX, this.LLY), new PdfPoint(this.URX, this.URY) };
			return FunctionEditor.SplitMenu(srcPoints, positions);
		}
	}
}
