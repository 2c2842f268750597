using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents an ordered pair of double numbers: the width and the height of the rectangle.
	/// </summary>
	public class PdfSize
	{
		private double m_width;
		private double m_height;

		/// <summary>
		/// Initializes a new instance of the PdfSize class.
		/// </summary>
		public PdfSize()
		{
			m_width = 0;
			m_height = 0;
		}

		/// <summary>
		/// Initializes a new instance of the PdfSize class using the specified width and height.
		/// </summary>
		/// <param name="width">Width of the PdfSize.</param>
		/// <param name="height">Height of the PdfSize.</param>
		public PdfSize(double width, double height)
		{
			m_width = width;
			m_height = height;
		}

		/// <summary>
		/// Gets or sets the width of the PdfSize.
		/// </summary>
		public double Width { get { return m_width; } set { m_width = value; } }

		/// <summary>
		/// Gets or sets the height of the PdfSize.
		/// </summary>
		public double Height { get { return m_height; } set { m_height = value; } }

		/// <summary>
		/// Converts an PdfSize to a human readable string.
		/// </summary>
		public override string ToString()
		{
			// Uses the current culture, so the decimal separator may vary, unlike
			// PdfPoint.ToString.
			return String.Format("[{0:0.########}, {1:0.########}]", m_width, m_height);
		}
	}
}
