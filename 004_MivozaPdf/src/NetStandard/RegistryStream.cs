/*
 * Decodes a PNG stream into raw samples and then wraps them as a PDF image. DisposePane checks the
 * signature and walks the chunks, keeping header fields, palette, transparency and the
 * concatenated image data and skipping every other chunk, then expands the data with FileTree
 * helpers, using the predictor parameters for non-interlaced images. IncreaseDrive must run
 * afterwards: it picks the color space, moves any alpha into a soft mask and passes the samples
 * through FileTree.ShowControl under a FlateDecode filter.
 */
namespace Mivoza.Pdf.NetStandard
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Drawing;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Text;
	using global::Mivoza.Pdf;
	using global::Mivoza.Pdf.Core;
	using global::Mivoza.Pdf.Core.Cos;
	using global::Mivoza.Pdf.Core.Security;
	using global::Mivoza.Pdf.Forms;
	using global::Mivoza.Pdf.Graphics;
	using global::Mivoza.Pdf.Imaging.Gif;
	using global::Mivoza.Pdf.Imaging.Png;
	class RegistryStream
	{
		int width;
		int height;
		int bitDepth;
		int colorType;
		PdfBlockStream palette;
		PdfBlockStream transparency;
		PdfBlockStream imageData;
		internal RegistryStream()
		{
			this.imageData = new PdfBlockStream();
		}
		internal void DisposePane(Stream input)
		{
			var defaultBuffer = new byte[1024];
			if (!SplitPackage(input))
			{
				throw new PngDecodeException("Invalid PNG image, unknown PNG signature.");
			}
			var decodeParameters = new PdfCosDictionary();
			// Predictor 15 selects PNG row prediction in the PDF Flate parameters, where each row
			// starts with its own filter-type byte.
			decodeParameters[PdfNames.Predictor] = new PdfCosNumber(15);
			// Kept as a variable because the same number object sits in the dictionary, so setting
			// its Value in the header branch updates the Colors entry.
			var colorComponentCount = new PdfCosNumber(3);
			decodeParameters[PdfNames.Colors] = colorComponentCount;
			var reader = new OutlineHelper(input);
			int defaultLen = defaultBuffer.Length;
			int chunkDataLen = 0;
			int interlaceMethod = 0;
			var shouldContinue = true;

			while (shouldContinue)
			{
				// Each chunk starts with a length and a type; the four-byte checksum after the
				// data is skipped rather than checked.
				var chunkLen = reader.SearchBuilder();
				var chunkType = reader.SearchBuilder();
				// A type of zero is treated as reaching the end without the end chunk.
				if (chunkType == 0)
				{
					throw new PngDecodeException("Invalid PNG image, missing IEND chunk.");
				}
				if (chunkType == DeviceSettings.uriCollection)
				{
					// IEND
					shouldContinue = false;
					continue;
				}
				else
				{
					if (chunkType != DeviceSettings.firstName && chunkType != DeviceSettings.syncObjectLength && chunkType != DeviceSettings.containerAvailable && chunkType != DeviceSettings.handler)
					{
						// skip chunk
						input.Seek(chunkLen + 4, SeekOrigin.Current);
						continue;
					}
				}

				if (chunkType == DeviceSettings.handler)
				{
					// IHDR
					this.width = reader.SearchBuilder();
					decodeParameters[PdfNames.Columns] = new PdfCosNumber(this.width);
					this.height = reader.SearchBuilder();
					bitDepth = reader.RemoveIcon();
					decodeParameters[PdfNames.BitsPerComponent] = new PdfCosNumber(bitDepth);
					colorType = reader.RemoveIcon();
					// Samples per pixel: grayscale and indexed 1, RGB 3, gray with alpha 2, RGBA
					// 4; any other value leaves the default of 3.
					switch (colorType)
					{
						case 0:
						case 3:
						{
							colorComponentCount.Value = 1;
							break;
						}
						case 2:
						{
							colorComponentCount.Value = 3;
							break;
						}
						case 4:
						{
							colorComponentCount.Value = 2;
							break;
						}
						case 6:
						{
							colorComponentCount.Value = 4;
							break;
						}
					}
					var compressionMethod = reader.RemoveIcon();
					var filterMethod = reader.RemoveIcon();
					interlaceMethod = reader.RemoveIcon();
				}
				else if (chunkType == DeviceSettings.syncObjectLength)
				{
					// PLTE
					palette = new PdfBlockStream();
					ReadChunkData(input, defaultBuffer, chunkLen, palette);
				}
				else if (chunkType == DeviceSettings.firstName)
				{
					// IDAT
					var palettesBuffer = new PdfBlockStream();
					// Data from several image chunks is appended in order, since together they
					// form one compressed stream; a short read throws.
					while (chunkLen > 0)
					{
						defaultLen = Math.Min(chunkLen, defaultBuffer.Length);
						chunkDataLen = input.Read(defaultBuffer, 0, defaultLen);
						if (chunkDataLen != defaultLen)
						{
							throw new PngDecodeException("Invalid PNG image, missing chunk data.");
						}
						palettesBuffer.Write(defaultBuffer, 0, defaultLen);
						chunkLen -= defaultLen;
					}
					palettesBuffer.WriteTo(this.imageData);
				}
				else if (chunkType == DeviceSettings.containerAvailable)
				{
					// tRNS
					transparency = new PdfBlockStream();
					ReadChunkData(input, defaultBuffer, chunkLen, transparency);
				}
				input.Seek(4, SeekOrigin.Current);
			}

			// decode data
			imageData.Position = 0;
			// The buffer is emptied and reused as the destination, so after decoding imageData
			// holds the expanded samples rather than the chunk bytes.
			PdfBlockStream dData = FileTree.DeployContext(imageData);
			imageData.SetLength(0, false);
			if (interlaceMethod == 0)
			{
				FileTree.RemoveAddin(dData, decodeParameters, imageData);
				return;
			}
			// Bytes per pixel round up: depth 8 with 3 samples gives 3, depth 16 with 4 gives 8,
			// and depth 1 with 1 gives 1.
			int bytesPerPixel = (bitDepth * (int)colorComponentCount.Value + 7) / 8;
			var newData = FileTree.DeleteSolution(dData, this.width, height, bytesPerPixel, this.imageData);
		}

		/// <summary>
		/// Depends on DisposePane having run, since every field it reads is filled there.
		/// </summary>
		internal PdfCosStream IncreaseDrive()
		{
			PdfCosStream cosStream = new PdfCosStream();
			cosStream[PdfNames.Subtype] = PdfNames.Image;
			cosStream[PdfNames.Width] = new PdfCosNumber(width);
			cosStream[PdfNames.Height] = new PdfCosNumber(height);
			cosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(bitDepth);
			imageData.Position = 0;

			PdfBlockStream alphaStream = null;
			switch (colorType)
			{
				// grayscale
				case 0:
					cosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					break;
				// RGB
				case 2:
					cosStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
					break;
				// indexed
				case 3:
					// write colors from palette
					PdfCosStream colorSpaceStream = new PdfCosStream();
					colorSpaceStream.InternalStream = FileTree.ShowControl(palette);
					colorSpaceStream[PdfNames.Filter] = PdfNames.FlateDecode;
					PdfCosArray colorSpaceArray = new PdfCosArray();
					colorSpaceArray.Add(PdfNames.Indexed);
					colorSpaceArray.Add(PdfNames.DeviceRGB);
					// The highest index is the palette entry count minus one: 48 bytes of palette
					// give 15.
					colorSpaceArray.Add(new PdfCosNumber((palette.Length / 3) - 1));
					colorSpaceArray.Add(colorSpaceStream);
					cosStream[PdfNames.ColorSpace] = colorSpaceArray;
					// if tRNS read alpha color channel
					if (transparency != null)
					{
						// Expands the transparency table into one alpha byte per pixel; indexes
						// past the table's end count as opaque, and depths other than 4 and 8
						// produce no bytes, so no soft mask is attached.
						alphaStream = new PdfBlockStream();
						var tRNS = transparency.ToArray();
						var bpc = bitDepth;
						if (bpc == 4)
						{
							// two pixels per byte
							for (var i = 0; i < width * height; i += 2)
							{
								// At depth 4 each byte holds two indexes, high nibble first, so
								// the loop steps by two pixels per byte read.
								var b = imageData.ReadByte();
								var index = (b >> 4) & 0x0F;
								if (index >= 0 && index < tRNS.Length)
								{
									alphaStream.WriteByte(tRNS[index]);
								}
								else
								{
									// fully opaque
									alphaStream.WriteByte(0xFF);
								}
								index = b & 0x0F;
								if (index >= 0 && index < tRNS.Length)
								{
									alphaStream.WriteByte(tRNS[index]);
								}
								else
								{
									// fully opaque
									alphaStream.WriteByte(0xFF);
								}
							}
						}
						else if (bpc == 8)
						{
							for (var i = 0; i < width * height; i++)
							{
								var b = imageData.ReadByte();
								if (b >= 0 && b < tRNS.Length)
								{
									alphaStream.WriteByte(tRNS[b]);
								}
								else
								{
									// fully opaque
									alphaStream.WriteByte(0xFF);
								}
							}
						}
						alphaStream.Position = 0;
						imageData.Position = 0;
					}
					break;
				case 4:
					// grayscale + alpha
					alphaStream = new PdfBlockStream();
					imageData = SplitAlpha(imageData, alphaStream);
					cosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					break;
				case 6:
					// RGB + alpha
					alphaStream = new PdfBlockStream();
					imageData = SplitAlpha(imageData, alphaStream);
					cosStream[PdfNames.ColorSpace] = PdfNames.DeviceRGB;
					break;
			}

			cosStream[PdfNames.Filter] = PdfNames.FlateDecode;
			cosStream.InternalStream = FileTree.ShowControl(imageData);

			if (alphaStream != null)
			{
				// An empty alpha stream attaches no soft mask, whether it stayed empty for indexed
				// data or was truncated by SplitAlpha.
				if (alphaStream.Length > 0)
				{
					PdfCosStream sMask = new PdfCosStream();
					sMask[PdfNames.Width] = new PdfCosNumber(width);
					sMask[PdfNames.Height] = new PdfCosNumber(height);
					sMask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
					sMask[PdfNames.Filter] = PdfNames.FlateDecode;
					sMask[PdfNames.Subtype] = PdfNames.Image;
					sMask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
					sMask.InternalStream = FileTree.ShowControl(alphaStream);
					cosStream[PdfNames.SMask] = sMask;
				}
			}

			return cosStream;
		}

		/// <summary>
		/// Reads one row at a time: for RGBA at depth 8 and width 10 a row is (3 + 1) × 10 = 40
		/// bytes, reduced to 30 color bytes by copying each pixel's components without its alpha.
		/// </summary>
		private PdfBlockStream SplitAlpha(Stream input, Stream alphaOutput)
		{
			PdfBlockStream result = new PdfBlockStream();
			var skipAlpha = true;
			var numberOfComponents = colorType == 4 ? 1 : 3;
			var stride = (numberOfComponents + 1) * this.width * bitDepth / 8;
			var newStride = numberOfComponents * this.width * bitDepth / 8;
			byte[] buffer = new byte[stride];
			byte[] newBuffer = new byte[newStride];
			byte a = 0xFF;
			while (input.Read(buffer, 0, buffer.Length) > 0)
			{
				for (var i = 0; i < this.width; i++)
				{
					// skip alpha channel
					Array.Copy(buffer, (i * (numberOfComponents + 1) * bitDepth / 8), newBuffer, (i * numberOfComponents) * bitDepth / 8, numberOfComponents * bitDepth / 8);
				}
				if (alphaOutput != null)
				{
					for (var i = 0; i < this.width; i++)
					{
						if (bitDepth == 8)
						{
							// 8bit
							a = buffer[(i * (numberOfComponents + 1)) + numberOfComponents];
						}
						if (bitDepth == 16)
						{
							// 16 bit
							var aH = buffer[((i * (numberOfComponents + 1) * 16 / 8) + (numberOfComponents * 16 / 8))];
							var aL = buffer[((i * (numberOfComponents + 1) * 16 / 8) + (numberOfComponents * 16 / 8)) + 1];
							a = (byte)((aH + aL) / 2);
						}
						alphaOutput.WriteByte(a);
						// Any alpha below 255 marks the mask as needed; if none is seen, the alpha
						// stream is cut to zero length so IncreaseDrive attaches no soft mask.
						if (a != 0xFF)
						{
							skipAlpha = false;
						}
					}
				}
				result.Write(newBuffer, 0, newBuffer.Length);
			}
			if (skipAlpha)
			{
				alphaOutput.SetLength(0);
			}
			result.Position = 0;
			return result;
		}

		/// <summary>
		/// Copies up to chunkLen bytes in buffer-sized pieces; if the stream ends early it stops
		/// without error and keeps what it read.
		/// </summary>
		private static void ReadChunkData(Stream input, byte[] buffer, int chunkLen, Stream output)
		{
			while (chunkLen > 0)
			{
				int readLen = input.Read(buffer, 0, Math.Min(chunkLen, buffer.Length));
				if (readLen <= 0)
				{
					break;
				}
				output.Write(buffer, 0, readLen);
				chunkLen -= readLen;
			}
		}

		internal static bool SplitPackage(Stream input)
		{
			byte[] sig = new byte[8];
			input.Read(sig, 0, 8);
			if (sig[0] == 137)
			{
				if (sig[1] == (byte)'P' && sig[2] == (byte)'N' && sig[3] == (byte)'G' && sig[4] == 13 && sig[5] == 10 && sig[6] == 26 && sig[7] == 10)
				{
					return true;
				}
			}
			return false;
		}
	}
}
