using System;
using System.Globalization;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents an ordered pair of x and y double-point coordinates that defines a point in a two-dimensional plan.
	/// </summary>
	public class PdfPoint
	{
		/// <summary>
		/// Internal fields let PdfMatrix transform points in place without going through the
		/// properties.
		/// </summary>
		internal double m_x;
		internal double m_y;

		/// <summary>
		/// Initializes a new instance of the PdfPoint class at the origin.
		/// </summary>
		public PdfPoint()
		{
			m_x = 0;
			m_y = 0;
		}

		/// <summary>
		/// Initializes a new instance of the PdfPoint class using the specified coordinates.
		/// x - X coordinate of PdfPoint.
		/// y - Y coordinate of PdfPoint.
		/// </summary>
		public PdfPoint(double x, double y)
		{
			m_x = x;
			m_y = y;
		}

		/// <summary>
		/// Initializes a new instance of the PdfPoints class using the specified PdfPoint.
		/// </summary>
        public PdfPoint(PdfPoint point)
        {
            if (point == null)
                throw new ArgumentNullException("point");
            m_x = point.m_x;
            m_y = point.m_y;
        }

		/// <summary>
		/// Gets or sets the x-coordinate of this PdfPoint.
		/// </summary>
		public double X { get { return m_x; } set { m_x = value; } }

		/// <summary>
		/// Gets or sets the y-coordinate of this PdfPoint.
		/// </summary>
		public double Y { get { return m_y; } set { m_y = value; } }

		/// <summary>
		/// Converts this PdfPoint to a human readable string.
		/// </summary>
		public override string ToString()
		{
			// Invariant culture keeps a '.' decimal separator; up to eight fractional digits, with
			// trailing zeros dropped.
			return string.Format((IFormatProvider)CultureInfo.InvariantCulture, "X: {0:0.########}; Y: {1:0.########}", m_x, m_y);
		}
	}
}
