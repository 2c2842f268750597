/*
 * Draws lines, filled rectangles and boxed text through the PdfGraphics held in LoadAction, which
 * must be assigned before any drawing call because the constructor leaves it null. The OpenPane
 * overload without halign forwards with centred horizontal alignment.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class OptionsLoader
    {
        private PdfGraphics m_Graphics;

        internal OptionsLoader()
        {
        }

        internal PdfGraphics LoadAction
        {
            get
            {
                return m_Graphics;
            }
            set
            {
                m_Graphics = value;
            }
        }

        internal void DeleteQueue(double x1, double y1, double x2, double y2, PdfColor color)
        {
            // Lines are always drawn with a fixed 0.3 pen width.
            PdfPen pen = new PdfPen(color, 0.3f);
            this.m_Graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        internal void HideStream(double x, double y, double width, double height, PdfColor color)
        {
            // Zero width draws nothing; the rectangle is filled only, with no pen.
            if (width == 0)
                return;

            PdfBrush brush = new PdfBrush(color);
            this.m_Graphics.DrawRectangle(null, brush, x, y, width, height, 0);
        }

        internal void OpenPane(string text, PdfFont font, double x, double y, double width, double height, double horzOffset, PdfStringVerticalAlign valign, PdfColor penColor, PdfColor textColor)
        {
            OpenPane(text, font, x, y, width, height, horzOffset, PdfStringHorizontalAlign.Center, valign, penColor, textColor);
        }

        internal void OpenPane(string text, PdfFont font, double x, double y, double width, double height, double horzOffset, PdfStringHorizontalAlign halign, PdfStringVerticalAlign valign, PdfColor penColor, PdfColor textColor)
        {
            PdfBrush textBrush = new PdfBrush(textColor);
            PdfBrush borderBrush = null;

            // A null penColor leaves the box brush null.
            if (penColor != null)
                borderBrush = new PdfBrush(penColor);

            double fontSize = font.Size;

            PdfStringAppearanceOptions options = new PdfStringAppearanceOptions(font, null, textBrush);

            PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
            layoutOptions.HorizontalAlign = halign;
            layoutOptions.VerticalAlign = valign;

            //horizontal align.
            switch (halign)
            {
                // X is the anchor for the chosen alignment: cell centre, right edge, or left edge
                // for any other value.
                case PdfStringHorizontalAlign.Center:
                    layoutOptions.X = x + width / 2.0;
                    break;
                case PdfStringHorizontalAlign.Right:
                    layoutOptions.X = x + width;
                    break;
                default:
                    layoutOptions.X = x;
                    break;
            }

            // Middle draws a box fontSize high and horzOffset wide, centred on the cell whatever
            // halign is, at y; e.g. x 10, width 100, horzOffset 40 gives a box from 40 to 80.
            if (valign == PdfStringVerticalAlign.Middle)
            {
                this.m_Graphics.DrawRectangle(null, borderBrush, x + width / 2.0 - horzOffset / 2.0, y, horzOffset, fontSize, 0);
                layoutOptions.Y = y;
            }

            // Bottom places the box from y + height - fontSize to y + height and sets text Y to y
            // + height - fontSize * 0.1; Top draws no box and leaves Y at its default.
            if (valign == PdfStringVerticalAlign.Bottom)
            {
                this.m_Graphics.DrawRectangle(null, borderBrush, x + width / 2.0 - horzOffset / 2.0, y + height - fontSize, horzOffset, fontSize, 0);
                layoutOptions.Y = y + height - fontSize * 0.1;
            }

            this.m_Graphics.DrawString(text, options, layoutOptions);
        }
    }
}
