using System;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	public abstract class PdfEanBarcode : Pdf1DBarcode
	{
		/// <summary>
		/// When true, the leading digit box starts at the top of the bar area and gets the full
		/// height; otherwise it starts half a font size lower and is one font size shorter.
		/// </summary>
		private bool firstDigitOnSameBaseline;
		protected string supplement;
		protected PdfBarcodeTextPosition supplementTextPosition;
		protected double supplementYDimension;
		/// <summary>
		/// Fraction of the module width used by ExtractXmlFile to narrow the bars of digits 1, 2, 7
		/// and 8 and to shift their spaces to match.
		/// </summary>
		double barWidthAdjustment;
		/// <summary>
		/// Number of digits per half, used to size each text span as digitModuleCount * xDim *
		/// groupEncodeCount.
		/// </summary>
		protected int groupEncodeCount;
		/// <summary>
		/// Number of barcode-text characters placed in the left span when splitData is set; the
		/// rest of the text, after the skipped leading digit, goes to the right span.
		/// </summary>
		protected int groupDisplayCount;
		/// <summary>
		/// Modules per encoded digit, used only to size the text spans under the bars.
		/// </summary>
		int digitModuleCount;
		/// <summary>
		/// When set, the last text character is drawn alone to the right of the bars, and its width
		/// is reserved in GetActualWidth instead of a second copy of the leading digit's width.
		/// </summary>
		protected bool separateCheckDigit;
		/// <summary>
		/// When set, the text is drawn as two spans, and the symbol at index Length/2 is drawn at
		/// full height with the outer guards.
		/// </summary>
		protected bool splitData;
		protected char middleSymbol;

		byte[][] checkDigitEncoding;

		/// <summary>
		/// Parity offsets for a 2-digit supplement, indexed by CalcFactor's result (0 to 3).
		/// </summary>
		byte[][] supplementChecksum;

		/// <summary>
		/// Parity offsets for a 5-digit supplement, indexed by CalcFactor's result (0 to 9).
		/// </summary>
		byte[][] supplementLengthEncoding;

		/// <summary>
		/// Gap between the main symbol and the supplement, in modules. GetSupplementWidth includes
		/// it; DisableSymbol subtracts it again when placing the supplement from the right edge.
		/// </summary>
		double supplementGap;

		/// <summary>
		/// The width adjustment starts at zero, so the bar-width tweak in ExtractXmlFile
		/// has no effect unless a subclass sets it.
		/// </summary>
		public PdfEanBarcode() { barWidthAdjustment = 0d; firstDigitOnSameBaseline = false; }

		public PdfEanBarcode(string data) : base(data) { barWidthAdjustment = 0d; firstDigitOnSameBaseline = false; }

		public bool FirstDigitOnSameBaseline { get { return firstDigitOnSameBaseline; } set { firstDigitOnSameBaseline = value; } }

		public string Supplement
		{
			get { return supplement; }
			set
			{
				// A null or empty value is accepted and means no supplement. Otherwise the
				// characters are checked first, so "1a" fails on characters before its length is
				// checked. Only a length of 2 or 5 is accepted.
				if (value != null)
				{
					if (value.Length > 0)
					{
						for (int i = 0; i < value.Length; i++)
						{
							if (allowedSymbols.IndexOf(value[i]) == -1)
							{
								throw new ArgumentOutOfRangeException(nameof(Supplement), "Invalid characters in data supplement");
							}
						}

						if (value.Length != 2 && value.Length != 5)
						{
							throw new ArgumentOutOfRangeException(nameof(Supplement), "Supplement allows only 2 or 5 digits.");
						}
					}
				}
				supplement = value;
			}
		}

		public PdfBarcodeTextPosition SupplementTextPosition { get { return supplementTextPosition; } set { supplementTextPosition = value; } }

		public double SupplementYDimension
		{
			get { return supplementYDimension; }
			set
			{
				// Zero and negative heights are rejected, so the supplement bars always have a
				// positive height.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(nameof(SupplementYDimension), "SupplementYDimension can not be less than or equal to zero.");
				}
				supplementYDimension = value;
			}
		}

		protected override void Initialize()
		{
			digitModuleCount = 7;
			// Ten modules of space sit between the main bars and the supplement.
			supplementGap = 10;

			font.Size = 8;
			// These three chars are only keys into symbolDescriptors; their patterns are registered
			// further down, so they must match those keys.
			startSymbol = 'ý';
			middleSymbol = 'þ';
			stopSymbol = 'ÿ';
			//barcode info;
			allowedSymbols = "0123456789";
			// Digits touch each other with no extra gap between symbols.
			intercharacterGapSize = 0;
			enableCheckSum = true;
			showCheckSum = true;
			barcodeTextPosition = PdfBarcodeTextPosition.BottomEmbedded;
			// The main text defaults to embedded at the bottom, and the supplement text defaults
			// to above its bars.
			supplementTextPosition = PdfBarcodeTextPosition.Top;

			//setup checksum encoding for first digit
			checkDigitEncoding = new byte[10][];
			checkDigitEncoding[0] = new byte[] { 0, 0, 0, 0, 0, 0 };
			checkDigitEncoding[1] = new byte[] { 0, 0, 16, 0, 16, 16 };
			checkDigitEncoding[2] = new byte[] { 0, 0, 16, 16, 0, 16 };
			checkDigitEncoding[3] = new byte[] { 0, 0, 16, 16, 16, 0 };
			checkDigitEncoding[4] = new byte[] { 0, 16, 0, 0, 16, 16 };
			checkDigitEncoding[5] = new byte[] { 0, 16, 16, 0, 0, 16 };
			checkDigitEncoding[6] = new byte[] { 0, 16, 16, 16, 0, 0 };
			checkDigitEncoding[7] = new byte[] { 0, 16, 0, 16, 0, 16 };
			checkDigitEncoding[8] = new byte[] { 0, 16, 0, 16, 16, 0 };
			checkDigitEncoding[9] = new byte[] { 0, 16, 16, 0, 16, 0 };

			//setup supplement checksum
			supplementChecksum = new byte[4][];
			supplementChecksum[0] = new byte[2] { 0, 0 };
			supplementChecksum[1] = new byte[2] { 0, 16 };
			supplementChecksum[2] = new byte[2] { 16, 0 };
			supplementChecksum[3] = new byte[2] { 16, 16 };

			supplementLengthEncoding = new byte[10][];
			supplementLengthEncoding[0] = new byte[5] { 16, 16, 0, 0, 0 };
			supplementLengthEncoding[1] = new byte[5] { 16, 0, 16, 0, 0 };
			supplementLengthEncoding[2] = new byte[5] { 16, 0, 0, 16, 0 };
			supplementLengthEncoding[3] = new byte[5] { 16, 0, 0, 0, 16 };
			supplementLengthEncoding[4] = new byte[5] { 0, 16, 16, 0, 0 };
			supplementLengthEncoding[5] = new byte[5] { 0, 0, 16, 16, 0 };
			supplementLengthEncoding[6] = new byte[5] { 0, 0, 0, 16, 16 };
			supplementLengthEncoding[7] = new byte[5] { 0, 16, 0, 16, 0 };
			supplementLengthEncoding[8] = new byte[5] { 0, 16, 0, 0, 16 };
			supplementLengthEncoding[9] = new byte[5] { 0, 0, 16, 0, 16 };


			//setup symbol map;
			//'0' encoding for barcode generation
			symbolDescriptors['\0'] = new BarcodeSymbolDescriptor('\0', 0, new byte[] { 0, 3, 2, 1, 1 });
			// The leading 0 in each left-set pattern is a zero-width bar that ExtractXmlFile
			// neither draws nor advances over, so these digits begin with a space. The right-hand
			// patterns below begin with a bar.
			symbolDescriptors['\u0001'] = new BarcodeSymbolDescriptor('\u0001', 1, new byte[] { 0, 2, 2, 2, 1 });
			symbolDescriptors['\u0002'] = new BarcodeSymbolDescriptor('\u0002', 2, new byte[] { 0, 2, 1, 2, 2 });
			symbolDescriptors['\u0003'] = new BarcodeSymbolDescriptor('\u0003', 3, new byte[] { 0, 1, 4, 1, 1 });
			symbolDescriptors['\u0004'] = new BarcodeSymbolDescriptor('\u0004', 4, new byte[] { 0, 1, 1, 3, 2 });
			symbolDescriptors['\u0005'] = new BarcodeSymbolDescriptor('\u0005', 5, new byte[] { 0, 1, 2, 3, 1 });
			symbolDescriptors['\u0006'] = new BarcodeSymbolDescriptor('\u0006', 6, new byte[] { 0, 1, 1, 1, 4 });
			symbolDescriptors['\u0007'] = new BarcodeSymbolDescriptor('\u0007', 7, new byte[] { 0, 1, 3, 1, 2 });
			symbolDescriptors['\u0008'] = new BarcodeSymbolDescriptor('\u0008', 8, new byte[] { 0, 1, 2, 1, 3 });
			symbolDescriptors['\u0009'] = new BarcodeSymbolDescriptor('\u0009', 9, new byte[] { 0, 3, 1, 1, 2 });

			//'1' encoding for barcode generation
			symbolDescriptors['\u0010'] = new BarcodeSymbolDescriptor('\u0010', 0, new byte[] { 0, 1, 1, 2, 3 });
			symbolDescriptors['\u0011'] = new BarcodeSymbolDescriptor('\u0011', 1, new byte[] { 0, 1, 2, 2, 2 });
			symbolDescriptors['\u0012'] = new BarcodeSymbolDescriptor('\u0012', 2, new byte[] { 0, 2, 2, 1, 2 });
			symbolDescriptors['\u0013'] = new BarcodeSymbolDescriptor('\u0013', 3, new byte[] { 0, 1, 1, 4, 1 });
			symbolDescriptors['\u0014'] = new BarcodeSymbolDescriptor('\u0014', 4, new byte[] { 0, 2, 3, 1, 1 });
			symbolDescriptors['\u0015'] = new BarcodeSymbolDescriptor('\u0015', 5, new byte[] { 0, 1, 3, 2, 1 });
			symbolDescriptors['\u0016'] = new BarcodeSymbolDescriptor('\u0016', 6, new byte[] { 0, 4, 1, 1, 1 });
			symbolDescriptors['\u0017'] = new BarcodeSymbolDescriptor('\u0017', 7, new byte[] { 0, 2, 1, 3, 1 });
			symbolDescriptors['\u0018'] = new BarcodeSymbolDescriptor('\u0018', 8, new byte[] { 0, 3, 1, 2, 1 });
			symbolDescriptors['\u0019'] = new BarcodeSymbolDescriptor('\u0019', 9, new byte[] { 0, 2, 1, 1, 3 });

			//right-hand encoding for barcode generation
			symbolDescriptors['0'] = new BarcodeSymbolDescriptor('0', 0, new byte[] { 3, 2, 1, 1 });
			symbolDescriptors['1'] = new BarcodeSymbolDescriptor('1', 1, new byte[] { 2, 2, 2, 1 });
			symbolDescriptors['2'] = new BarcodeSymbolDescriptor('2', 2, new byte[] { 2, 1, 2, 2 });
			symbolDescriptors['3'] = new BarcodeSymbolDescriptor('3', 3, new byte[] { 1, 4, 1, 1 });
			symbolDescriptors['4'] = new BarcodeSymbolDescriptor('4', 4, new byte[] { 1, 1, 3, 2 });
			symbolDescriptors['5'] = new BarcodeSymbolDescriptor('5', 5, new byte[] { 1, 2, 3, 1 });
			symbolDescriptors['6'] = new BarcodeSymbolDescriptor('6', 6, new byte[] { 1, 1, 1, 4 });
			symbolDescriptors['7'] = new BarcodeSymbolDescriptor('7', 7, new byte[] { 1, 3, 1, 2 });
			symbolDescriptors['8'] = new BarcodeSymbolDescriptor('8', 8, new byte[] { 1, 2, 1, 3 });
			symbolDescriptors['9'] = new BarcodeSymbolDescriptor('9', 9, new byte[] { 3, 1, 1, 2 });

			//supplement start
			symbolDescriptors['ð'] = new BarcodeSymbolDescriptor('ð', 0, new byte[] { 1, 1, 2 });

			//supplement separator
			symbolDescriptors['ñ'] = new BarcodeSymbolDescriptor('ñ', 1, new byte[] { 0, 1, 1 });

			//start, middle and end encoding for barcode generation
			symbolDescriptors['ý'] = new BarcodeSymbolDescriptor('ý', 0, new byte[] { 1, 1, 1 });//start
			symbolDescriptors['þ'] = new BarcodeSymbolDescriptor('þ', 0, new byte[] { 0, 1, 1, 1, 1, 1 });//middle
			symbolDescriptors['ÿ'] = new BarcodeSymbolDescriptor('ÿ', 0, new byte[] { 1, 1, 1 });//end

		}

		/// <summary>
		/// With a data prefix, this is the prefix's first character rather than the caller's first
		/// data digit.
		/// </summary>
		protected virtual string GetFirstDigit() { return GetBarcodeText().Substring(0, 1); }

		/// <summary>
		/// For embedded text, the width of the leading digit is added on the left. On the right,
		/// either the check digit's width (separateCheckDigit) or a second leading-digit width is
		/// added. The supplement width is always added and is 0 when there is no supplement.
		/// </summary>
		protected override double GetActualWidth()
		{
			double w = base.GetActualWidth();//always add the left and right margins
			if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
			{
				//get first digit of the text along with spaces and add them
				string firstDigit = GetFirstDigit();
				if (firstDigit.Length > 0)
				{
					w += font.RebuildPane(firstDigit);
				}
				if (separateCheckDigit)
				{
					char[] checkcode = GetCheckSumSymbols();
					w += font.RebuildPane(new string(checkcode));
				}
				else
				{
					if (firstDigit.Length > 0)
					{
						w += font.RebuildPane(firstDigit);
					}
				}
			}
			w += GetSupplementWidth();

			return w;
		}

		/// <summary>
		/// Example for embedded text: yDimension 50, xDimension 1, top and bottom quiet zones of 10
		/// each, and font size 8 give 50 + 20 + 4 = 74. Top or Bottom text would add the full 8
		/// instead of 4.
		/// </summary>
		protected override double GetActualHeight()
		{
			double h = yDimension + ((QuietZones.Top + QuietZones.Bottom) * xDimension);
			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				double fh = font.Size;
				if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
				{
					h += fh;
				}
				if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded || barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
				{
					h += fh / 2;
				}
			}
			return h;

		}

		protected internal override char[] GetCheckSumSymbols()
		{
			return GetCheckSumSymbols(data);
		}

		/// <summary>
		/// Digits of prefix plus data are weighted 3, 1, 3, … starting from the rightmost digit,
		/// and the check digit is the amount needed to reach the next multiple of 10. Example:
		/// "978" + "030640615" sums to 93, so the check digit is '7'; a sum of 90 gives '0'.
		/// </summary>
		protected char[] GetCheckSumSymbols(string data)
		{
			char[] checkCode = new char[1];

			int sum = 0;
			bool isOdd = true;
			string dataValue = GetDataPrefix() + data;
			for (int i = dataValue.Length - 1; i >= 0; i--)
			{
				int evenFactor = (isOdd ? 3 : 1);
				int digitvalue = dataValue[i] - 48;
				sum += (digitvalue * evenFactor);
				isOdd = !isOdd;
			}
			if (sum % 10 == 0)
			{
				checkCode[0] = '0';
			}
			else
			{
				checkCode[0] = (char)(48 + (10 - (sum % 10)));
			}

			return checkCode;
		}

		/// <summary>
		/// Returns prefix + data + check digit. The check digit is added only when enableCheckSum
		/// is set, and it is taken from the data field, not from an argument.
		/// </summary>
		protected override string GetBarcodeText()
		{
			//append checkSum if need be.
			char[] checkCode = null;
			string barcodeChecksum = "";
			if (enableCheckSum)
			{
				checkCode = GetCheckSumSymbols();
				for (int i = 0; i < checkCode.Length; i++) barcodeChecksum += checkCode[i];
			}
			return GetDataPrefix() + data + barcodeChecksum;
		}

		protected virtual string GetDataPrefix() { return ""; }

		protected override string GetBarcodeSymbols()
		{
			//pre-process info
			StringBuilder barcodesymbols = new StringBuilder();;
			// Start and stop guards are emitted only when showStartStopCharacters is set and the
			// guard char is not '\0'.
			string barcodestartsymbol = (startSymbol != '\0') ? ((showStartStopCharacters) ? startSymbol.ToString() : "") : "";
			string barcodestopsymbol = (stopSymbol != '\0') ? ((showStartStopCharacters) ? stopSymbol.ToString() : "") : "";

			//get data into the desired segments
			//as per spec - encode the first symbol using checksumEncoding. For all remaining digits, prepare segments to encode.
			string barcodedata = GetBarcodeText();

			//encode data with appropriate characters for this type of barcode
			barcodesymbols.Append(barcodestartsymbol);
			barcodesymbols.Append(GetDataToEncode(barcodedata));
			barcodesymbols.Append(barcodestopsymbol);
			return barcodesymbols.ToString();
		}

		/// <summary>
		/// The first character picks the parity row and produces no bars of its own. Then numDigits
		/// = (Length-1)/2 left digits are shifted by 0 or 16, the middle guard is added, and the
		/// remaining characters are appended unchanged. For 13 characters that is 6 + middle + 6.
		/// The parity row has six entries, so the text must not exceed 13 characters.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder barcodesymbols = new StringBuilder();
			//process info, determine which set to start with
			int checkDigit = originalData[0] - 48;
			byte[] parityEncoding = checkDigitEncoding[checkDigit];
			int numDigits = (originalData.Length - 1) / 2; //this uses "int division" instead of mod to get the exact number of digits we need to use.
			for (int i = 1; i <= numDigits; i++)
			{
				int dataValue = originalData[i] - 48;
				dataValue += parityEncoding[i - 1];
				barcodesymbols.Append((char)dataValue);
			}
			barcodesymbols.Append(middleSymbol);
			// The right half stays as '0'–'9', which selects the right-hand patterns.
			barcodesymbols.Append(originalData.Substring(numDigits + 1));

			return barcodesymbols.ToString();
		}

		/// <summary>
		/// The caller must have checked that supplement is non-null. A 2-digit value gives value
		/// mod 4 (e.g. "34" gives 2). A 5-digit value gives (3*(a+c+e) + 9*(b+d)) mod 10, e.g.
		/// "52495": 42 + 99 = 141, which gives 1.
		/// </summary>
		int CalcFactor()
		{
			int sum = 0;
			if (supplement.Length == 2)
			{
				sum = (int.Parse(supplement)) % 4;
			}
			if (supplement.Length == 5)
			{
				int a = supplement[0] - 48;
				int b = supplement[1] - 48;
				int c = supplement[2] - 48;
				int d = supplement[3] - 48;
				int e = supplement[4] - 48;

				int odd = (a + c + e) * 3;
				int even = (b + d) * 9;
				sum = (odd + even) % 10;
			}
			return sum;
		}

		string GetSupplementBarcodeText()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append('ð');
			int factor = CalcFactor();
			byte[] encoding = (supplement.Length == 2) ? supplementChecksum[factor] : supplementLengthEncoding[factor];
			for (int i = 0; i < supplement.Length; i++)
			{
				int dataValue = supplement[i] - 48;
				dataValue += encoding[i];
				sb.Append((char)dataValue);

				if (i != supplement.Length - 1)
					sb.Append('ñ');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Adds each supplement symbol's width at scale 1, times xDimension, then the gap and the
		/// right quiet zone. The result is 0 when there is no supplement.
		/// </summary>
		double GetSupplementWidth()
		{
			double s = 0;
			if (supplement != null && supplement.Length > 0)
			{
				string sdata = GetSupplementBarcodeText();
				for (int i = 0; i < sdata.Length; i++)
				{
					BarcodeSymbolDescriptor ch = symbolDescriptors[sdata[i]];
					s += ch.GetWidth(1) * xDimension;
				}

				s += (supplementGap * xDimension) + (QuietZones.Right * xDimension);
			}
			return s;
		}

		/// <summary>
		/// Embedded text layouts draw bars and text here; other layouts call base.Render. Both
		/// paths then call DisableSymbol, which draws the supplement after the main symbol.
		/// </summary>
		protected internal override void Render()
		{
			//rebuild values required for calculation
			double xDim = xDimension;
			double yDim = yDimension;
			double actualHeight = GetActualHeight();
			double lineWidth = Width;
			double preMaxTextWidth = 0;
			double fontSize = 0;
			string barcodetext = GetBarcodeText();
			preMaxTextWidth = font.RebuildPane(barcodetext);
			fontSize = font.Size;

			//handle embedded text at top or bottom
			if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ||
				barcodeTextPosition == PdfBarcodeTextPosition.BottomEmbedded)
			{
				//get symbols, normally start(s), data in interlaced notation, and stop(s)
				string allbarcodesymbols = GetBarcodeSymbols();
				// Nothing is drawn when the barcode has no width.
				if (GetBarcodeWidth() == 0) return;
				//reset the top before we start drawing
				double topLeftBarcode = handlerID + (QuietZones.Top * xDim);

				//fill background color for barcode if user wants a background color
				if (backgroundColor != null)
				{
					// The background covers the full width and the full height from
					// GetActualHeight, quiet zones included.
					previousWrapper.BatchBuildConnection(left, handlerID, lineWidth, actualHeight, backgroundColor);
				}

				//if any begin or end offsets are there, calculate offset into actualHeight
				//for white and black height
				actualHeight -= ((QuietZones.Top + QuietZones.Bottom) * xDim);

				//text is going to be split top and bottom
				double numberWidth = font.RebuildPane(GetFirstDigit());

				double checkNumberWidth = 0;
				if (separateCheckDigit)
				{
					char[] checksumChar = GetCheckSumSymbols();
					checkNumberWidth = font.RebuildPane(new string(checksumChar));
				}

				//encode each coded bar one by one , drawing only on top of every other bar
				double startOfLeftBarWidth = numberWidth + (QuietZones.Left * xDim);
				// The x cursor starts after the left quiet zone and the leading digit's width, so
				// that digit sits left of the start guard.
				double barcodeWidth = 0;

				double startOf = 0;
				double topOf = 0;
				int i = 0;
				// Guards (first, last, and the middle one at Length/2 when splitData is set) keep
				// topOf 0 and run the full yDim. Other symbols lose fontSize/2 of height for the
				// text. With start and stop present, 13 text characters give 15 symbols, so the
				// middle guard is at index 7. For TopEmbedded every bar is pushed down so that all
				// bars end at the same bottom.
				for (i = 0; i < allbarcodesymbols.Length; i++)
				{
					//guard bars run the full height
					if (i == 0 || i == (allbarcodesymbols.Length - 1) ||
						(splitData && i == (allbarcodesymbols.Length / 2)))
					{
						topOf = 0;
					}
					else
					{
						topOf = fontSize / 2;
					}
					if (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded)
					{
						startOf = topOf + (fontSize / 2);
					}

					barcodeWidth = ExtractXmlFile(allbarcodesymbols[i],
						startOfLeftBarWidth,
						topLeftBarcode + startOf,
						yDim - topOf,
						xDim);

					// The cursor advances by the width ExtractXmlFile actually moved, including
					// its zero-width skips.
					startOfLeftBarWidth += barcodeWidth;

				}

				//draw first number before the startOfLeftBarWidth
				PdfStringVerticalAlign alignment = (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

				if (numberWidth > 0)
				{
					// The leading digit is drawn in the box reserved on the left, aligned to the
					// same top or bottom edge as the rest of the text.
					double topValue = (firstDigitOnSameBaseline) ? topLeftBarcode : topLeftBarcode + (fontSize / 2);
					double maxTextHeight = (firstDigitOnSameBaseline) ? actualHeight : actualHeight - fontSize;
					previousWrapper.SearchBuilder(GetFirstDigit(), font, left + (QuietZones.Left * xDim), topValue, numberWidth, maxTextHeight,
						numberWidth, PdfStringHorizontalAlign.Left, alignment, textColor, null);
				}

				double threeX = 3 * xDim;//the space between the middle bar, and the two alternate data, normal norm is 3x
				if (splitData)
				{
					//draw two data on each side left, then right
					//main span will be on the left
					int shiftValue = (numberWidth > 0) ? 1 : 0;
					// Example: 7 modules × 1 × 6 digits gives a 42-unit box for each half's text.
					double split1Width = digitModuleCount * xDim * groupEncodeCount;
					string leftBarSpan = barcodetext.Substring(shiftValue, groupDisplayCount);
					preMaxTextWidth = font.RebuildPane(leftBarSpan);
					previousWrapper.SearchBuilder(leftBarSpan,
						font,
						left + (QuietZones.Left * xDim) + numberWidth + threeX,
						topLeftBarcode,
						split1Width,
						actualHeight,
						preMaxTextWidth, alignment, textColor, null);

					// The right span is everything after the left span. Its last character is
					// dropped when the check digit is drawn on its own.
					string rightBarSpan = barcodetext.Substring(groupDisplayCount + shiftValue);
					if (separateCheckDigit) rightBarSpan = rightBarSpan.Substring(0, rightBarSpan.Length - 1);
					preMaxTextWidth = font.RebuildPane(rightBarSpan);
					// The x position is the left span's x plus split1Width, another threeX and one
					// more module.
					previousWrapper.SearchBuilder(rightBarSpan,
						font,
						left + (QuietZones.Left * xDim) + numberWidth + threeX + split1Width + threeX + (xDim),
						topLeftBarcode,
						split1Width,
						actualHeight,
						preMaxTextWidth, alignment, textColor, null);
				}
				else
				{
					//one span of on the left...will center;
					preMaxTextWidth = digitModuleCount * xDim * requiredLength[0] + threeX;
					// Single-span layout: the text box is 7 modules per required digit plus threeX
					// wide. The leading digit and separate check digit are removed because they
					// are drawn elsewhere.
					string leftBarSpan = barcodetext;
					if (numberWidth > 0) leftBarSpan = leftBarSpan.Substring(1);
					if (separateCheckDigit) leftBarSpan = leftBarSpan.Substring(0, leftBarSpan.Length - 1);
					previousWrapper.SearchBuilder(leftBarSpan,
															font,
															left + (QuietZones.Left * xDim) + numberWidth + 1 + threeX,
															topLeftBarcode,
															preMaxTextWidth,
															actualHeight,
															preMaxTextWidth,
															alignment,
															textColor, null);
				}

				//draw the checkDigit
				if (separateCheckDigit)
				{
					PdfStringVerticalAlign alignmetnCheck = (barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

					// The base width minus both quiet zones is added after the leading digit's
					// width, so the check digit sits just right of the bar area.
					double startXvalueOfCheck = base.GetActualWidth() - (QuietZones.Left + QuietZones.Right) * xDim;

					string checksData = barcodetext.Substring(barcodetext.Length - 1);
					previousWrapper.SearchBuilder(checksData,
															font,
															left + (QuietZones.Left * xDim) + numberWidth + startXvalueOfCheck,
															topLeftBarcode + (fontSize / 2),//start exactly at this top value
															checkNumberWidth,
															actualHeight - (fontSize),//end by removing top and down numbers
															checkNumberWidth,
															PdfStringHorizontalAlign.Right,
															alignmetnCheck,
															textColor,
															null);
				}
				// The supplement is centred vertically within the height passed here.
				DisableSymbol(actualHeight - ((QuietZones.Top + QuietZones.Bottom) * xDim),
					fontSize);
			}
			else
			{
				base.Render();//calls the base renderer to render symbols
				DisableSymbol(actualHeight - ((QuietZones.Top + QuietZones.Bottom) * xDim), fontSize);
			}
		}

		/// <summary>
		/// Draws one symbol and returns how far it advanced. Even indexes are bars and odd indexes
		/// are spaces, each Bars[i] × modulesWidth wide. Elements of width 0 are neither drawn nor
		/// advanced over, and they do not flip alt.
		/// </summary>
		internal override double ExtractXmlFile(char value,
			double currentStart, double top, double span, double modulesWidth)
		{
			int alt = 1;
			double adjModWidth = 0;
			// For digits 1, 2, 7 and 8 in all three sets, bars are narrowed by the adjustment
			// while the advances alternate ±adjustment. Each digit has four nonzero elements, so
			// the shifts cancel and the digit's total advance is unchanged.
			if (value == '\u0001' || value == '\u0002' || value == '\u0017' || value == '\u0018' || value == '7' || value == '8')
			{
				adjModWidth = barWidthAdjustment;
				alt = -1;
			}
			if (value == '\u0007' || value == '\u0008' || value == '\u0011' || value == '\u0012' || value == '1' || value == '2')
			{
				adjModWidth = -barWidthAdjustment;
				alt = 1;
			}

			// If the lookup yields null, nothing is drawn and the method returns 0.
			BarcodeSymbolDescriptor symHandler = symbolDescriptors[value];
			//save current start position
			double lineWidthStarted = currentStart;

			//set begin value to padding value
			currentStart = left + currentStart;
			//encode each vertical bar one by one , drawing only on top of every other bar
			if (symHandler != null)
			{
				//add width scaling code
				double adjusted = modulesWidth * adjModWidth;
				for (int i = 0; i < symHandler.Bars.Length; i++)
				{
					//draw top black bar, skip white area:
					if (i % 2 == 0)
					{
						// A bar is drawn only if it is still wider than barWidthReduction. The
						// reduction is split evenly on both sides by moving x right by half of it.
						if ((symHandler.Bars[i] * modulesWidth) - barWidthReduction > 0)
						{
							previousWrapper.BatchBuildConnection(currentStart + (barWidthReduction / 2), top,
								(symHandler.Bars[i] * modulesWidth) - barWidthReduction - adjusted,
								span,
								barColor);
						}
					}
					if (symHandler.Bars[i] > 0)
					{
						currentStart += (symHandler.Bars[i] * modulesWidth) + (alt * adjusted);
						alt = -alt;
					}
				}
			}

			// The result is relative to the incoming start, so callers can add it straight to
			// their cursor.
			return currentStart - left - lineWidthStarted;
		}

		/// <summary>
		/// Does nothing when no supplement is set. The top argument is the height the supplement is
		/// centred in; the bars are supplementYDimension high, plus fontSize for the box when text
		/// is shown.
		/// </summary>
		void DisableSymbol(double top, double fontSize)
		{
			if (supplement != null && supplement.Length > 0)
			{
				double xDim = xDimension;
				double yDim = supplementYDimension;
				double heightForSupplement = yDim;

				if (supplementTextPosition != PdfBarcodeTextPosition.None)
				{
					heightForSupplement += fontSize;
				}
				// The gap is removed so that, placed at Width minus this value, the supplement
				// ends just before the right quiet zone.
				double supplementWidth = GetSupplementWidth() - (supplementGap * xDim);
				double xvalue = Width - supplementWidth;
				double preMaxTextWidth = 0;
				// Example: a height of 50 and a supplement box of 40 + 8 leaves (50 − 48) / 2 = 1
				// above the box.
				double maxyPos = handlerID + (QuietZones.Top * xDim) + ((top - heightForSupplement) / 2);
				double barsTop = maxyPos;
				if (supplementTextPosition == PdfBarcodeTextPosition.Top ||
					supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded)
				{
					// Text above the supplement pushes its bars down by one font size inside the
					// centred box.
					barsTop += fontSize;
				}
				string symbolset = GetSupplementBarcodeText();
				for (int i = 0; i < symbolset.Length; i++)
				{
					// xvalue is relative to left, because ExtractXmlFile adds left itself.
					preMaxTextWidth = ExtractXmlFile(symbolset[i], xvalue, barsTop, yDim, xDim);
					xvalue += preMaxTextWidth;
				}

				if (supplementTextPosition != PdfBarcodeTextPosition.None)
				{
					PdfStringVerticalAlign alignment = (supplementTextPosition == PdfBarcodeTextPosition.TopEmbedded ||
						supplementTextPosition == PdfBarcodeTextPosition.Top) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom;

					// The supplement digits are drawn across the supplement's width, aligned to
					// the top or bottom of its box.
					preMaxTextWidth = font.RebuildPane(supplement);
					previousWrapper.SearchBuilder(supplement,
						font,
						left + Width - supplementWidth,
						maxyPos,
						supplementWidth,
						heightForSupplement,
						preMaxTextWidth,
						alignment,
						textColor, null);
				}
			}
		}
	}
}
