using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a pen that uses a pattern for stroking.
	/// </summary>
	public class PdfPatternPen : PdfPen
	{
		private PdfColor m_patternUncoloredColor;

		/// <summary>
		/// Initializes a new instance of a PdfPatternPen class using the specified color and width.
		/// </summary>
		public PdfPatternPen(PdfPatternColor color, double width)
			: base(color, width)
		{
		}

		/// <summary>
		/// Initializes a new instance of the PdfPatternPen class that is a copy of the specified pattern pen.
		/// </summary>
        public PdfPatternPen(PdfPatternPen pen) : base(pen)
        {
        }

		/// <summary>
		/// Gets or sets the PdfColor of the PdfPatternPen.
		/// </summary>
		public override PdfColor Color
		{
			get
			{
				return color;
			}
			set
			{
				// Unlike the base pen, a pattern pen rejects null and any non-pattern color.
				if (value == null)
					throw new ArgumentNullException("Color", "Pattern color cannot be null.");
				if (!(value is PdfPatternColor))
					throw new ArgumentException("Only a pattern color can be used with a pattern pen.");
				color = value;
			}
		}

		/// <summary>
		/// Gets or sets the uncolored paint color for an uncolored pattern.
		/// </summary>
		public PdfColor UncoloredPatternPaintColor
		{
			get { return m_patternUncoloredColor; }
			set
			{
				// Null is accepted; a nested pattern color is rejected.
				if (value is PdfPatternColor)
					throw new ArgumentException("The paint color for an uncolored pattern cannot be another pattern color.");
				m_patternUncoloredColor = value;
			}
		}
	}
}
