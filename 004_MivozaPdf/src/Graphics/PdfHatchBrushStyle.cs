// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Hatch pattern.
	/// </summary>
	public enum PdfHatchBrushStyle
	{
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
		Cross,
		DiagonalCross,
		CheckerBoard,
		SmallCircle,
		LargeCircle,
		SmallDisc,
		LargeDisc,
		SmallDiamond,
		LargeDiamond,
	}
}
