/*
 * Decodes an uncompressed BMP stream into pixel rows and turns them into a PDF image stream
 * dictionary, with a separate soft mask for 32-bit alpha; it also checks a stream for the PNG
 * signature. RemoveIcon must run before DisposePane, since DisposePane reads the size, bit depth,
 * color table and pixel buffers that RemoveIcon fills.
 */
using System;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Bmp;

namespace Mivoza.Pdf.NetStandard
{
	class IconInfo
	{
		int width;
		int height;
		int bitsPerPixel;
		byte[] colorTable;
		PdfBlockStream pdfBlockStream;
		PdfBlockStream alphaChanelStream;

		internal IconInfo ()
		{
			pdfBlockStream = new PdfBlockStream ();
		}

		internal void RemoveIcon (Stream stream)
		{
			BinaryReader reader = new BinaryReader (stream);
			// 0x4d42 read little-endian is the bytes 'B' 'M' that open a bitmap file.
			if (reader.ReadInt16 () != 0x4d42)
				throw new BmpDecodeException ("Invalid bitmap image.");

			reader.ReadBytes (8); //File size, reserved
			int bitmapDataOffset = reader.ReadInt32 (); //Bitmap data offset
			int headerSize = reader.ReadInt32 (); //Header size
			width = reader.ReadInt32 ();
			height = reader.ReadInt32 ();
			if (width <= 0 || height == 0 || height == int.MinValue || Math.Abs ((long)height) > stream.Length)
				throw new BmpDecodeException ("Invalid bitmap image.");

			// ws lists source row indices in top-to-bottom output order. A positive height means
			// rows are stored bottom-up, so height 3 gives 2, 1, 0; a negative height means
			// top-down storage and gives 0, 1, 2.
			int[] ws = new int[Math.Abs (height)];
			int i, j;
			if (height < 0) {
				height = -height;
				for (i = 0; i < height; i++)
					ws [i] = i;
			} else {
				for (j = 0; j < height; j++)
					ws [j] = height - j - 1;
			}

			reader.ReadInt16 (); //Unused (planes)
			bitsPerPixel = reader.ReadInt16 ();
			// With the fields read above, this consumes a 40-byte info header, and the color table
			// is read from right after it.
			byte[] dummy = reader.ReadBytes (24); //other DIB header info.

			//Read optional color table
			int numColors, k;
			if ((bitsPerPixel == 1) || (bitsPerPixel == 4) || (bitsPerPixel == 8)) {
				// The palette always has 2^bits entries (2, 16 or 256), each stored as blue,
				// green, red and a pad byte and kept as red, green, blue.
				numColors = (int)Math.Pow (2, bitsPerPixel);
				colorTable = new byte[numColors * 3];

				for (k = 0; k < numColors; k++) {
					colorTable [3 * k + 2] = reader.ReadByte (); //blue
					colorTable [3 * k + 1] = reader.ReadByte (); //green
					colorTable [3 * k] = reader.ReadByte (); //red
					reader.ReadByte (); // Unused
				}
			}

			if ((bitsPerPixel == 1) || (bitsPerPixel == 4) || (bitsPerPixel == 8) || (bitsPerPixel == 16) || (bitsPerPixel == 24) || (bitsPerPixel == 32)) {
				// Rejects pixel data that would run past the stream or past int range before any
				// seek.
				long pixelDataEnd = bitmapDataOffset + GetRowStride (width, bitsPerPixel) * height;
				if (bitmapDataOffset < 0 || pixelDataEnd > stream.Length || pixelDataEnd > int.MaxValue)
					throw new BmpDecodeException ("Invalid bitmap image.");
			}

			//Read pixel data
			stream.Seek (bitmapDataOffset, SeekOrigin.Begin);

			switch (bitsPerPixel) {
			case 1:
			case 4:
			case 8:
				{
					// Rows are padded to four bytes in the file, but only the data bytes are kept:
					// width 10 at 4 bits gives 5 data bytes out of an 8-byte row.
					int numDataBytesPerRow = (width * bitsPerPixel + 7) / 8;
					int numBytesPerPaddedRow = numDataBytesPerRow;
					if (numBytesPerPaddedRow % 4 != 0)
						numBytesPerPaddedRow += 4 - numBytesPerPaddedRow % 4;
					byte[] buf = new byte[numBytesPerPaddedRow];

					foreach (int l in ws) {
						long newpos = stream.Seek (bitmapDataOffset + l * numBytesPerPaddedRow, SeekOrigin.Begin);
						int n = stream.Read (buf, 0, numBytesPerPaddedRow);

						pdfBlockStream.Write (buf, 0, numDataBytesPerRow);
					}
				}
				break;
			case 16:
				{
					int numBytesPerPaddedRow = 2 * width;
					if (numBytesPerPaddedRow % 4 != 0)
						numBytesPerPaddedRow += 4 - numBytesPerPaddedRow % 4;
					byte[] buf = new byte[numBytesPerPaddedRow];

					byte[] b = new byte[3 * width];

					foreach (int l in ws) {
						long newpos = stream.Seek (bitmapDataOffset + l * numBytesPerPaddedRow, SeekOrigin.Begin);
						int n = stream.Read (buf, 0, numBytesPerPaddedRow);

						for (int m = 0; m < width; m++) {
							int index = 2 * m;
							int index2 = 3 * m;

							int data = buf [index + 0] + buf [index + 1] * 256;
							// Each pixel is read as 5 bits per channel with the top bit ignored,
							// and each channel is scaled from 0-31 to 0-255, so 31 maps to 255 and
							// 16 to 131.
							b [index2 + 0] = (byte)((((data & 0x7c00) >> 10) / 31.0f) * 255);
							b [index2 + 1] = (byte)((((data & 0x03e0) >> 5) / 31.0f) * 255);
							b [index2 + 2] = (byte)((((data & 0x001f)) / 31.0f) * 255);
						}
						pdfBlockStream.Write (b, 0, b.Length);
					}
				}

				break;
			case 32:
				alphaChanelStream = new PdfBlockStream ();

				// Rows of 4 bytes per pixel are already 4-byte aligned, so no padding is added;
				// blue, green, red become red, green, blue and alpha goes to its own stream.
				int numBytesPerRow = 4 * width;
				byte[] buf0 = new byte[numBytesPerRow];
				byte[] data32 = new byte[3 * width];
				byte[] alphaData32 = new byte[width];

				foreach (int ii in ws) {
					long newpos = stream.Seek (bitmapDataOffset + ii * numBytesPerRow, SeekOrigin.Begin);
					stream.Read (buf0, 0, numBytesPerRow);
					for (int n = 0; n < width; n++) {
						int index = 4 * n;
						int index2 = 3 * n;

						data32 [index2 + 0] = buf0 [index + 2];
						data32 [index2 + 1] = buf0 [index + 1];
						data32 [index2 + 2] = buf0 [index + 0];
						alphaData32 [n] = buf0 [index + 3];
					}

					pdfBlockStream.Write (data32, 0, data32.Length);
					alphaChanelStream.Write (alphaData32, 0, alphaData32.Length);
				}
				break;

			case 24:
				{
					int numBytesPerPaddedRow = 3 * width;
					if (numBytesPerPaddedRow % 4 != 0)
						numBytesPerPaddedRow += 4 - numBytesPerPaddedRow % 4;
					byte[] buf = new byte[numBytesPerPaddedRow];

					byte[] b = new byte[3 * width];

					foreach (int l in ws) {
						long newpos = stream.Seek (bitmapDataOffset + l * numBytesPerPaddedRow, SeekOrigin.Begin);
						int n = stream.Read (buf, 0, numBytesPerPaddedRow);

						for (int m = 0; m < width; m++) {
							int index = 3 * m;
							int index2 = 3 * m;

							// Swaps blue, green, red into red, green, blue.
							b [index2 + 0] = buf [index + 2];
							b [index2 + 1] = buf [index + 1];
							b [index2 + 2] = buf [index + 0];
						}
						pdfBlockStream.Write (b, 0, b.Length);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Rounds each row up to whole 32-bit words: width 5 at 24 bits gives (120 + 31) / 32 = 4
		/// words, 16 bytes.
		/// </summary>
		private static long GetRowStride (int width, int bitsPerPixel)
		{
			return (((long)width * bitsPerPixel + 31) / 32) * 4;
		}

		internal PdfCosStream DisposePane ()
		{
			PdfCosStream imageDict = new PdfCosStream ();
			imageDict [PdfNames.Subtype] = PdfNames.Image;
			imageDict [PdfNames.Width] = new PdfCosNumber (width);
			imageDict [PdfNames.Height] = new PdfCosNumber (height);
			// Depths above 8 were expanded to 8-bit RGB samples while decoding, so
			// BitsPerComponent is capped at 8.
			imageDict [PdfNames.BitsPerComponent] = new PdfCosNumber (bitsPerPixel > 8 ? 8 : bitsPerPixel);

			pdfBlockStream.Position = 0;

			switch (bitsPerPixel) {
			case 1:
				{
					PdfCosArray colorSpace = new PdfCosArray ();
					colorSpace.Add (PdfNames.Indexed);
					colorSpace.Add (PdfNames.DeviceRGB);
					// The 1 is the highest palette index, matching the two-entry table.
					colorSpace.Add (new PdfCosNumber (1));
					colorSpace.Add (new PdfCosBinaryString (colorTable));

					imageDict [PdfNames.ColorSpace] = colorSpace;
				}
				break;
			case 4:
			case 8:
				{
					PdfIndexedColorSpace colorSpace = new PdfIndexedColorSpace ();
					colorSpace.BaseColorSpace = new PdfRgbColorSpace ();
					colorSpace.ColorCount = (1 << bitsPerPixel);
					colorSpace.ColorTable = colorTable;

					imageDict [PdfNames.ColorSpace] = colorSpace.QuoteNode;
				}
				break;
			case 16:
			case 24:
			case 32:
				imageDict [PdfNames.ColorSpace] = PdfNames.DeviceRGB;
				break;
			}

			imageDict [PdfNames.Filter] = PdfNames.FlateDecode;
			imageDict.InternalStream = FileTree.ShowControl (pdfBlockStream);

			// Only a 32-bit decode creates the alpha stream, so only those images get an 8-bit
			// gray soft mask of the same size.
			if (alphaChanelStream != null) {

				PdfCosStream maskDict = new PdfCosStream ();
				maskDict [PdfNames.Width] = new PdfCosNumber (width);
				maskDict [PdfNames.Height] = new PdfCosNumber (height);
				maskDict [PdfNames.BitsPerComponent] = new PdfCosNumber (8);
				maskDict [PdfNames.Subtype] = PdfNames.Image;
				maskDict [PdfNames.ColorSpace] = PdfNames.DeviceGray;
				maskDict [PdfNames.Filter] = PdfNames.FlateDecode;
				maskDict.InternalStream = FileTree.ShowControl (alphaChanelStream);

				imageDict [PdfNames.SMask] = maskDict;
			}
			return imageDict;
		}

		internal static bool IncreaseDrive (Stream stream)
		{
			// Compares the first eight bytes with the PNG signature and leaves the stream
			// advanced; a shorter stream leaves zeros in the buffer and yields false.
			byte[] buf = new byte[8];
			int read = stream.Read (buf, 0, 8);

			if (buf [0] == 0x89) { //PNG header
				if ((buf [1] == 0x50) && (buf [2] == 0x4e) && (buf [3] == 0x47) && (buf [4] == 0x0d) && (buf [5] == 0x0a) && (buf [6] == 0x1a) && (buf [7] == 0x0a)) {
					return true;
				}
			}
			return false;
		}
	}
}
