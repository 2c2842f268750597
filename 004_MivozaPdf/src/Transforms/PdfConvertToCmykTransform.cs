/*
 * Rewrites a page's content stream so that colors and images end up in DeviceCMYK, one operator at
 * a time, as TransformOperator is called for each input operator. It tracks the current fill and
 * stroke color spaces on stacks that follow q/Q nesting. When a color space is set, the operator
 * is replaced by a DeviceCMYK one, and the real space is remembered so that later color values can
 * be mapped through it. Inline images and image XObjects are decoded and rebuilt as 8-bit CMYK
 * streams, while indexed images get a CMYK palette instead. Resolved color spaces are cached per
 * content stream container.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
	/// <summary>
	/// Represents transform for converting colors to CMYK color space.
	/// </summary>
	public class PdfConvertToCmykTransform : PdfPageTransform
	{
		/// <summary>
		/// Current fill color space, with one entry per open graphics-state level. It starts with a
		/// single gray entry, so color values that arrive before any color space operator are read
		/// as gray.
		/// </summary>
		private List<PdfColorSpace> fillColorSpaceStack;
		/// <summary>
		/// Stroke counterpart of fillColorSpaceStack. The two stacks are always pushed and popped
		/// together.
		/// </summary>
		private List<PdfColorSpace> strokeColorSpaceStack;
		/// <summary>
		/// Scratch array shared by every conversion in this class. It receives the output of
		/// SelectMenuItem and is then read as RGB, CMYK or gray. It has eight slots, but at most
		/// four are read back, so values from an earlier call may remain in the others.
		/// </summary>
		private double[] resultColorComponents;
		/// <summary>
		/// Resolved color spaces keyed first by container and then by resource name. A name looked
		/// up in one container's resources is therefore never reused for another container.
		/// </summary>
		private Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> colorSpaceCache = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();
		/// <summary>
		/// True only until the first operator is transformed. It is assigned only in the
		/// constructor and in TransformOperator, so the black CMYK prefix is emitted once per
		/// instance.
		/// </summary>
		private bool setColorSpaceLastKnown;

		/// <summary>
		/// Initializes new instance of <see cref="PdfConvertToCmykTransform"/> class.
		/// </summary>
		public PdfConvertToCmykTransform()
			: base()
		{
			// Each stack needs a bottom entry, because every color operator reads the last
			// element.
			this.fillColorSpaceStack = new List<PdfColorSpace>();
			this.fillColorSpaceStack.Add(new PdfGrayColorSpace());
			this.strokeColorSpaceStack = new List<PdfColorSpace>();
			this.strokeColorSpaceStack.Add(new PdfGrayColorSpace());
			this.resultColorComponents = new double[8];
			this.setColorSpaceLastKnown = true;
		}

		/// <summary>
		/// Transforms PDF content stream operator.
		/// </summary>
		/// <param name="input"> Input content stream operator.</param>
		/// <param name="output">Output list of content stream operators.</param>
		protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
		{
			// set fill and stroke to black
			if (setColorSpaceLastKnown == true)
			{
				// Before the first real operator, stroke and fill are both set to DeviceCMYK black
				// (0,0,0,1). This prefix is what makes later bare color values valid CMYK
				// operands.
				PdfSetStrokeColorSpaceOperator setStrokeColorSpace = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
				output.Add(setStrokeColorSpace);

				PdfSetStrokeColorOperator setStrokeColor = new PdfSetStrokeColorOperator(new double[] { 0, 0, 0, 1 });
				output.Add(setStrokeColor);

				PdfSetFillColorSpaceOperator setFillColorSpace = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
				output.Add(setFillColorSpace);

				PdfSetFillColorOperator setFillColor = new PdfSetFillColorOperator(new double[] { 0, 0, 0, 1 });
				output.Add(setFillColor);

				setColorSpaceLastKnown = false;
			}

			// q duplicates the top entry of each stack, so a color space set inside the q/Q pair
			// is discarded by the matching Q.
			if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				fillColorSpaceStack.Add(fillColorSpaceStack[fillColorSpaceStack.Count - 1]);
				strokeColorSpaceStack.Add(strokeColorSpaceStack[strokeColorSpaceStack.Count - 1]);
			}
			else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				fillColorSpaceStack.RemoveAt(fillColorSpaceStack.Count - 1);
				strokeColorSpaceStack.RemoveAt(strokeColorSpaceStack.Count - 1);
			}

			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace || input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				PdfColorSpace colorSpace = null;
				PdfCosName colorSpaceID = null;

				// The operator is either a stroke or a fill color-space operator, because the
				// enclosing condition accepted only those two types.
				PdfSetStrokeColorSpaceOperator operStroke = input as PdfSetStrokeColorSpaceOperator;
				if (operStroke != null)
				{
					colorSpaceID = operStroke.ColorSpaceID;
				}
				else
				{
					colorSpaceID = (input as PdfSetFillColorSpaceOperator).ColorSpaceID;
				}

				// The per-container dictionary is created on first use for the current Context.
				if (colorSpaceCache.ContainsKey(Context) == false)
				{
					colorSpaceCache[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
				}

				Dictionary<PdfCosName, PdfColorSpace> containerColorSpaceCache = colorSpaceCache[Context];
				// A cache hit skips both the device-name check and the resource lookup.
				if (containerColorSpaceCache.ContainsKey(colorSpaceID))
				{
					colorSpace = containerColorSpaceCache[colorSpaceID];
				}
				else if (colorSpaceID.Value == "/DeviceRGB" || colorSpaceID.Value == "/DeviceCMYK" || colorSpaceID.Value == "/DeviceGray")
				{
					colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceID);
				}
				else
				{
					// Any other name is looked up in the container's Resources/ColorSpace
					// dictionary. If that lookup fails at any level, colorSpace stays null, and
					// the operator is written out unchanged without touching the stacks or the
					// cache.
					PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
					if (resources != null)
					{
						PdfCosDictionary colorSpaceDict = resources[PdfNames.ColorSpace] as PdfCosDictionary;
						if (colorSpaceDict != null)
						{
							PdfCosObject colorSpaceObj = colorSpaceDict[colorSpaceID];
							if (colorSpaceObj != null)
							{
								colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceObj);
							}
						}
					}
				}

				if (colorSpace != null)
				{
					// Init runs once here, before the space is cached, so later color values and
					// cache hits get an initialised indexed space.
					if (colorSpace.Type == PdfColorSpaceType.Indexed)
					{
						(colorSpace as PdfIndexedColorSpace).Init();
					}

					if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
					{
						strokeColorSpaceStack[strokeColorSpaceStack.Count - 1] = colorSpace;
						// A Pattern space keeps its original operator, so the pattern stays usable
						// by the following SetStrokeColorN, which is passed through unchanged.
						// Every other space is replaced by a DeviceCMYK set while the real space
						// is kept on the stack.
						if (colorSpace.Type != PdfColorSpaceType.Pattern)
						{
							input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceCMYK);
						}
					}
					else
					{
						fillColorSpaceStack[fillColorSpaceStack.Count - 1] = colorSpace;
						if (colorSpace.Type != PdfColorSpaceType.Pattern)
						{
							input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceCMYK);
						}
					}

					// Only successfully resolved spaces are cached, so a name that failed to
					// resolve is looked up again the next time it appears.
					containerColorSpaceCache[colorSpaceID] = colorSpace;
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
			{
				// The array is freshly zeroed. Any component a branch below does not assign stays
				// 0, so a result space other than RGB, CMYK or gray yields (0,0,0,0).
				double[] resultColorComponent = new double[4];
				PdfSetStrokeColorOperator operStroke = input as PdfSetStrokeColorOperator;
				// The operands are mapped through the current stroke space into the shared scratch
				// array. ShowReference then decides how that array is read.
				strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].SelectMenuItem(operStroke.ColorComponents, 0, this.resultColorComponents, 0);

				if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Rgb)
				{
					// Three RGB values go in and four values come out, and those four become the
					// CMYK components.
					PdfColorUtility.GenerateEmulator(this.resultColorComponents[0], this.resultColorComponents[1], this.resultColorComponents[2], out resultColorComponent[0], out resultColorComponent[1], out resultColorComponent[2], out resultColorComponent[3]);
				}

				else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Cmyk)
				{
					for (int i = 0; i < resultColorComponent.Length; i++)
					{
						resultColorComponent[i] = this.resultColorComponents[i];
					}
				}
				else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Gray)
				{
					// Gray is inverted into the black channel while C, M and Y stay 0. For
					// example, gray 0.25 becomes (0,0,0,0.75).
					resultColorComponent[3] = 1 - this.resultColorComponents[0];
				}

				// This replaces the operator with four operands, matching the DeviceCMYK space
				// that was emitted for the stroke.
				input = new PdfSetStrokeColorOperator(resultColorComponent);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
			{
				// Same mapping as the stroke case, but driven by the fill stack.
				double[] resultColorComponent = new double[4];
				PdfSetFillColorOperator operFill = input as PdfSetFillColorOperator;
				fillColorSpaceStack[fillColorSpaceStack.Count - 1].SelectMenuItem(operFill.ColorComponents, 0, this.resultColorComponents, 0);

				if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Rgb)
				{
					PdfColorUtility.GenerateEmulator(this.resultColorComponents[0], this.resultColorComponents[1], this.resultColorComponents[2], out resultColorComponent[0], out resultColorComponent[1], out resultColorComponent[2], out resultColorComponent[3]);
				}

				else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Cmyk)
				{
					for (int i = 0; i < resultColorComponent.Length; i++)
					{
						resultColorComponent[i] = this.resultColorComponents[i];
					}
				}
				else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Gray)
				{
					resultColorComponent[3] = 1 - this.resultColorComponents[0];
				}

				// The fill counterpart of the stroke replacement above. It pairs with the
				// DeviceCMYK fill space that was emitted when the fill color space was set.
				input = new PdfSetFillColorOperator(resultColorComponent);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				// SetStrokeColorN is converted only when the current space is not a Pattern. In
				// that case it becomes a plain SetStrokeColor with four CMYK values.
				double[] resultColorComponent = new double[4];
				PdfSetStrokeColorNOperator operStroke = input as PdfSetStrokeColorNOperator;
				// there are no valid color components in /Pattern color space
				if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Pattern)
				{
					strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].SelectMenuItem(operStroke.ColorComponents, 0, this.resultColorComponents, 0);

					if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Rgb)
					{
						PdfColorUtility.GenerateEmulator(this.resultColorComponents[0], this.resultColorComponents[1], this.resultColorComponents[2], out resultColorComponent[0], out resultColorComponent[1], out resultColorComponent[2], out resultColorComponent[3]);
					}

					else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Cmyk)
					{
						for (int i = 0; i < resultColorComponent.Length; i++)
						{
							resultColorComponent[i] = this.resultColorComponents[i];
						}
					}
					else if (strokeColorSpaceStack[strokeColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Gray)
					{
						resultColorComponent[3] = 1 - this.resultColorComponents[0];
					}

					// The N variant is replaced by the plain operator, because the current output
					// color space is DeviceCMYK rather than the original one.
					input = new PdfSetStrokeColorOperator(resultColorComponent);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
			{
				// Fill counterpart of SetStrokeColorN. Under a Pattern space the operator is
				// passed through unchanged.
				double[] resultColorComponent = new double[4];
				PdfSetFillColorNOperator operFill = input as PdfSetFillColorNOperator;

				// there are no valid color components in /Pattern color space
				if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].Type != PdfColorSpaceType.Pattern)
				{
					fillColorSpaceStack[fillColorSpaceStack.Count - 1].SelectMenuItem(operFill.ColorComponents, 0, this.resultColorComponents, 0);

					if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Rgb)
					{
						PdfColorUtility.GenerateEmulator(this.resultColorComponents[0], this.resultColorComponents[1], this.resultColorComponents[2], out resultColorComponent[0], out resultColorComponent[1], out resultColorComponent[2], out resultColorComponent[3]);
					}

					else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Cmyk)
					{
						for (int i = 0; i < resultColorComponent.Length; i++)
						{
							resultColorComponent[i] = this.resultColorComponents[i];
						}
					}
					else if (fillColorSpaceStack[fillColorSpaceStack.Count - 1].ShowReference == PdfColorSpaceType.Gray)
					{
						resultColorComponent[3] = 1 - this.resultColorComponents[0];
					}

					// The N variant is replaced by the plain fill operator, because the output
					// fill space is DeviceCMYK.
					input = new PdfSetFillColorOperator(resultColorComponent);
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.SetGrayStroke)
			{
				PdfSetGrayStrokeOperator operStroke = input as PdfSetGrayStrokeOperator;
				// The G operator becomes K with only the black channel set. For example, G = 1
				// (white) gives (0,0,0,0).
				input = new PdfSetCmykStrokeOperator(0, 0, 0, 1 - operStroke.G);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetGrayFill)
			{
				PdfSetGrayFillOperator operFill = input as PdfSetGrayFillOperator;
				input = new PdfSetCmykFillOperator(0, 0, 0, 1 - operFill.G);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
			{
				PdfSetRgbStrokeOperator operStroke = input as PdfSetRgbStrokeOperator;
				// The RGB operator becomes a CMYK operator through the same GenerateEmulator
				// mapping that is used for color values.
				double[] orgColor = new double[] { operStroke.R, operStroke.G, operStroke.B };
				double[] convColor = new double[4];
				PdfColorUtility.GenerateEmulator(orgColor[0], orgColor[1], orgColor[2], out convColor[0], out convColor[1], out convColor[2], out convColor[3]);

				input = new PdfSetCmykStrokeOperator(convColor[0], convColor[1], convColor[2], convColor[3]);
			}
			else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
			{
				PdfSetRgbFillOperator operFill = input as PdfSetRgbFillOperator;
				// Fill counterpart of the stroke conversion above, producing a CMYK fill operator.
				double[] orgColor = new double[] { operFill.R, operFill.G, operFill.B };
				double[] convColor = new double[4];
				PdfColorUtility.GenerateEmulator(orgColor[0], orgColor[1], orgColor[2], out convColor[0], out convColor[1], out convColor[2], out convColor[3]);

				input = new PdfSetCmykFillOperator(convColor[0], convColor[1], convColor[2], convColor[3]);
			}
			else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
			{
				PdfBeginImageDataOperator operIII = input as PdfBeginImageDataOperator;
				// An inline image's color space comes from its own dictionary, not from the page
				// resources. Gray images are left as they are.
				PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(operIII.ImageDictionary[PdfNames.ColorSpace]);

				if (colorSpace != null)
				{
					if (colorSpace.Type != PdfColorSpaceType.Gray)
					{
						if (operIII.ImageData != null)
						{
							// The inline bytes are wrapped in a PdfCosStream so they can go
							// through the same converter as XObjects. keepRef is false, so the
							// result has no Filter and its decoded bytes can be copied straight
							// back into the image data.
							PdfCosStream imageStream = new PdfCosStream(operIII.ImageDictionary.RebuildMenuItem);
							imageStream.InternalStream = new PdfBlockStream();
							imageStream.InternalStream.Write(operIII.ImageData, 0, operIII.ImageData.Length);
							PdfCosStream converted = ConvertCosStreamToCmykColorSpace(imageStream, colorSpace, false);

							operIII.ImageData = (converted.DecodedStream as PdfBlockStream).ToArray();
							// The inline dictionary's ColorSpace entry is taken from the converted
							// stream, so it stays consistent with the new data.
							operIII.ImageDictionary[PdfNames.ColorSpace] = converted[PdfNames.ColorSpace];
						}
					}
				}
			}
			else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
			{
				// Only image XObject operators are handled here. The operator itself is never
				// replaced.
				PdfDisplayImageXObjectOperator operXObject = input as PdfDisplayImageXObjectOperator;
				if (operXObject != null)
				{
					PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
					if (resources != null)
					{
						PdfCosDictionary xObjectDict = resources[PdfNames.XObject] as PdfCosDictionary;
						if (xObjectDict != null)
						{
							// The image is found by name in the container's Resources/XObject
							// dictionary. If any level is missing, nothing is converted.
							PdfCosStream imageStream = xObjectDict[operXObject.ImageID] as PdfCosStream;
							if (imageStream != null)
							{
								PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]);
								if (colorSpace != null)
								{
									if (colorSpace.Type != PdfColorSpaceType.Gray && colorSpace.Type != PdfColorSpaceType.Cmyk)
									{
										// The converted stream replaces the resource entry under
										// the same name. Every later use of that name in this
										// container therefore sees the CMYK version.
										PdfCosStream converted = ConvertCosStreamToCmykColorSpace(imageStream, colorSpace, true);
										xObjectDict[operXObject.ImageID] = converted;
									}
								}
							}
						}
					}
				}
			}

			output.Add(input);
		}

		/// <summary>
		/// Releases managed resources.
		/// </summary>
		protected override void CleanUp()
		{
			PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
		}

		/// <summary>
		/// Indexed images keep their stream: their palette is rewritten in place, but only when its
		/// base space is neither gray nor CMYK. Every other image is decoded and replaced by a new
		/// CMYK stream. In both cases an SMask Matte, which is given in the image's original space,
		/// is converted to CMYK as well.
		/// </summary>
		private PdfCosStream ConvertCosStreamToCmykColorSpace(PdfCosStream imageStream, PdfColorSpace colorSpace, bool keepRef)
		{
			// The SMask is captured before conversion because a newly built stream would not carry
			// it.
			PdfCosDictionary sMaskDict = imageStream[PdfNames.SMask] as PdfCosDictionary;

			if (colorSpace.Type == PdfColorSpaceType.Indexed)
			{
				PdfIndexedColorSpace indexedColorSpace = colorSpace as PdfIndexedColorSpace;

				if (indexedColorSpace.BaseColorSpace.ShowReference != PdfColorSpaceType.Gray && indexedColorSpace.BaseColorSpace.ShowReference != PdfColorSpaceType.Cmyk)
				{
					indexedColorSpace.Init();

					double[] table = indexedColorSpace.RawColorTableData;
					// The palette is read as three values per entry. For example, 768 values give
					// 256 entries and 1024 CMYK bytes.
					int componentCount = table.Length / 3;
					double[] cmyk = new double[4];
					byte[] convData = new byte[componentCount * 4];

					for (int i = 0; i < componentCount; i++)
					{
						PdfColorUtility.GenerateEmulator(table[3 * i], table[3 * i + 1], table[3 * i + 2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);

						// Adding 0.5 before the byte cast rounds to the nearest value. For
						// example, 0.4 gives 102.0 + 0.5, which becomes 102, and 0.5 gives 128.
						convData[4 * i] = (byte)(cmyk[0] * 255 + 0.5);
						convData[4 * i + 1] = (byte)(cmyk[1] * 255 + 0.5);
						convData[4 * i + 2] = (byte)(cmyk[2] * 255 + 0.5);
						convData[4 * i + 3] = (byte)(cmyk[3] * 255 + 0.5);
					}

					indexedColorSpace.BaseColorSpace = new PdfCmykColorSpace();
					indexedColorSpace.ColorTable = convData;
				}
			}
			else
			{
				// Non-indexed images are decoded into a PdfVisualImage and re-encoded as 8-bit
				// CMYK. The original dictionary is replaced, apart from the SMask that is
				// re-attached on the next line.
				PdfVisualImage pdfimage = PdfImageDecoder.DecodeForegroundObject(imageStream);
				imageStream = ConvertImageToCmykColorSpace(pdfimage, keepRef);
				imageStream[PdfNames.SMask] = sMaskDict;
			}

			if (sMaskDict != null)
			{
				// A Matte array, when present, holds one color in the image's original space. It
				// is rewritten as four CMYK values.
				PdfCosArray matte = sMaskDict[PdfNames.Matte] as PdfCosArray;
				if (matte != null)
				{
					sMaskDict[PdfNames.Matte] = CreateCmykArray(matte, colorSpace);
				}
			}

			return imageStream;
		}

		/// <summary>
		/// Builds a fresh image XObject with the same width and height, DeviceCMYK and 8 bits per
		/// component. Samples are written only when the source has 8 bits per component; otherwise
		/// the data stays empty.
		/// </summary>
		private PdfCosStream ConvertImageToCmykColorSpace(PdfVisualImage image, bool keepRef)
		{
			byte[] buffer = this.workBuffer;
			PdfBlockStream convData = new PdfBlockStream();
			int count = image.ColorSpace.ColorComponentCount;

			if (image.BitsPerComponent == 8)
			{
				double[] componentValues = new double[count];
				double[] cmyk = new double[4];

				// One pixel of count bytes is read per pass into workBuffer, which buffer also
				// refers to. The loop ends at the first short read.
				while (image.ImageStream.Read(this.workBuffer, 0, count) == count)
				{
					for (int i = 0; i < count; i++)
					{
						// Each byte is scaled into 0..1 before mapping. For example, 204 becomes
						// 0.8.
						componentValues[i] = buffer[i] / 255.0;
					}

					image.ColorSpace.SelectMenuItem(componentValues, 0, this.resultColorComponents, 0);

					if (image.ColorSpace.ShowReference == PdfColorSpaceType.Rgb)
					{
						PdfColorUtility.GenerateEmulator(this.resultColorComponents[0], this.resultColorComponents[1], this.resultColorComponents[2], out cmyk[0], out cmyk[1], out cmyk[2], out cmyk[3]);
					}
					else if (image.ColorSpace.ShowReference == PdfColorSpaceType.Cmyk)
					{
						for (int i = 0; i < cmyk.Length; i++)
						{
							cmyk[i] = this.resultColorComponents[i];
						}
					}
					else if (image.ColorSpace.ShowReference == PdfColorSpaceType.Gray)
					{
						// For gray, all four slots are set explicitly, because the cmyk array is
						// reused across pixels.
						cmyk[0] = cmyk[1] = cmyk[2] = 0;
						cmyk[3] = 1 - this.resultColorComponents[0];
					}

					// The first four bytes of the buffer are overwritten with the CMYK result.
					// This happens only after the pixel's bytes have been copied into
					// componentValues.
					buffer[0] = (byte)((cmyk[0] * 255) + 0.5);
					buffer[1] = (byte)((cmyk[1] * 255) + 0.5);
					buffer[2] = (byte)((cmyk[2] * 255) + 0.5);
					buffer[3] = (byte)((cmyk[3] * 255) + 0.5);
					convData.Write(buffer, 0, 4);
				}
			}

			// The stream is rewound so that later readers start at the first converted byte.
			convData.Position = 0;

			{
				PdfCosStream retStream = new PdfCosStream();
				retStream[PdfNames.Type] = PdfNames.XObject;
				retStream[PdfNames.Subtype] = PdfNames.Image;
				retStream[PdfNames.Width] = new PdfCosNumber(image.Width);
				retStream[PdfNames.Height] = new PdfCosNumber(image.Height);
				retStream[PdfNames.ColorSpace] = PdfNames.DeviceCMYK;
				retStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
				// With keepRef set, the stream is tagged FlateDecode and its data is passed
				// through FileTree.ShowControl. Without it, the raw block stream is kept, and the
				// inline-image path reads it back as a PdfBlockStream.
				if (keepRef)
				{
					retStream[PdfNames.Filter] = PdfNames.FlateDecode;
					retStream.InternalStream = FileTree.ShowControl(convData);
				}
				else
				{
					retStream.InternalStream = convData;
				}

				return retStream;
			}
		}

		/// <summary>
		/// Maps a Matte array into four CMYK numbers using the same per-space rules as color
		/// operators.
		/// </summary>
		private PdfCosArray CreateCmykArray(PdfCosArray matte, PdfColorSpace colorSpaceOriginal)
		{
			// This local array shadows the field of the same name. this.resultColorComponents is
			// the scratch input, and the local is the output.
			double[] resultColorComponents = new double[4];

			double[] matteData = matte.ExtractXmlFile();
			// The matte numbers are extracted as doubles and mapped through the original image
			// color space.
			colorSpaceOriginal.SelectMenuItem(matteData, 0, this.resultColorComponents, 0);

			if (colorSpaceOriginal.ShowReference == PdfColorSpaceType.Rgb)
			{
				PdfColorUtility.GenerateEmulator(this.resultColorComponents[0], this.resultColorComponents[1], this.resultColorComponents[2], out resultColorComponents[0], out resultColorComponents[1], out resultColorComponents[2], out resultColorComponents[3]);
			}
			else if (colorSpaceOriginal.ShowReference == PdfColorSpaceType.Cmyk)
			{
				for (int i = 0; i < resultColorComponents.Length; i++)
				{
					resultColorComponents[i] = this.resultColorComponents[i];
				}
			}
			else if (colorSpaceOriginal.ShowReference == PdfColorSpaceType.Gray)
			{
				// Gray sets all four outputs: C, M and Y become 0 and K becomes one minus the gray
				// value.
				resultColorComponents[0] = resultColorComponents[1] = resultColorComponents[2] = 0;
				resultColorComponents[3] = (1 - this.resultColorComponents[0]);
			}

			// Returns a new four-element CosArray that replaces the Matte entry in the soft mask
			// dictionary.
			return new PdfCosArray(resultColorComponents);
		}
	}
}
