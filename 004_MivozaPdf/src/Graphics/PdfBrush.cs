using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a brush that fills areas with a color.
	/// </summary>
	public class PdfBrush
	{
		/// <summary>
		/// Holds the brush color.
		/// </summary>
		protected PdfColor color;

		/// <summary>
		/// Creates a new instance of PdfBrush class.
		/// </summary>
		public PdfBrush() : this(new PdfRgbColor(0, 0, 0))
		{
		}

		/// <summary>
		/// Creates a new instance of PdfBrush class.
		/// </summary>
		public PdfBrush(PdfColor color)
		{
			// Goes through the setter, so the constructor also rejects pattern colors.
			this.Color = color;
		}

		/// <summary>
		/// Gets or sets color associated with brush.
		/// </summary>
		public virtual PdfColor Color
		{
			get
			{
				return this.color;
			}

			set
			{
				// A null color is accepted; only pattern colors are rejected.
				if (value is PdfPatternColor)
				{
					throw new ArgumentException("A pattern color can be used only with a pattern brush.");
				}
				this.color = value;
			}
		}
	}
}
