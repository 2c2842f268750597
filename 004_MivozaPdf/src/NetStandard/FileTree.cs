/*
 * Decodes PDF stream data by running a filter array in order, where each stage reads the previous
 * stage's output. SaveReference drives the chain: it ping-pongs two PdfBlockStream buffers and
 * sends each filter name to a decoder. Some decoders are in this class (hex, base-85, run-length,
 * zlib and the TIFF and PNG predictors); others are external classes. Every local decoder writes
 * into a caller-supplied output and rewinds it to position 0, so the next stage can read it from
 * the start. DeleteSolution and PaethPredictor separately rebuild Adam7-interlaced PNG rows into a
 * full image.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
	internal class FileTree
	{
		public FileTree()
		{
		}

		/// <summary>
		/// Convenience entry that decodes images too, inflates the whole input rather than stopping
		/// at the zlib end, and discards both JPX result values.
		/// </summary>
		internal static PdfBlockStream SaveReference(Stream input, PdfCosArray filters, PdfCosArray decodeParameters)
		{
			PdfBlockStream output = new PdfBlockStream();
			int jpxResult1 = 0;
			int jpxResult2 = 0;
			SaveReference(input, filters, decodeParameters, true, false, ref output, ref jpxResult1, ref jpxResult2);
			return output;
		}

		/// <summary>
		/// current holds the data the next filter reads and next receives its output; after each
		/// recognised filter they swap, so the last stage's output always ends up in next. An
		/// unrecognised filter clears bufferState, so the following filter skips the swap and reads
		/// the same current buffer.
		/// </summary>
		internal static void SaveReference(Stream input, PdfCosArray filters, PdfCosArray decodeParameters, bool decodeImages, bool stopAtStreamEnd, ref PdfBlockStream output, ref int jpxResult1, ref int jpxResult2)
		{
			Stream result = input;

			if (filters != null && filters.Length > 0)
			{
				PdfBlockStream current = input as PdfBlockStream;
				PdfBlockStream next = new PdfBlockStream();
				bool bufferState = true;
				bool found = false;

				for (int i = 0; i < filters.Length; i++)
				{
					if (i > 0)
					{
						if (bufferState)
						{
							// The caller's input must not become a write target, because after the
							// swap next.SetLength(0) would erase it; a fresh buffer takes its
							// place.
							if (current == input)
							{
								current = new PdfBlockStream();
							}

							PdfBlockStream temp = current;
							current = next;
							next = temp;
							next.SetLength(0, false);
						}
					}

					bufferState = true;

					switch (filters[i].ToString())
					{
						case "/ASCIIHexDecode":
						case "/AHx":
							DeleteQueue(current, next);
							found = true;
							break;
						case "/ASCII85Decode":
						case "/A85":
							HideStream(current, next);
							found = true;
							break;
						case "/RunLengthDecode":
						case "/RL":
							LoadAction(current, next);
							found = true;
							break;
						case "/FlateDecode":
						case "/Fl":
							if (stopAtStreamEnd)
							{
								InflateUntilStreamEnd(current, next);
							}
							else
							{
								DeployContext(current, next);
							}

							// A DecodeParms dictionary adds a predictor stage straight after
							// inflation: the inflated data is swapped into current, and
							// RemoveAddin writes the un-predicted rows into next.
							PdfCosDictionary deviceParamsDict = decodeParameters[i] as PdfCosDictionary;

							if (deviceParamsDict != null)
							{
								if (current == input)
								{
									current = new PdfBlockStream();
								}

								PdfBlockStream temp = current;
								current = next;
								next = temp;
								next.SetLength(0, false);
								RemoveAddin(current, deviceParamsDict, next);
							}

							found = true;
							break;
						case "/CCITTFaxDecode":
						case "/CCF":
							CcittFaxDecoder faxDecoder = new CcittFaxDecoder(decodeParameters[i] as PdfCosDictionary);
							faxDecoder.ToggleServer(current, next);
							found = true;
							break;
						case "/JBIG2Decode":
						case "/JBIG2":
							try
							{
								EmulatorStack jbig2Decoder = new EmulatorStack(decodeParameters[i] as PdfCosDictionary);
								jbig2Decoder.CheckActivator(current, next);
							}
							catch
							{
								next.SetLength(0, false);
							}

							found = true;
							break;
						case "/DCTDecode":
						case "/DCT":
							if (decodeImages)
							{
								ConditionLayout jpegDecoder = new ConditionLayout(decodeParameters[i] as PdfCosDictionary);
								jpegDecoder.OpenPane = stopAtStreamEnd;
								jpegDecoder.DeployContext(current, next, false, true);
							}
							else
							{
								next = current;
							}

							found = true;
							break;
						case "/JPXDecode":
						case "/JPX":
							if (decodeImages)
							{
								try
								{
									ContextFactory jpxDecoder = new ContextFactory();
									// The JPX decoder returns its own stream, which is copied into
									// next; jpxResult1 and jpxResult2 are filled by reference for
									// the caller.
									jpxDecoder.CheckActivator(current, true, ref jpxResult1, ref jpxResult2).CopyTo(next);
								}
								catch (Exception)
								{
									next.SetLength(0, false);
								}
							}
							else
							{
								next = current;
							}

							found = true;
							break;
						case "/LZWDecode":
						case "/LZW":
							LzwDecoder lzwDecoder = new LzwDecoder(decodeParameters[i] as PdfCosDictionary);
							lzwDecoder.DeleteSolution();

							// LZW exceptions are swallowed, so whatever was written before the
							// failure stays as this stage's output.
							try
							{
								lzwDecoder.ShowGroup(current, next);
							}
							catch
							{
							}

							found = true;
							break;
						default:
							bufferState = false;
							break;
					}
				}

				// If no filter name was recognised and the buffers never moved off the input, the
				// input itself is the result; otherwise the last stage's output in next is.
				if (current == input && !found)
				{
					result = current;
				}
				else
				{
					result = next;
				}
			}
			else
			{
				result = input as PdfBlockStream;
			}

			if (result != null && filters != null && filters.Length > 0)
			{
				result.Position = 0;
			}

			// A result that is not a PdfBlockStream yields null here.
			output = result as PdfBlockStream;
		}

		/// <summary>
		/// Run-length decoding. A length byte of 0 to 127 copies the next length+1 bytes literally.
		/// A byte of 129 to 255 repeats the following byte 257-length times; for example, 254
		/// followed by 0x41 emits three 0x41 bytes. 128 or end of input stops decoding.
		/// </summary>
		internal static void LoadAction(Stream input, PdfBlockStream output)
		{
			// 128 bytes covers the largest literal run (127 + 1).
			byte[] buffer = new byte[128];
			int length = 0;
			int count = 0;

			while (true)
			{
				length = input.ReadByte();

				if (length == 128 || length == -1)
				{
					break;
				}

				if (length < 128)
				{
					count = input.Read(buffer, 0, length + 1);
					output.Write(buffer, 0, count);

					// A short literal read means the input ended early; what was read has already
					// been written.
					if (count != length + 1)
					{
						break;
					}
				}
				else
				{
					count = input.ReadByte();

					if (count == -1)
					{
						break;
					}

					for (int i = 0; i < 257 - length; i++)
					{
						output.WriteByte((byte)count);
					}
				}
			}

			output.Position = 0;
		}

		/// <summary>
		/// Pairs of digit values are combined as high*16 + low; for example, values 10 and 15 give
		/// byte 175. A single digit left before '&gt;' is written as if its low half were 0, so a
		/// lone 7 gives 0x70.
		/// </summary>
		internal static void DeleteQueue(Stream input, PdfBlockStream output)
		{
			int highNibble = 0;
			int value = 0;
			int character;
			bool firstDigit = false;

			while (true)
			{
				character = input.ReadByte();

				if (character < 0)
				{
					break;
				}

				if (SymbolInfo.CheckActivator(character))
				{
					if (!firstDigit)
					{
						highNibble = SymbolInfo.ReduceTreeNode(character);
						firstDigit = true;
					}
					else
					{
						value = SymbolInfo.ReduceTreeNode(character);
						value = highNibble * 16 + value;
						output.WriteByte((byte)value);
						firstDigit = false;
					}
				}
				else
				{
					if (character == '>')
					{
						if (firstDigit)
						{
							value = highNibble * 16;
							output.WriteByte((byte)value);
						}

						break;
					}
					else if (!OutlineResolver.ReduceTreeNode(character))
					{
						break;
					}
				}
			}

			output.Position = 0;
		}

		/// <summary>
		/// Base-85 decoding. Characters '!' through 'u' are digits 0 to 84; every five digits
		/// accumulate into tuple and are emitted as four big-endian bytes. A 'z' at a group
		/// boundary emits four zero bytes.
		/// </summary>
		internal static void HideStream(Stream input, PdfBlockStream output)
		{
			int count = 0;
			int tuple = 0;

			while (true)
			{
				int character = input.ReadByte();

				if (character < 0)
				{
					break;
				}

				if (character >= '!' && character <= 'u')
				{
					if (count == 4)
					{
						tuple = tuple * 85 + (character - '!');
						output.WriteByte((byte)(tuple >> 24 & 0xFF));
						output.WriteByte((byte)(tuple >> 16 & 0xFF));
						output.WriteByte((byte)(tuple >> 8 & 0xFF));
						output.WriteByte((byte)(tuple & 0xFF));
						tuple = 0;
						count = 0;
					}
					else
					{
						tuple = tuple * 85 + (character - '!');
						count++;
					}
				}
				else if (character == 'z' && count == 0)
				{
					output.WriteByte(0);
					output.WriteByte(0);
					output.WriteByte(0);
					output.WriteByte(0);
				}
				else if (character == '~')
				{
					// The character after '~' is consumed but not checked. A partial final group
					// of n digits is scaled up to a full group, plus an offset, and only its top
					// n-1 bytes are written; a lone digit (count 1) yields nothing.
					character = input.ReadByte();

					switch (count)
					{
						case 0:
						case 1:
							break;
						case 2:
							tuple = tuple * 614125 + 16777215;
							output.WriteByte((byte)((tuple >> 24) & 0xFF));
							break;
						case 3:
							tuple = tuple * 7225 + 65535;
							output.WriteByte((byte)((tuple >> 24) & 0xFF));
							output.WriteByte((byte)((tuple >> 16) & 0xFF));
							break;
						case 4:
							tuple = tuple * 85 + 255;
							output.WriteByte((byte)((tuple >> 24) & 0xFF));
							output.WriteByte((byte)((tuple >> 16) & 0xFF));
							output.WriteByte((byte)((tuple >> 8) & 0xFF));
							break;
					}

					break;
				}
				else
				{
					if (!OutlineResolver.ReduceTreeNode(character))
					{
						break;
					}
				}
			}

			output.Position = 0;
		}

		/// <summary>
		/// Pushes input through the zlib wrapper in the given mode using 4096-byte chunks, then
		/// finishes and closes the wrapper. Exceptions are swallowed, so output keeps whatever was
		/// written before a failure. The return value counts bytes written from output's starting
		/// position, and output is then rewound to 0.
		/// </summary>
		private static long Transform(Stream input, Stream output, DialogResolver mode)
		{
			long startPosition = output.Position;
			int len = 4096;
			byte[] buffer = new byte[len];
			AssistantQueue zlibStream = new AssistantQueue(output, mode, StreamAttribute.wrapperAvailable);

			try
			{
				int readBytes = input.Read(buffer, 0, len);

				while (readBytes > 0)
				{
					zlibStream.ShowGroup(buffer, 0, readBytes);
					readBytes = input.Read(buffer, 0, len);
				}

				zlibStream.ExtractPciture();
				zlibStream.AddDockingPane();
			}
			catch
			{
			}

			long endPosition = output.Position;
			output.Position = 0;
			return endPosition - startPosition;
		}

		/// <summary>
		/// Inflates only up to the end of the zlib data. When ShowGroup reports unconsumed bytes,
		/// input is moved back by that many, leaving it just past the compressed data; input must
		/// therefore be seekable. Unlike Transform, exceptions propagate here.
		/// </summary>
		private static void InflateUntilStreamEnd(Stream input, PdfBlockStream output)
		{
			int len = 4096;
			int remaining = 0;
			byte[] buffer = new byte[len];
			AssistantQueue zlibStream = new AssistantQueue(output, DialogResolver.nextLine, StreamAttribute.wrapperAvailable);
			int readBytes = input.Read(buffer, 0, len);

			while (readBytes > 0)
			{
				remaining = zlibStream.ShowGroup(buffer, 0, readBytes);

				if (remaining > 0)
				{
					input.Position = input.Position - remaining;
					break;
				}

				readBytes = input.Read(buffer, 0, len);
			}

			zlibStream.ExtractPciture();
			zlibStream.AddDockingPane();
			output.Position = 0;
		}

		/// <summary>
		/// Uses the same mode as the /FlateDecode path in SaveReference.
		/// </summary>
		internal static PdfBlockStream DeployContext(Stream input)
		{
			PdfBlockStream output = new PdfBlockStream();
			Transform(input, output, DialogResolver.nextLine);
			return output;
		}

		internal static void DeployContext(Stream input, PdfBlockStream output)
		{
			Transform(input, output, DialogResolver.nextLine);
		}

		/// <summary>
		/// Rewinds input and runs Transform in the other mode, currentAddress.
		/// </summary>
		internal static PdfBlockStream ShowControl(Stream input)
		{
			input.Position = 0;
			PdfBlockStream output = new PdfBlockStream();
			Transform(input, output, DialogResolver.currentAddress);
			return output;
		}

		internal static long ShowControl(Stream input, Stream output)
		{
			input.Position = 0;
			return Transform(input, output, DialogResolver.currentAddress);
		}

		/// <summary>
		/// Undoes the predictor named in DecodeParms, defaulting to Predictor 0, 8 bits, 1 colour
		/// and 1 column. For example, 8 bits, 3 colours and 100 columns give rowBytes (2400+7)/8 =
		/// 300 and pixelBytes (24+7)/8 = 3. Predictor values outside 0, 1, 2 and 10 to 15 write
		/// nothing.
		/// </summary>
		internal static void RemoveAddin(Stream input, PdfCosDictionary decodeParameters, PdfBlockStream output)
		{
			int predictor = decodeParameters.AttachControl("/Predictor", 0);
			int bitsPerComponent = decodeParameters.AttachControl("/BitsPerComponent", 8);
			int colors = decodeParameters.AttachControl("/Colors", 1);
			int columns = decodeParameters.AttachControl("/Columns", 1);

			if (predictor >= 2)
			{
				// The bound guarantees bitsPerComponent*colors*columns + 7 fits in an int before
				// rowBytes is computed. Invalid parameters leave output empty.
				if (bitsPerComponent < 1 || colors < 1 || columns < 1 || (long)bitsPerComponent * colors > (int.MaxValue - 7L) / columns)
				{
					output.Position = 0;
					return;
				}
			}

			int rowBytes = predictor >= 2 ? (bitsPerComponent * colors * columns + 7) / 8 : 0;
			int pixelBytes = predictor >= 2 ? (bitsPerComponent * colors + 7) / 8 : 0;

			switch (predictor)
			{
				case 0:
					(input as PdfBlockStream).WriteTo(output);
					break;
				case 1:
					byte[] tempBuffer = new byte[65536];
					while (true)
					{
						int bytesRead = input.Read(tempBuffer, 0, tempBuffer.Length);

						if (bytesRead <= 0)
						{
							break;
						}

						output.Write(tempBuffer, 0, bytesRead);
					}

					break;
				case 2:
					ApplyTiffPredictor(input, rowBytes, columns, colors, bitsPerComponent, output);
					break;
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
					ApplyPngPredictor(input, rowBytes, pixelBytes, output);
					break;
			}

			output.Position = 0;
		}

		/// <summary>
		/// TIFF predictor 2: each component is added to the previous decoded component of the same
		/// colour in the row, modulo 2^bitsPerComponent. For 4 bits, 9 + 10 gives 19 % 16 = 3.
		/// Sub-byte components are packed most significant bit first. A trailing partial row is
		/// dropped.
		/// </summary>
		private static void ApplyTiffPredictor(Stream input, int rowBytes, int columns, int colors, int bitsPerComponent, PdfBlockStream output)
		{
			byte[] oldByte = new byte[rowBytes];
			byte[] newByte = new byte[rowBytes];
			int[] rgb = new int[colors];
			int rowPtr;
			int colIndex;
			for (colIndex = 0; colIndex < colors; colIndex++)
			{
				rgb[colIndex] = 0;
			}

			while (true)
			{
				if (input.Read(oldByte, 0, oldByte.Length) < oldByte.Length)
				{
					break;
				}

				for (rowPtr = 0; rowPtr < columns; rowPtr++)
				{
					colIndex = 0;

					for (; colIndex < colors; colIndex++)
					{
						int inComp = 0;
						int position = rowPtr * colors + colIndex;

						switch (bitsPerComponent)
						{
							case 1:
								// Components at 1, 2 or 4 bits are addressed by component index:
								// position>>3 selects the byte and 7-(position&7) the bit shift
								// for 1-bit data, and the other widths follow the same pattern.
								inComp = (oldByte[position >> 3] >> (0x7 - ((position) & 0x7))) & 0x1;
								break;
							case 2:
								inComp = (oldByte[position >> 2] >> (0x6 - (((position) & 0x3) << 1))) & 0x3;
								break;
							case 4:
								inComp = (oldByte[position >> 1] >> (0x4 - (((position) & 0x1) << 2))) & 0xF;
								break;
							case 8:
								inComp = oldByte[position];
								break;
							case 16:
								break;
						}

						int outComp = (inComp + rgb[colIndex]) % (1 << bitsPerComponent);

						switch (bitsPerComponent)
						{
							case 1:
								newByte[position >> 3] = (byte)(newByte[position >> 3] | (outComp << (0x7 - ((position) & 0x7))));
								break;
							case 2:
								newByte[position >> 2] = (byte)(newByte[position >> 2] | (outComp << (0x6 - (((position) & 0x3) << 1))));
								break;
							case 4:
								newByte[position >> 1] = (byte)(newByte[position >> 1] | (outComp << (0x4 - (((position) & 0x1) << 2))));
								break;
							case 8:
								newByte[position] = (byte)outComp;
								break;
							case 16:
								break;
						}

						rgb[colIndex] = outComp;
					}
				}

				output.Write(newByte, 0, newByte.Length);
				// Per-row reset: the running sums restart at zero, and newByte must be cleared
				// because the packed cases OR bits into it.
				Array.Clear(rgb, 0, rgb.Length);
				Array.Clear(newByte, 0, newByte.Length);
			}
		}

		/// <summary>
		/// PNG row filters: each row has a filter-type byte, then rowBytes bytes. Types 0 to 4 are
		/// None, Sub, Up, Average and Paeth; the byte casts wrap modulo 256, so 200 + 100 gives 44.
		/// previous starts all zero, so the first row's Up and Paeth see a zero row above. An
		/// unknown type or a short read ends the loop after the current row is written.
		/// </summary>
		private static void ApplyPngPredictor(Stream input, int rowBytes, int pixelBytes, PdfBlockStream output)
		{
			byte[] raw = new byte[rowBytes];
			byte[] decoded = new byte[rowBytes];
			byte[] previous = new byte[rowBytes];
			// Decoding always restarts from the start of input, whatever its current position.
			input.Position = 0;
			int filterType = 0;
			bool flag = true;

			while (flag)
			{
				filterType = input.ReadByte();
				int readBytes = input.Read(raw, 0, rowBytes);

				switch (filterType)
				{
					case 0:
						Buffer.BlockCopy(raw, 0, decoded, 0, rowBytes);
						Buffer.BlockCopy(decoded, 0, previous, 0, rowBytes);
						break;
					case 1:
						for (int i = 0; i < pixelBytes; i++)
						{
							decoded[i] = raw[i];
						}

						for (int i = pixelBytes; i < rowBytes; i++)
						{
							decoded[i] = (byte)(raw[i] + decoded[i - pixelBytes]);
						}

						Array.Copy(decoded, previous, rowBytes);
						break;
					case 2:
						for (int i = 0; i < rowBytes; i++)
						{
							decoded[i] = (byte)(raw[i] + previous[i]);
						}

						Array.Copy(decoded, previous, rowBytes);
						break;
					case 3:
						for (int i = 0; i < pixelBytes; i++)
						{
							decoded[i] = (byte)(raw[i] + previous[i] / 2);
						}

						for (int i = pixelBytes; i < rowBytes; i++)
						{
							decoded[i] = (byte)(raw[i] + (decoded[i - pixelBytes] + previous[i]) / 2);
						}

						Array.Copy(decoded, previous, rowBytes);
						break;
					case 4:
						for (int i = 0; i < pixelBytes; i++)
						{
							decoded[i] = (byte)(raw[i] + PaethPredictor(0, previous[i], 0));
						}

						for (int i = pixelBytes; i < rowBytes; i++)
						{
							decoded[i] = (byte)(raw[i] + PaethPredictor(decoded[i - pixelBytes], previous[i], previous[i - pixelBytes]));
						}

						Array.Copy(decoded, previous, rowBytes);
						break;
					default:
						flag = false;
						break;
				}

				output.Write(decoded, 0, rowBytes);

				if (readBytes < rowBytes)
				{
					flag = false;
				}
			}
		}

		/// <summary>
		/// Adam7 de-interlacing. passColumns and passRows hold each pass's grid size; for width 10,
		/// pass 0 covers x = 0 and 8 (2 columns) and pass 1 covers x = 4 (1 column). All passes are
		/// first un-filtered into passData, then each pixel is written to its full-image offset in
		/// output.
		/// </summary>
		internal static PdfBlockStream DeleteSolution(Stream input, int width, int height, int bytesPerPixel, PdfBlockStream output)
		{
			int[] passColumns = new int[7];
			int[] passRows = new int[7];
			passColumns[0] = ((width - 1) / 8) + 1;
			passRows[0] = (height - 1) / 8 + 1;
			passColumns[1] = (width - 5) / 8 + 1;
			passRows[1] = (height - 1) / 8 + 1;
			passColumns[2] = (width - 1) / 4 + 1;
			passRows[2] = (height - 5) / 8 + 1;
			passColumns[3] = (width - 3) / 4 + 1;
			passRows[3] = (height - 1) / 4 + 1;
			passColumns[4] = (width - 1) / 2 + 1;
			passRows[4] = (height - 3) / 4 + 1;
			passColumns[5] = (width - 2) / 2 + 1;
			passRows[5] = (height - 1) / 2 + 1;
			passColumns[6] = width;
			passRows[6] = (height - 2) / 2 + 1;
			PdfBlockStream passData = new PdfBlockStream();
			byte[] pixel;
			int x, y;

			for (int i = 0; i < 7; ++i)
			{
				int rowBytes = passColumns[i] * bytesPerPixel;
				byte[] raw = new byte[rowBytes];
				byte[] decoded = new byte[rowBytes];
				// previous is recreated per pass, because each pass is filtered as its own image
				// with a zero row above its first row.
				byte[] previous = new byte[rowBytes];
				int row = 0;
				int filterType = 0;

				while (row < passRows[i])
				{
					filterType = input.ReadByte();
					input.Read(raw, 0, rowBytes);
					++row;

					switch (filterType)
					{
						case 0:
							Buffer.BlockCopy(raw, 0, decoded, 0, rowBytes);
							Buffer.BlockCopy(decoded, 0, previous, 0, rowBytes);
							break;
						case 1:
							for (int l = 0; l < bytesPerPixel; ++l)
							{
								decoded[l] = raw[l];
							}

							for (int l = bytesPerPixel; l < rowBytes; ++l)
							{
								decoded[l] = (byte)(raw[l] + decoded[l - bytesPerPixel]);
							}

							Array.Copy(decoded, previous, rowBytes);
							break;
						case 2:
							for (int l = 0; l < rowBytes; ++l)
							{
								decoded[l] = (byte)(raw[l] + previous[l]);
							}

							Array.Copy(decoded, previous, rowBytes);
							break;
						case 3:
							for (int l = 0; l < bytesPerPixel; ++l)
							{
								decoded[l] = (byte)(raw[l] + previous[l] / 2);
							}

							for (int l = bytesPerPixel; l < rowBytes; ++l)
							{
								decoded[l] = (byte)(raw[l] + (decoded[l - bytesPerPixel] + previous[l]) / 2);
							}

							Array.Copy(decoded, previous, rowBytes);
							break;
						case 4:
							for (int l = 0; l < bytesPerPixel; ++l)
							{
								decoded[l] = (byte)(raw[l] + PaethPredictor(0, previous[l], 0));
							}

							for (int l = bytesPerPixel; l < rowBytes; ++l)
							{
								decoded[l] = (byte)(raw[l] + PaethPredictor(decoded[l - bytesPerPixel], previous[l], previous[l - bytesPerPixel]));
							}

							Array.Copy(decoded, previous, rowBytes);
							break;
					}

					passData.Write(decoded, 0, rowBytes);
				}
			}

			passData.Position = 0;
			// output is sized to the full image before the scattered writes; it is returned
			// positioned after the last pixel written, not rewound.
			output.SetLength(width * height * bytesPerPixel);
			pixel = new byte[bytesPerPixel];
			x = 0;
			y = 0;

			for (int i = 0; i < 7; ++i)
			{
				for (int k = 0; k < passRows[i]; ++k)
				{
					for (int l = 0; l < passColumns[i]; ++l)
					{
						passData.Read(pixel, 0, pixel.Length);

						// Each pass maps grid cell (l, k) to image coordinates by its own stride
						// and offset; for example, pass 3 places cell (1, 2) at x = 6 and y = 8.
						switch (i)
						{
							case 0:
								x = 8 * l;
								y = 8 * k;
								break;
							case 1:
								x = 8 * l + 4;
								y = 8 * k;
								break;
							case 2:
								x = 4 * l;
								y = 8 * k + 4;
								break;
							case 3:
								x = 4 * l + 2;
								y = 4 * k;
								break;
							case 4:
								x = 2 * l;
								y = 4 * k + 2;
								break;
							case 5:
								x = 2 * l + 1;
								y = 2 * k;
								break;
							case 6:
								x = l;
								y = 2 * k + 1;
								break;
						}

						output.Position = (y * width + x) * bytesPerPixel;
						output.Write(pixel, 0, pixel.Length);
					}
				}
			}

			return output;
		}

		/// <summary>
		/// a, b and c are the estimate left+up-upLeft minus left, up and upLeft respectively, so
		/// the three distances are measured from that estimate. Ties prefer left, then up. For left
		/// 10, up 20 and upLeft 15, the distances are 5, 5 and 0, so 15 is returned. Called with
		/// left and upLeft both 0, the result is always up.
		/// </summary>
		private static int PaethPredictor(int left, int up, int upLeft)
		{
			int a = up - upLeft;
			int b = left - upLeft;
			int c = a + b;
			int distanceLeft = a < 0 ? -a : a;
			int distanceUp = b < 0 ? -b : b;
			int distanceUpLeft = c < 0 ? -c : c;

			if (distanceLeft <= distanceUp && distanceLeft <= distanceUpLeft)
			{
				return left;
			}
			else
			{
				if (distanceUp <= distanceUpLeft)
				{
					return up;
				}
				else
				{
					return upLeft;
				}
			}
		}
	}
}
