/*
 * Draws a barcode whose bars lie horizontally and are stacked top to bottom, so width and height
 * swap roles. GetActualWidth is the bar length plus the top and bottom quiet zones, and
 * GetActualHeight comes from the symbol count. GetDataToEncode turns the data into a run of 1
 * symbols. Render paints the background, then one filled rectangle per symbol, then optional text.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfUspsHorizontalBarcode : Pdf1DBarcode
    {
        public PdfUspsHorizontalBarcode() : base() { }

        public PdfUspsHorizontalBarcode(string data) : base(data) { }

        protected override void Initialize()
        {
            QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 1.0;
            stopSymbol = 'E';

            //do not display data and checksum
            barcodeTextPosition = PdfBarcodeTextPosition.None;

            allowedSymbols = "1";
            xDimension = 9;
            yDimension = 72;
            intercharacterGapSize = 0;

            symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 1, 1 });
            symbolDescriptors['E'] = new BarcodeSymbolDescriptor('E', 1, new byte[] { 1 });
        }

        protected override double GetActualWidth()
        {
            // With the defaults, 72 + (1 + 1) * 9 = 90; the font size is added only when text sits
            // above or below the bars.
            double width = yDimension + (QuietZones.Top + QuietZones.Bottom) * xDimension;

            if ((barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom) && font != null)
            {
                width += font.Size;
            }

            return width;
        }

        protected override double GetActualHeight()
        {
            return GetBarcodeWidth() * xDimension;
        }
        protected internal override void Render()
        {
            string barcodeSymbols = GetBarcodeSymbols();
            double actualWidth = GetActualWidth();
            if (actualWidth == 0)
            {
                return;
            }
            double stringWidth = 0;
            double fontSize = 0;
            double actualHeight = Height;
            double actualWidth1 = Width;
            // Bars start at handlerID plus the top quiet zone and move down by two bar heights per
            // symbol, so each bar of xDimension height is followed by an equal gap: with
            // xDimension 9, bars start every 18 units.
            double barY = handlerID + QuietZones.Top * xDimension;
            string barcodeText = GetBarcodeText();

            if (barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                stringWidth = font.RebuildPane(barcodeText);
                fontSize = font.Size;
            }
            if (backgroundColor != null)
            {
                // The background covers the full Width by Height box and is drawn before the bars
                // so they paint over it.
                previousWrapper.BatchBuildConnection(left, handlerID, actualWidth1, actualHeight, backgroundColor);
            }
            // The text placement below receives this shortened height.
            actualHeight = actualHeight - (QuietZones.Top + QuietZones.Bottom) * xDimension;
            // Only Top text moves the first bar down, by the font size plus one.
            if (barcodeTextPosition != PdfBarcodeTextPosition.None && (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom) && barcodeTextPosition == PdfBarcodeTextPosition.Top)
            {
                barY = barY + fontSize + 1;
            }
            double barX = left + QuietZones.Left * xDimension;
            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                previousWrapper.BatchBuildConnection(barX, barY, yDimension, xDimension, barColor);
                barY = barY + 2 * xDimension;
            }
            if (barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                PdfStringVerticalAlign pdfStringVerticalAlign = (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom);
                previousWrapper.SearchBuilder(barcodeText, font, left, handlerID + QuietZones.Top * xDimension, actualWidth, actualHeight, stringWidth, pdfStringVerticalAlign, textColor, backgroundColor);
            }
        }

        protected override string GetDataToEncode(string originalData)
        {
            // Every encoded symbol is 1, and the count is one less than the data length: five
            // characters of data give 1111.
            return "".PadLeft(originalData.Length - 1, '1');
        }
    }
}
