using System;
using System.Collections.Generic;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents base class for 1D barcodes.
    /// </summary>
    public abstract class Pdf1DBarcode : PdfBarcode
    {
        /// <summary>
        /// Barcode size reduction.
        /// </summary>
        protected double barWidthReduction;

        /// <summary>
        /// Enable barcode checksum.
        /// </summary>
        protected bool enableCheckSum;

        /// <summary>
        /// Barcode font.
        /// </summary>
        protected PdfFont font;

        /// <summary>
        /// Barcode text position.
        /// </summary>
        protected PdfBarcodeTextPosition barcodeTextPosition;

        /// <summary>
        /// Determines if barcode checksum will be shown.
        /// </summary>
        protected bool showCheckSum;

        /// <summary>
        /// Determines if barcode start stop characters will be shown.
        /// </summary>
        protected bool showStartStopCharacters;

        /// <summary>
        /// Required length.
        /// </summary>
        protected int[] requiredLength;

        /// <summary>
        /// Barcode start symbol.
        /// </summary>
        protected char startSymbol;

        /// <summary>
        /// Barcode stop symbol.
        /// </summary>
        protected char stopSymbol;

        /// <summary>
        /// Gets or sets intercharacter gap size multiplier.
        /// </summary>
        protected double intercharacterGapSize;

        /// <summary>
        /// Stores the set of symbols that's allowed to compose barcode.
        /// </summary>
        protected string allowedSymbols;

        /// <summary>
        /// Stores the set of symbols descriptors.
        /// </summary>
        internal Dictionary<char, BarcodeSymbolDescriptor> symbolDescriptors;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pdf1DBarcode"/> class.
        /// </summary>
        public Pdf1DBarcode()
        {
            this.enableCheckSum = false; // use 'false' by default.
            // 0.012 inch at 72 points per inch gives 0.864 points.
            this.xDimension = 0.8640000224113464; // X dimension is 0.012 inches.
            // the default font.
            this.font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.barcodeTextPosition = PdfBarcodeTextPosition.Bottom;
            this.showCheckSum = false;
            this.showStartStopCharacters = true;
            this.intercharacterGapSize = 1.0;
            this.QuietZones.Left = this.QuietZones.Right = 2.0;
            this.requiredLength = null;
            this.startSymbol = (char)0;
            this.stopSymbol = (char)0;
            this.allowedSymbols = "";
            this.symbolDescriptors = new Dictionary<char, BarcodeSymbolDescriptor>();
            barWidthReduction = 0;
            // Initialize is virtual and runs before any derived constructor body. The defaults
            // above must already be assigned, and symbolDescriptors must already exist, so that
            // derived overrides (such as enableCheckSum in Code 11) are the values that remain.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Pdf1DBarcode"/> class.
        /// </summary>
        /// <param name="data">Data to encode in barcode.</param>
        public Pdf1DBarcode(string data) : this()
        {
            // Assigned after the chained constructor, so the symbol tables from Initialize already
            // exist when the value is stored.
            this.Data = data;
        }

        /// <summary>
        /// Gets or sets bar size.
        /// </summary>
        public double BarWidthReduction
        {
            get
            {
                return barWidthReduction;
            }

            set
            {
                barWidthReduction = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag that determines if barcode uses checksum or not.
        /// </summary>
        public bool EnableCheckSum
        {
            get
            {
                return this.enableCheckSum;
            }
            set
            {
                this.enableCheckSum = value;
            }
        }

        /// <summary>
        /// Gets or sets barcode font.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                this.font = value;
            }
        }

        /// <summary>
        /// Gets or sets barcode text position.
        /// </summary>
        public PdfBarcodeTextPosition BarcodeTextPosition
        {
            get
            {
                return this.barcodeTextPosition;
            }
            set
            {
                this.barcodeTextPosition = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag that determines if barcode checksum will be shown as part of barcode text.
        /// </summary>
        public bool ShowCheckSum
        {
            get
            {
                return this.showCheckSum;
            }
            set
            {
                this.showCheckSum = value;
            }
        }

        internal int[] RequiredLength
        {
            get
            {
                return requiredLength;
            }
            set
            {
                requiredLength = value;
            }
        }

        internal Char StartSymbol
        {
            get
            {
                return startSymbol;
            }
            set
            {
                startSymbol = value;
            }
        }

        internal char StopSymbol
        {
            get
            {
                return stopSymbol;
            }
            set
            {
                stopSymbol = value;
            }
        }

        internal Double IntercharacterGapSize
        {
            get
            {
                return intercharacterGapSize;
            }
            set
            {
                intercharacterGapSize = value;
            }
        }

        internal String AllowedSymbols
        {
            get
            {
                return allowedSymbols;
            }
            set
            {
                allowedSymbols = value;
            }
        }

        internal Dictionary<char, BarcodeSymbolDescriptor> SymbolDescriptors
        {
            get
            {
                return symbolDescriptors;
            }
            set
            {
                symbolDescriptors = value;
            }
        }

        #region Protected overridden methods
        /// <summary>
        /// Initializes instance of <see cref="Pdf1DBarcode"/> class.
        /// </summary>
        protected override void Initialize()
        {
        }

        /// <summary>
        /// Gets actual barcode width.
        /// </summary>
        protected override double GetActualWidth()
        {
            // GetBarcodeWidth is in modules; multiplying by xDimension converts it to points.
            return this.GetBarcodeWidth() * this.xDimension;
        }

        /// <summary>
        /// Gets actual barcode height.
        /// </summary>
        protected override double GetActualHeight()
        {
            // QuietZones.Top and QuietZones.Bottom are counted in modules. Text height is added only for Top
            // and Bottom; other positions reserve no extra height for text.
            double height = this.yDimension + (QuietZones.Top + QuietZones.Bottom) * this.xDimension;
            if (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
            {
                if (this.font != null) { height += this.font.Size; }
            }
            return height;
        }

        /// <summary>
        /// Validates barcode data.
        /// </summary>
        protected internal override bool ValidateData(string rawData)
        {
            // Null or empty data is accepted as valid.
            if (rawData == null || rawData.Length == 0) { return true; } // this case is ok, as data anytime can be set by user, so we don't rise exceptions
            // check data for invalid characters.
            for (int i = 0; i < rawData.Length; i++) { if (this.allowedSymbols.IndexOf(rawData[i]) == -1) { return false; } }
            // requiredLength lists the permitted lengths, and matching any one of them passes.
            // With the base default of an empty allowedSymbols, any non-empty data fails the
            // character check above.
            if (this.requiredLength != null) // should we check required data length.
            {
                for (int i = 0; i < this.requiredLength.Length; i++) { if (rawData.Length == this.requiredLength[i]) { return true; } }
                return false;
            }
            return true; // if we reached this line, all checks passed and data are ok.
        }

        /// <summary>
        /// Renders barcode.
        /// </summary>
        protected internal override void Render()
        {
            // The symbols include start and stop characters and check characters, not only the
            // data.
            string symbols = this.GetBarcodeSymbols();
            double barcodeWidth = this.GetBarcodeWidth() * this.xDimension;
            // A zero width returns before anything, including the background, is drawn.
            if (barcodeWidth == 0) { return; }
            double textWidth = 0.0;
            double textHeight = 0.0;
            double boundingBoxHeight = this.Height;
            double boundingBoxWidth = this.Width;
            double barcodeBarsYPoint = handlerID + QuietZones.Top * this.xDimension;
            string barcodeText = this.GetBarcodeText();
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                // Font must be non-null whenever the position is not None. GetActualHeight
                // tolerates a null font, but this line dereferences it.
                textWidth = this.font.RebuildPane(barcodeText);
                textHeight = this.font.Size;
            }
            if (this.backgroundColor != null)
            {
                // draw background rectangle
                previousWrapper.BatchBuildConnection(this.left, handlerID, boundingBoxWidth, boundingBoxHeight, this.backgroundColor);
            }
            // From here on, boundingBoxHeight excludes the QuietZones.Top and QuietZones.Bottom margins.
            boundingBoxHeight -= (QuietZones.Top + QuietZones.Bottom) * this.xDimension;
            double barHeight = boundingBoxHeight;
            // adjust barcode bars height.
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                if (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
                {
                    // The 1 leaves a one-point gap between the text and the bars. Text on top
                    // pushes the bars down by the same amount.
                    barHeight = boundingBoxHeight - textHeight - 1;
                    if (this.barcodeTextPosition == PdfBarcodeTextPosition.Top)
                    {
                        barcodeBarsYPoint += textHeight + 1;
                    }
                }
            }
            // Starts QuietZones.Left modules in, relative to left; ExtractXmlFile adds left itself.
            double barcodeBarXPoint = QuietZones.Left * this.xDimension;
            for (int i = 0; i < symbols.Length; i++)
            {
                //draw bars depending on data
                double xSize = this.ExtractXmlFile(symbols[i], barcodeBarXPoint, barcodeBarsYPoint, barHeight, this.xDimension);
                // A gap follows every symbol, including the last; nothing is drawn after it.
                // GetBarcodeWidth counts gaps only between symbols.
                barcodeBarXPoint += xSize + this.intercharacterGapSize * this.xDimension;
            }
            if (this.barcodeTextPosition != PdfBarcodeTextPosition.None)
            {
                // Top and TopEmbedded align the text to the top; every other position aligns it to
                // the bottom.
                PdfStringVerticalAlign verticalAlign = (this.barcodeTextPosition == PdfBarcodeTextPosition.Top || this.barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;
                // draw barcode text
                previousWrapper.SearchBuilder(barcodeText, this.font, this.left, handlerID + QuietZones.Top * this.xDimension, barcodeWidth, boundingBoxHeight, textWidth, verticalAlign, this.textColor, this.backgroundColor);
            }
        }

        /// <summary>
        /// Draws symbol bars.
        /// </summary>
        /// <param name="symbol">The barcode symbol.</param>
        /// <param name="xPoint">The bar X position.</param>
        /// <param name="yPoint">The bar Y position.</param>
        /// <param name="height">The bar height.</param>
        /// <param name="xDimension">The bar X dimension.</param>
        internal override double ExtractXmlFile(char symbol, double xPoint, double yPoint, double height, double xDimension)
        {
            // try to get symbol description
            BarcodeSymbolDescriptor desc = symbolDescriptors[symbol];
            // xPoint arrives relative to left. scope keeps that start so the return value is only
            // this symbol's advance, in points. Every symbol needs a descriptor, because the
            // dictionary indexer above throws for a missing key.
            double scope = xPoint;
            xPoint = left + xPoint;
            if (desc != null)
            {
                for (int i = 0; i < desc.Bars.Length; i++)
                {
                    // bars have even indexes, spaces have odd indexes
                    if (i % 2 == 0)
                    {
                        // The reduction is taken from the bar's width, half on each side, so the
                        // bar stays centred. Example: 2 modules at 0.864 is 1.728; a reduction of
                        // 0.2 draws 1.528, starting 0.1 in. A bar that would become zero or
                        // negative width is skipped.
                        if (desc.Bars[i] * xDimension - barWidthReduction > 0)
                        {
                            previousWrapper.BatchBuildConnection(xPoint + barWidthReduction / 2, yPoint, desc.Bars[i] * xDimension - barWidthReduction, height, barColor);
                        }
                    }
                    // Advances by the full width whatever the reduction, so module spacing never
                    // changes.
                    xPoint += desc.Bars[i] * xDimension;
                }
            }
            return xPoint - left - scope;
        }

        /// <summary>
        /// Gets symbol width in modules.
        /// </summary>
        /// <param name="symbol">The barcode symbol.</param>
        internal virtual double GetSymbolWidth(char symbol)
        {
            // A symbol with no descriptor counts as zero width here, while ExtractXmlFile throws
            // for it.
            double width = 0.0;
            if (symbolDescriptors.ContainsKey(symbol))
            {
                width = symbolDescriptors[symbol].GetWidth(1);
            }   
            return width;
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Gets barcode width based on barcode dimension and number barcode bars.
        /// </summary>
        protected internal virtual double GetBarcodeWidth()
        {
            // Width in modules: QuietZones.Left, then each symbol, a gap between neighbours, then
            // QuietZones.Right. Example for Codabar "A1B": 10 + 1 + 9 + 1 + 10 = 31, plus both of
            // those values.
            double width = QuietZones.Left;
            string symbols = this.GetBarcodeSymbols();
            for (int i = 0; i < symbols.Length; i++)
            {
                // each symbol has width and must be counted
                width += this.GetSymbolWidth(symbols[i]);
                if (i != symbols.Length - 1)
                {
                    width += this.intercharacterGapSize;
                }
            }
            width += QuietZones.Right;
            return width;
        }

        /// <summary>
        /// Gets character by check value.
        /// </summary>
        /// <param name="checkValue">The checksum value.</param>
        protected char GetSymbolByValue(int checkValue)
        {
            // Returns (char)0 when no symbol has the value. Several symbols can share a value
            // (Code 11 '0' and '*' are both 0), so which one is returned depends on dictionary
            // enumeration order.
            foreach (KeyValuePair<char, BarcodeSymbolDescriptor> pair in symbolDescriptors)
            {
                if (pair.Value.CheckValue == checkValue)
                {
                    return pair.Value.Symbol;
                }
            }
            return (char)0;
        }

        /// <summary>
        /// Gets barcode checksum.
        /// </summary>
        protected internal virtual char[] GetCheckSumSymbols()
        {
            // Null means the format has no check characters.
            return null;
        }

        /// <summary>
        /// Gets the symbols that compose barcode.
        /// </summary>
        protected virtual string GetBarcodeSymbols()
        {
            // Order is start, data, check characters, stop. A start or stop character is added
            // only when it is non-zero and showStartStopCharacters is set.
            char[] checksumSymbols = null;
            string symbolsAfterChecksum = "";
            // get checksum characters
            checksumSymbols = this.GetCheckSumSymbols();
            if (checksumSymbols != null) { for (int i = 0; i < checksumSymbols.Length; i++) { symbolsAfterChecksum += checksumSymbols[i]; } }
            string startCharString = (this.startSymbol != (char)0 && this.showStartStopCharacters) ? (new string(this.startSymbol, 1)) : "";
            string stopCharString = (this.stopSymbol != (char)0 && this.showStartStopCharacters) ? (new string(this.stopSymbol, 1)) : "";
            return startCharString + this.GetDataToEncode(this.data) + symbolsAfterChecksum + stopCharString;
        }

        /// <summary>
        /// Gets human readable barcode text.
        /// </summary>
        protected virtual string GetBarcodeText()
        {
            // The readable text never includes start or stop characters. Check characters are
            // computed every time but appended only when showCheckSum is set.
            string barcodeText = this.data;
            char[] checksumSymbols = this.GetCheckSumSymbols(); // append checksum after data
            if (this.showCheckSum && checksumSymbols != null) { for (int i = 0; i < checksumSymbols.Length; i++) { barcodeText += checksumSymbols[i]; } }
            return barcodeText;
        }

        /// <summary>
        /// Returns original value or value can be altered by specific formats implemented (such as Code128).
        /// </summary>
        protected virtual string GetDataToEncode(string originalData)
        {
            // Hook for formats that transform the data before encoding; the base returns it
            // unchanged.
            return originalData;
        }
        #endregion

    }
}
