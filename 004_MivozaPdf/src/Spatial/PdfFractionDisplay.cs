using System;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// How the fractional part of a measured value is displayed.
	/// </summary>
	public enum PdfFractionDisplay
	{
		/// <summary>
		/// Shown as a decimal.
		/// </summary>
		Decimal,
		/// <summary>
		/// Shown as a fraction.
		/// </summary>
		Fraction,
		/// <summary>
		/// Rounded to the nearest whole unit.
		/// </summary>
		Round,
		/// <summary>
		/// Truncated to whole units.
		/// </summary>
		Truncate
	}
}
