/*
 * Draws barcode parts onto one PdfGraphics target: thin lines, filled bars with no outline, and
 * text placed in a block area over a background strip. The target must be assigned through
 * CheckActivator before any drawing call, because every method uses the field directly.
 */
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	class ActivitySettings
	{
		PdfGraphics graphics;

		internal ActivitySettings ()
		{

		}

		/// <summary>
		/// Strokes the line with a fixed pen width of 0.3 in the given color.
		/// </summary>
		internal void ReduceTreeNode (double x1, double y1, double x2, double y2, PdfColor penColor)
		{
			PdfPen pen = new PdfPen (penColor, 0.3f);
			graphics.DrawLine (pen, x1, y1, x2, y2);
		}

		internal void BatchBuildConnection (double x, double y, double width, double height, PdfColor brushColor)
		{
			// A zero-height bar is skipped and nothing is drawn for it.
			if (height == 0)
				return;

			PdfBrush brush = new PdfBrush (brushColor);
			graphics.DrawRectangle (null, brush, x, y, width, height, 0);
		}

		/// <summary>
		/// Shorthand that centers the text horizontally in the block area.
		/// </summary>
		internal void SearchBuilder (string text, PdfFont pdfFont, double blockAreaX, double blockAreaY, double blockAreaWidth, double blockAreaHeight, double textWidth, PdfStringVerticalAlign verticalAlign, PdfColor foreColor, PdfColor backColor)
		{
			SearchBuilder (text, pdfFont, blockAreaX, blockAreaY, blockAreaWidth, blockAreaHeight, textWidth, PdfStringHorizontalAlign.Center, verticalAlign, foreColor, backColor);
		}

		internal void SearchBuilder (string text, PdfFont pdfFont, double blockAreaX, double blockAreaY, double blockAreaWidth, double blockAreaHeight, double textWidth, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, PdfColor foreColor, PdfColor backColor)
		{
			PdfBrush foreBrush = new PdfBrush (foreColor);
			PdfBrush backBrush = null;
			if (backColor != null)
				backBrush = new PdfBrush (backColor);

			double height = pdfFont.Size;

			PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions (pdfFont, null, foreBrush);
			PdfStringLayoutOptions pdfPdfStringLayoutOptions = new PdfStringLayoutOptions ();
			pdfPdfStringLayoutOptions.HorizontalAlign = horizontalAlign;
			pdfPdfStringLayoutOptions.VerticalAlign = verticalAlign;

			// The layout X is the anchor point for the chosen alignment: the block's left edge,
			// its middle or its right edge.
			switch (horizontalAlign) {
			case PdfStringHorizontalAlign.Center:
				pdfPdfStringLayoutOptions.X = blockAreaX + (blockAreaWidth / 2);
				break;
			case PdfStringHorizontalAlign.Right:
				pdfPdfStringLayoutOptions.X = blockAreaX + blockAreaWidth;
				break;
			case PdfStringHorizontalAlign.Left:
			default:
				pdfPdfStringLayoutOptions.X = blockAreaX;
				break;
			}

			if (verticalAlign == PdfStringVerticalAlign.Top) {
				// The background strip is centered on the block whatever the horizontal alignment,
				// textWidth wide and one font size tall.
				graphics.DrawRectangle (null, backBrush, blockAreaX + blockAreaWidth / 2 - textWidth / 2, blockAreaY, textWidth, height, 0.0);
				pdfPdfStringLayoutOptions.Y = blockAreaY;
			}

			if (verticalAlign == PdfStringVerticalAlign.Bottom) {
				// For a 10-point font in a block at Y 0 with height 50, the strip spans Y 40 to 50
				// and the text anchor sits at Y 49. For any other vertical alignment this method
				// draws no strip and sets no Y.
				graphics.DrawRectangle (null, backBrush, blockAreaX + blockAreaWidth / 2 - textWidth / 2, (blockAreaY + blockAreaHeight) - height, textWidth, height, 0.0);
				pdfPdfStringLayoutOptions.Y = blockAreaY + blockAreaHeight - height * 0.1d;
			}

			graphics.DrawString (text, appearanceOptions, pdfPdfStringLayoutOptions);
		}

		internal PdfGraphics CheckActivator {
			get {
				return graphics;
			}
			set {
				graphics = value;
			}
		}
	}
}
