using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines a brush that uses a pattern for filling.
	/// </summary>
	public class PdfPatternBrush : PdfBrush
	{
		private PdfColor m_patternUncoloredColor;

		/// <summary>
		/// Initializes a new instance of a PdfPatternBrush class using the specified color.
		/// </summary>
		public PdfPatternBrush(PdfPatternColor color)
			: base(color)
		{

		}

		/// <summary>
		/// Gets or sets the color of the PdfPatternBrush.
		/// </summary>
		public override PdfColor Color
		{
			get
			{
				return color;
			}
			set
			{
				// Unlike the base brush, a pattern brush rejects null and any non-pattern color.
				if (value == null)
					throw new ArgumentNullException("Color", "Pattern color cannot be null.");
				if (!(value is PdfPatternColor))
					throw new ArgumentException("Only a pattern color can be used with a pattern brush.");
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
				// Null is accepted; only another pattern color is rejected.
				if (value is PdfPatternColor)
					throw new ArgumentException("The paint color for an uncolored pattern cannot be another pattern color.");
				m_patternUncoloredColor = value;
			}
		}
	}
}
