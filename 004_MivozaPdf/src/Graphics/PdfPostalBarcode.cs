using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Postal bar-height codes: every element is one module wide, and the values in the pattern
	/// choose the bar height and position, not the width.
	/// </summary>
	public abstract class PdfPostalBarcode : Pdf1DBarcode
	{
		public PdfPostalBarcode() { }
		public PdfPostalBarcode(string data) : base(data) { }

		protected override void Initialize()
		{
			enableCheckSum = true;
		}

		protected internal override void Render()
		{
			//get symbols to encode into
			string allbarcodesymbols = GetBarcodeSymbols();
			// Nothing is drawn if the symbols have no width.
			if (GetBarcodeWidth() == 0) return;

			double lineStartsAt = 0;
			double fontSize = 0;
			double linewidth = Width;

			//reset the top before we start drawing
			double topLeftBarcode = handlerID + (QuietZones.Top * xDimension);
			double actualHeight = Height- ((QuietZones.Top + QuietZones.Bottom) * xDimension);

			//barcode data with text maybe at top or bottom.. determine font size
			string barcodetext = GetBarcodeText();
			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				lineStartsAt = font.RebuildPane(barcodetext);
				fontSize = font.Size;
				// The extra 1 unit is a gap between the bars and the text.
				actualHeight = actualHeight - fontSize - 1;
				if (barcodeTextPosition == PdfBarcodeTextPosition.Top ||
					barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
				{
					//add 1 for a gap between the bars and the text
					topLeftBarcode = handlerID + fontSize + 1;
				}
			}

			//fill background color for barcode if user wants a background color
			if (backgroundColor != null)
			{
				previousWrapper.BatchBuildConnection(left, handlerID, linewidth, Height, backgroundColor);
			}

			//render symbols starting at offset into the barcode
			double currentStart = QuietZones.Left * xDimension;

			double barcodeWidth = 0;
			for (int i = 0; i < allbarcodesymbols.Length; i++)
			{
				barcodeWidth = ExtractXmlFile(allbarcodesymbols[i], currentStart, topLeftBarcode, actualHeight, xDimension);
				currentStart += barcodeWidth + (intercharacterGapSize * xDimension);
			}

			//now draw barcode text
			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				PdfStringVerticalAlign alignment =
					(barcodeTextPosition == PdfBarcodeTextPosition.Top ||
					 barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

				double textTop = handlerID + (QuietZones.Top * xDimension);
				double textLeft = left;
				previousWrapper.SearchBuilder(barcodetext,
					font,
					textLeft,
					textTop,
					Width,
					Height - ((QuietZones.Top + QuietZones.Bottom) * xDimension),
					lineStartsAt,
					alignment,
					textColor, backgroundColor);
			}
		}
		internal override double ExtractXmlFile(char value,
			double currentStart,
			double top,
			double span,
			double modulesWidth)
		{
			//locate the value in the symbol map
			BarcodeSymbolDescriptor symHandler = symbolDescriptors[value];

			double barcodewidth = currentStart;

			//set begin value to current start +  padding.position
			currentStart = left + currentStart;

			//encode each vertical bar one by one , drawing accordingly

			if (symHandler != null)
			{
				for (int i = 0; i < symHandler.Bars.Length; i++)
				{
					// 1 means the lower half only, starting at mid-span.
					if (symHandler.Bars[i] == 1)
					{

						//draw bottom bar
						previousWrapper.BatchBuildConnection(currentStart + (barWidthReduction / 2),
							top + (span / 2), modulesWidth - barWidthReduction,
							span / 2,
							barColor);
					}
					if (symHandler.Bars[i] == 2)
					{
						//draw top and bottom bar
						previousWrapper.BatchBuildConnection(currentStart + (barWidthReduction / 2),
							top, modulesWidth - barWidthReduction,
							span,
							barColor);
					}
					if (symHandler.Bars[i] == 3)
					{
						//draw bar from the top over 62.5% of the span
						previousWrapper.BatchBuildConnection(currentStart + (barWidthReduction / 2),
							top, modulesWidth - barWidthReduction,
							0.625 * span,
							barColor);
					}
					// 0 is not a space: it still draws a short middle bar, 0.375 to 0.625 of the
					// span.
					if (symHandler.Bars[i] == 0)
					{
						//draw short bar in the middle: 0.25*span
						previousWrapper.BatchBuildConnection(currentStart + (barWidthReduction / 2),
							top + (0.375 * span), modulesWidth - barWidthReduction,
							0.25 * span,
							barColor);
					}
					if (symHandler.Bars[i] == 6)
					{
						//draw bar from the middle down: 0.625*span
						previousWrapper.BatchBuildConnection(currentStart + (barWidthReduction / 2),
							top + (0.375 * span), modulesWidth - barWidthReduction,
							0.625 * span,
							barColor);
					}

					// Each element takes one module plus one module of space, and the last element
					// gets no trailing space. A 5-element symbol is therefore 9 modules wide.
					currentStart += modulesWidth;

					if (i != symHandler.Bars.Length - 1)
						currentStart += modulesWidth;
				}
			}
			// Returns the width used, relative to the start that was passed in.
			return currentStart - left - barcodewidth;
		}

	}
}
