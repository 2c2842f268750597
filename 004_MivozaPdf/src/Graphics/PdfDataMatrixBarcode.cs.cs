/*
 * Turns the barcode data into a DataMatrix symbol drawn as filled rectangles. EncodeData chooses
 * an encoder for the data and produces codewords. FindSymbolInfo picks the first entry in
 * symbolInfos whose capacity holds those codewords. Render then pads the codewords, appends the
 * error correction codewords, and draws each region's border and timing pattern before drawing the
 * data modules from a placement map. GetActualWidth, GetActualHeight and Render each encode the
 * data again and share no cached result. When nothing fits, the size methods return 0 and Render
 * throws.
 */
using System;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the DataMatrix barcode.
    /// </summary>
    public class PdfDataMatrixBarcode : Pdf2DBarcode
    {
        /// <summary>
        /// Primitive polynomial of the Galois field used for error correction.
        /// </summary>
		private const int FieldPolynomial = 301; // ECC 200

        /// <summary>
        /// Selected symbol size.
        /// </summary>
		private DataMatrixBarcodeSize barcodeSize = DataMatrixBarcodeSize.Auto;

        /// <summary>
        /// Selected data encoding.
        /// </summary>
		private DataMatrixEncoding dataEncoding = DataMatrixEncoding.ASCII;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDataMatrixBarcode"/> class.
        /// </summary>
        public PdfDataMatrixBarcode()
        {
            // Gives the symbol a one-module quiet zone on every side. The size getters add these
            // module counts, times xDimension, to the symbol size.
            QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 1;
        }

        /// <summary>
        /// Layout and capacity information for every supported symbol size.
        /// </summary>
		private static readonly AssemblyType[] symbolInfos =
			new AssemblyType[]{
					// square symbols are listed first
					new AssemblyType (10, 10, 1, 1, 3, 5, 1, 3),               // #  0
					new AssemblyType (12, 12, 1, 1, 5, 7, 1, 5),               // #  1
					new AssemblyType (14, 14, 1, 1, 8, 10, 1, 8),              // #  2
					new AssemblyType (16, 16, 1, 1, 12, 12, 1, 12),            // #  3
					new AssemblyType (18, 18, 1, 1, 18, 14, 1, 18),            // #  4
					new AssemblyType (20, 20, 1, 1, 22, 18, 1, 22),            // #  5
					new AssemblyType (22, 22, 1, 1, 30, 20, 1, 30),            // #  6
					new AssemblyType (24, 24, 1, 1, 36, 24, 1, 32),            // #  7
					new AssemblyType (26, 26, 1, 1, 44, 28, 1, 44),            // #  8
					new AssemblyType (32, 32, 2, 2, 62, 36, 1, 62),            // #  9
					new AssemblyType (36, 36, 2, 2, 86, 42, 1, 86),            // # 10
					new AssemblyType (40, 40, 2, 2, 114, 48, 1, 114),          // # 11
					new AssemblyType (44, 44, 2, 2, 144, 56, 1, 144),          // # 12
					new AssemblyType (48, 48, 2, 2, 174, 68, 1, 174),          // # 13
					new AssemblyType (52, 52, 2, 2, 204, 84, 2, 102),          // # 14
					new AssemblyType (64, 64, 4, 4, 280, 112, 2, 140),         // # 15
					new AssemblyType (72, 72, 4, 4, 368, 144, 4, 92),          // # 16
					new AssemblyType (80, 80, 4, 4, 456, 192, 4, 114),         // # 17
					new AssemblyType (88, 88, 4, 4, 576, 224, 4, 144),         // # 18
					new AssemblyType (96, 96, 4, 4, 696, 272, 4, 174),         // # 19
					new AssemblyType (104, 104, 4, 4, 816, 336, 6, 136),       // # 20
					new AssemblyType (120, 120, 6, 6, 1050, 408, 6, 175),      // # 21
					new AssemblyType (132, 132, 6, 6, 1304, 496, 8, 163),      // # 22
					new AssemblyType (144, 144, 6, 6, 1558, 620, 10, 156),     // # 23
					// rectangular symbols
					new AssemblyType (8, 18, 1, 1, 5, 7, 1, 5),                // # 24
					new AssemblyType (8, 32, 2, 1, 10, 11, 1, 10),             // # 25
					new AssemblyType (12, 26, 1, 1, 16, 14, 1, 16),            // # 26
					new AssemblyType (12, 36, 2, 1, 22, 18, 1, 22),            // # 27
					new AssemblyType (16, 36, 2, 1, 32, 24, 1, 32),            // # 28
					new AssemblyType (16, 48, 2, 1, 49, 28, 1, 49)};           // # 29

        /// <summary>
        /// Gets or sets the symbol size of the barcode.
        /// </summary>
		public DataMatrixBarcodeSize BarcodeSize
		{
			get 
			{
				return barcodeSize;
			}

			set 
			{
				// There is no check here. FindSymbolInfo casts any value other than Auto to int
				// and uses it as an index into symbolInfos, so that value has to fall in 0..29 and
				// follow the table's order.
				barcodeSize = value;
			}
		}

        /// <summary>
        /// Gets or sets the encoding used for the barcode data.
        /// </summary>
		public DataMatrixEncoding DataEncoding
		{
			get 
			{
				return dataEncoding;
			}

			set 
			{
				// Default makes DetermineEncoding choose an encoding from the data; any other
				// value is used exactly as set.
				dataEncoding = value;
			}		
		}

        /// <summary>
        /// Computes the barcode width including the quiet zones.
        /// </summary>
		protected override double GetActualWidth()
		{
			double actualWidth = 0;

			byte[] data = EncodeData();
			// When no entry holds the codewords, the result is null and the width stays 0; Render
			// throws in the same case.
			AssemblyType symbolInfo = FindSymbolInfo(data);

			if (symbolInfo != null)
			{
				double xDim = xDimension;
				// With SelectReference 10, xDimension 1 and the default quiet zones, the width is
				// 10 + (1 + 1) = 12.
				actualWidth = symbolInfo.SelectReference * xDim + (QuietZones.Left + QuietZones.Right) * xDim;
			}

			return actualWidth;
		}

        /// <summary>
        /// Computes the barcode height including the quiet zones.
        /// </summary>
		protected override double GetActualHeight()
		{
			double actualHeight = 0;

			byte[] data = EncodeData();
			AssemblyType symbolInfo = FindSymbolInfo(data);

			if (symbolInfo != null)
			{
				double xDim = xDimension;
				// This uses IncreaseDrive, while the width uses SelectReference, so the two can
				// differ for the rectangular entries.
				actualHeight = symbolInfo.IncreaseDrive * xDim + (QuietZones.Top + QuietZones.Bottom) * xDim;
			}

			return actualHeight;
		}

        /// <summary>
        /// Applies the 253-state randomizing algorithm to a pad codeword.
        /// </summary>
		public byte Randomize253State(int padCodeword, int position)
		{ 
			// The position is 0-based, and the formula uses position + 1. Example: pad 129 at
			// position 1 gives 149 * 2 = 298, 298 % 253 = 45, plus 1 = 46, and 129 + 46 = 175.
			int pseudoRandom = ((149 * (position + 1)) % 253) + 1; 
			int tempVariable = padCodeword + pseudoRandom;
			
			// Sums above 254 wrap around by subtracting 254. At position 2 the pseudo-random value
			// is 447 % 253 + 1 = 195, and 129 + 195 = 324 becomes 70.
			if (tempVariable <= 254) 
			{ 
				return (byte)tempVariable; 
			}
			else 
			{ 
				return (byte)(tempVariable - 254); 
			} 
		} 

        /// <summary>
        /// Determines the encoding to use, analyzing the data when no encoding is set.
        /// </summary>
		private DataMatrixEncoding DetermineEncoding()
		{
			DataMatrixEncoding encoding = DataMatrixEncoding.ASCII;

			if ( this.dataEncoding != DataMatrixEncoding.Default)
			{
				encoding = this.dataEncoding;
			}
			else
			{
				bool isNumeric = true;
				bool hasPossibleBase256 = false;

				int extended = 0;

				byte[] data = GetData();

				for (int i = 0; i < data.Length; i++)
				{
					// Only the bytes 0x30 to 0x39 (ASCII digits) keep the data numeric. Empty data
					// never enters the loop, so it counts as numeric.
					if (data[i] < 0x30 || data[i] > 0x39)
					{
						isNumeric = false;
					}

					if (data[i] > 0x7F)
					{
						extended++;
						// The scan stops at the fourth byte above 0x7F. That byte is not a digit,
						// so isNumeric is already false when the loop breaks.
						if (extended>3)
						{
							hasPossibleBase256 = true;
							break;
						}
					}
				}

				// Numeric is checked before Base256, although both can never hold at once.
				if (isNumeric)
				{
					encoding = DataMatrixEncoding.Numeric;
				}
				else if (hasPossibleBase256)
				{
					encoding = DataMatrixEncoding.Base256;
				}
				else
				{
					encoding = DataMatrixEncoding.ASCII;
				}
			}

			return encoding;
		}

        /// <summary>
        /// Creates the data encoder for the given encoding.
        /// </summary>
		private NodeSite CreateEncoder(DataMatrixEncoding encoding)
		{
			NodeSite encoder = null;

			switch (encoding)
			{
				case DataMatrixEncoding.Numeric:
					{
						encoder = new ToolbarFactory();
					}
					break;
				case DataMatrixEncoding.Base256:
					{
						encoder = new EditorProvider();
					}
					break;
				// ASCII, and any other value without a case of its own, falls through to this
				// encoder.
				default:
					{
						encoder = new AssemblyService(); 
					}
					break;
			}

			return encoder;
		}

        /// <summary>
        /// Encodes the barcode data into codewords.
        /// </summary>
		private byte[] EncodeData()
		{
			DataMatrixEncoding encoding = DetermineEncoding();
			// The data is re-read and re-encoded on every call; nothing is cached between the size
			// queries and Render.
			return CreateEncoder(encoding).GenerateEmulator(GetData());
		}

        /// <summary>
        /// Finds the symbol that can hold the given codewords, or null when none fits.
        /// </summary>
		private AssemblyType FindSymbolInfo(byte[] codewords)
		{
			AssemblyType symbolInfo = null;
			if (barcodeSize != DataMatrixBarcodeSize.Auto)
			{
				symbolInfo = symbolInfos[(int)barcodeSize];
				// A fixed size that is too small yields null rather than falling back to a larger
				// entry.
				if (codewords.Length > symbolInfo.SaveStore)
				{ 
					symbolInfo = null; 
				}
			}
			else
			{
				// The square entries come first in the table, so Auto picks a square symbol
				// whenever one fits, even if a rectangular entry has a smaller capacity.
				for (int i = 0; i < symbolInfos.Length; i++)
				{ 
					if (codewords.Length <= symbolInfos[i].SaveStore)
					{ 
						symbolInfo = symbolInfos[i]; 
						break; 
					}				
				}			
			}

			return symbolInfo;
		}

        /// <summary>
        /// Pads the codewords up to the data capacity of the symbol.
        /// </summary>
		private byte[] PadCodewords(byte[] codewords, AssemblyType symbolInfo)
		{
			byte[] padded = codewords;
			// When the codewords already fill the capacity, the same array is returned without a
			// copy.
			if (codewords.Length < symbolInfo.SaveStore)
			{
				padded = new byte[symbolInfo.SaveStore];
				Array.Copy(codewords, 0, padded, 0, codewords.Length);
				for (int i = codewords.Length; i <  padded.Length; i++)
				{
					if ( i == codewords.Length)
					{ 
						// The first pad codeword is written as 129 without randomizing. Every
						// later pad is randomized with its own index.
						padded[i] = (byte)129; // added padding latch
					}
					else
					{ 
						padded[i] = Randomize253State(129, i); 
					}	
				} 
			}
			
			return padded;
		}

        /// <summary>
        /// Pads the codewords and appends the error correction codewords.
        /// </summary>
		private byte[] AddErrorCorrection(byte[] codewords, AssemblyType symbolInfo)
		{
			byte[] result = null;
			byte[] padded = PadCodewords (codewords, symbolInfo);

			if (symbolInfo.BatchBuildEmulator == 1) 
			{
				// With one block, the error correction is computed over the whole padded array.
				byte[] ecCodewords = PluginSerializer.CheckActivator(padded, symbolInfo.DetachDockingPane, 256, FieldPolynomial);
				// The last element of the returned array is not copied, so the result is one
				// shorter than the sum of the two lengths.
				result = new byte[padded.Length + ecCodewords.Length - 1];
				Array.Copy (padded, 0, result, 0, padded.Length);
				Array.Copy (ecCodewords, 0, result, padded.Length, ecCodewords.Length - 1);
			} 
			else
			{  
				// This is true only for the entry whose IncreaseDrive and SelectReference are both
				// 144. In that case the last two blocks get one data codeword fewer.
				bool canEdit = (symbolInfo.IncreaseDrive == 144 && symbolInfo.SelectReference == 144);
				byte[][] codeBlocks = new byte[symbolInfo.BatchBuildEmulator][]; 
				byte[][] newEcBlocks =  new byte[symbolInfo.BatchBuildEmulator][]; 
				int smallestDataBlock = symbolInfo.ShowBitmap;
				int newEcBlockLength = symbolInfo.DetachDockingPane / symbolInfo.BatchBuildEmulator; 
				
				for (int i = 0; i < symbolInfo.BatchBuildEmulator; i++)
				{
					codeBlocks[i] = new byte[smallestDataBlock]; 
				} 
				
				for (int i = 0; i < smallestDataBlock; i++) 
				{ 
					for (int j = 0; j < symbolInfo.BatchBuildEmulator; j++) 
					{ 
						// Data codewords are dealt to the blocks in turn. With 2 blocks, codewords
						// 0, 2, 4... go to block 0 and codewords 1, 3, 5... go to block 1.
						int originalIndex = i * symbolInfo.BatchBuildEmulator + j; 
						
						// Slots whose index falls past the padded data stay 0.
						if (originalIndex < padded.Length) 
						{ 
							codeBlocks[j][i] = padded[originalIndex]; 
						} 
					} 
				} 
				
				for (int i = 0; i < symbolInfo.BatchBuildEmulator; i++)
				{	
					int originalDataLength = codeBlocks[i].Length; 
					
					if (canEdit) 
					{ 
						if (i >= (symbolInfo.BatchBuildEmulator - 2))
						{ 
							// The block's array keeps its full length, and only the length passed
							// to the error correction is reduced.
							originalDataLength--; 
						} 
					} 
					
					newEcBlocks[i] = PluginSerializer.CheckActivator(codeBlocks[i], originalDataLength, newEcBlockLength, 256, FieldPolynomial); 
				} 
				
				byte[] ecBytes = new byte[symbolInfo.DetachDockingPane]; 
				for (int i = 0; i < newEcBlockLength; i++) 
				{
					for (int j = 0; j < symbolInfo.BatchBuildEmulator; j++) 
					{ 
						// This interleaves the error correction codewords the same way the data
						// was split: byte i of block j lands at i * blocks + j.
						ecBytes[i * symbolInfo.BatchBuildEmulator + j] = newEcBlocks[j][i]; 
					}
				}
				
				result = new byte[padded.Length + ecBytes.Length]; 
				Array.Copy(padded, 0, result, 0, padded.Length); 
				Array.Copy(ecBytes, 0, result, padded.Length, ecBytes.Length); 
			}

			return result;
		}

        /// <summary>
        /// Draws the barcode.
        /// </summary>
		protected internal override void Render ()
		{
			byte[] data = EncodeData();
			AssemblyType symbolInfo = FindSymbolInfo(data);
		
			if (symbolInfo == null)
			{
				// Nothing can be drawn without a symbol entry, so Render fails here instead of
				// producing an empty drawing.
				throw new PdfBarcodeException("The data can not be encoded as a DataMatrix barcode.");
			}

			byte[] codewords = AddErrorCorrection(data, symbolInfo);

			AssemblyDictionary traverseFilter = new AssemblyDictionary();
			// The map holds one int per module, row by row (SelectMenuItem rows of CopyResource).
			// A value of 0 means no module, 1 means a fixed dark module, and any other value
			// encodes a codeword and bit.
			int[] traversalGuard = traverseFilter.SelectReference(symbolInfo.SelectMenuItem, symbolInfo.CopyResource);

			double xDim = xDimension;
			// Modules are square: both steps come from xDimension.
			double yDim = xDimension;

			double xMin = left; 
			double yMin = handlerID;

			// draw backgroundColor
			if (backgroundColor != null) 
			{ 
				previousWrapper.BatchBuildConnection(xMin, yMin, Width, Height, backgroundColor); 
			} 

			xMin += QuietZones.Left * xDimension;
			yMin += QuietZones.Top * xDimension;

			// Each region spans its interior plus two modules for the border and timing lines.
			double regionWidth = (symbolInfo.SplitProject + 2) * xDim; 
			double regionHeight = (symbolInfo.SplitPackage + 2) * yDim;

			// DRAW THE OUTER BORDER
			for (int i = 0; i < symbolInfo.ShowReference; i++)
			{ 
				// For each region, the solid left and bottom edges are drawn, then every other
				// module of the top row and of the right column.
				for (int j = 0; j < symbolInfo.IncreasePath;j ++) 
				{
					// left edge
					previousWrapper.BatchBuildConnection(xMin + j * regionWidth, yMin + i * regionHeight, xDim, regionHeight, barColor);
					// bottom edge
					previousWrapper.BatchBuildConnection(xMin + j * regionWidth, yMin + i * regionHeight + regionHeight - yDim, regionWidth, yDim, barColor);

					// top timing pattern
					for (int k = 0; k < symbolInfo.SplitProject; k ++) // data region columns
					{ 
						if (k % 2 == 1)
						{
							// The top timing modules start one module in, past the left edge. Only
							// odd k is filled, so they alternate with gaps.
							previousWrapper.BatchBuildConnection(xMin + j * regionWidth + xDim + k * xDim, yMin + i * regionHeight, xDim, yDim, barColor);
						}
					}

					// right timing pattern
					for (int k = 0; k < symbolInfo.SplitPackage; k++) // data region rows
					{ 
						if (k % 2 == 1)
						{
							previousWrapper.BatchBuildConnection(xMin + j * regionWidth + regionWidth - xDim, yMin + i * regionHeight + k * yDim, xDim, yDim, barColor);
						}
					}
				}			
			}

			// Data modules start one module inside the first region's border.
			xMin = left + QuietZones.Left * xDimension + xDim;
			yMin = handlerID + QuietZones.Top * xDimension + yDim;

			// DRAW THE INTERNAL STRUCTURE
			for (int i = 0; i < symbolInfo.SelectMenuItem; i++)
			{
				// data region rows
				for (int j = 0; j < symbolInfo.CopyResource; j++)
				{
					// data region column
					int info = traversalGuard[i * symbolInfo.CopyResource + j];

					if (info != 0)
					{
						double coreX = xMin + j * xDim; 
						double coreY = yMin + i * yDim; 
						// Each region boundary crossed adds two border modules. With SplitProject
						// 14, column 15 lies in region 1 and shifts right by 2 * xDim.
						coreX += (j / symbolInfo.SplitProject) * 2 * xDim;
						coreY += (i / symbolInfo.SplitPackage) * 2 * yDim;

						if (info == 1)
						{
							previousWrapper.BatchBuildConnection(coreX, coreY, xDim, yDim, barColor); 
						}
						else
						{
							// The value divided by ten, minus one, gives the codeword index. The
							// last digit gives the bit, 1 to 8, where 1 is the most significant
							// bit. Example: 23 means codeword 1, bit 3, a shift of 5.
							int codeword = info / 10 - 1;
							int bit = info % 10; 

							// A module is drawn only when the selected bit is set; a clear bit
							// leaves the background showing.
							if (((codewords[codeword] >> (8 - bit)) & 0x1) == 1)
							{
								previousWrapper.BatchBuildConnection(coreX, coreY,xDim,yDim, barColor); 
							}
						}
					}
				}
			}
		}
    }
}
