/*
 * Holds one GIF frame and turns it into a PDF image stream. IncreasePath reads the image
 * descriptor, an optional local color table and the LZW data sub-blocks into an in-memory buffer;
 * ShowReference then builds the image dictionary, calling DecodeImageData to expand the codes into
 * one palette index byte per pixel and reorder interlaced rows. The table passed in from the
 * decoder is replaced only when the frame has its own.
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

	/// <summary>
	/// Represents GIF image.
	/// </summary>
	class MenuItemConverter
	{
		int left;
		int top;
		int width;
		int height;
		int colorResolution;
		byte[] colorTable;
		bool interlaced;
		int lzwMinimumCodeSize;
		int transparentIndex;
		PdfBlockStream imageData;
		internal MenuItemConverter(int colorResolution, int transparentIndex, byte[] colorTable)
		{
			this.colorResolution = colorResolution;
			this.transparentIndex = transparentIndex;
			this.colorTable = colorTable;
			this.imageData = new PdfBlockStream();
		}
		internal int SplitPackage
		{
			get
			{
				return this.width;
			}
		}
		internal int SplitProject
		{
			get
			{
				return this.height;
			}
		}
		internal bool IncreasePath(Stream input)
		{
			ComponentService reader = new ComponentService(input);

			this.left = reader.BatchBuildConnection();
			this.top = reader.BatchBuildConnection();
			this.width = reader.BatchBuildConnection();
			this.height = reader.BatchBuildConnection();

			var packed = (byte)reader.RemoveIcon();

			bool lct = (packed & 0x80) == 0x80;

			// Same size rule as the global table: low bits 2 give 2^3 = 8 entries, a 24-byte
			// table.
			int numberOfLCTEntries = 1 << ((packed & 0x07) + 1);
			if (lct)
			{
				this.colorTable = new byte[3 * numberOfLCTEntries];
			}
			this.interlaced = (packed & 0x40) == 0x40;
			if (lct)
			{
				if (input.Read(this.colorTable, 0, this.colorTable.Length) != this.colorTable.Length)
				{
					return false;
				}
			}

			this.lzwMinimumCodeSize = input.ReadByte();
			if (this.lzwMinimumCodeSize == -1)
			{
				return false;
			}

			// Sub-blocks are a length byte followed by that many bytes, ending at a zero length or
			// end of stream; a short read reports failure, which makes the decoder stop.
			int blockLen = input.ReadByte();
			byte[] block = new byte[255];
			while (blockLen > 0)
			{
				if (input.Read(block, 0, blockLen) == blockLen)
				{
					this.imageData.Write(block, 0, blockLen);
				}
				else
				{
					return false;
				}
				blockLen = input.ReadByte();
			}

			this.imageData.Position = 0;

			return true;
		}

		internal PdfCosStream ShowReference(bool flag)
		{
			PdfCosStream dict = new PdfCosStream();
			dict[PdfNames.Filter] = PdfNames.FlateDecode;
			dict[PdfNames.Subtype] = PdfNames.Image;
			dict[PdfNames.Width] = new PdfCosNumber(this.SplitPackage);
			dict[PdfNames.Height] = new PdfCosNumber(this.SplitProject);
			dict[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

			dict.InternalStream = FileTree.ShowControl(DecodeImageData());

			// A Mask array [i i] hides exactly the pixels whose index equals the transparent
			// index.
			if (this.transparentIndex != -1)
			{
				PdfCosArray mask = new PdfCosArray();
				mask.Add(new PdfCosNumber(this.transparentIndex));
				mask.Add(new PdfCosNumber(this.transparentIndex));
				dict[PdfNames.Mask] = mask;
			}

			PdfCosStream paletteStream = new PdfCosStream();
			paletteStream[PdfNames.Filter] = PdfNames.FlateDecode;
			paletteStream.InternalStream = FileTree.ShowControl(new MemoryStream(this.colorTable));

			PdfCosArray colorSpaceArr = new PdfCosArray();
			colorSpaceArr.Add(PdfNames.Indexed);
			colorSpaceArr.Add(PdfNames.DeviceRGB);
			// The highest valid index is the entry count minus one: a 768-byte table gives 255.
			colorSpaceArr.Add(new PdfCosNumber((this.colorTable.Length / 3) - 1));
			colorSpaceArr.Add(paletteStream);
			dict[PdfNames.ColorSpace] = colorSpaceArr;

			return dict;
		}
		/// <summary>
		/// Decodes image data.
		/// </summary>

		PdfStream DecodeImageData()
		{
			const int MaxStackSize = 4096;
			const int NullCode = -1;

			PdfMemoryStream ms = new PdfMemoryStream(this.width * this.height);

			int npix = this.width * this.height;

			// initialize GIF data stream decoder.
			int dataSize = this.lzwMinimumCodeSize;
			// With a minimum code size of 8, the clear code is 256, end of information is 257, the
			// first free table slot is 258, and codes start 9 bits wide with mask 511.
			int clear = 1 << dataSize;
			int endOfInformation = clear + 1;
			int available = clear + 2;
			int oldCode = NullCode;
			int codeSize = dataSize + 1;
			int codeMask = (1 << codeSize) - 1;
			int top = 0;

			int bits = 0;
			int first = 0, code, inCode;
			int datum = 0;

			int[] prefix = new int[MaxStackSize];
			int[] suffix = new int[MaxStackSize];
			int[] pixelStack = new int[MaxStackSize + 1];

			int bi = 0;
			int pi = 0;

			// Initialize prefix table
			for (code = 0; code < clear; code++)
			{
				prefix[code] = 0;
				suffix[code] = (byte)code;
			}

			// Decode GIF data stream
			while (bi < npix)
			{
				// Get the next byte from the stack				
				if (top == 0)
				{
					// Load bytes until there are enough bits for a code
					if (bits < codeSize)
					{
						// Read a new data block
						datum += this.imageData.ReadByte() << bits;
						// Bytes enter datum above the bits still pending, so codes are taken least
						// significant bit first.
						bits += 8;
						continue;
					}

					// Get the next code
					code = datum & codeMask;
					datum >>= codeSize;
					bits -= codeSize;

					// Interpret the code
					if ((code > available) || (code == endOfInformation))
					{
						// A code beyond the next free slot, or the end code, stops decoding,
						// leaving only the pixels produced so far in the output.
						break;
					}

					if (code == clear)
					{
						// Reset decoder
						codeSize = dataSize + 1;
						codeMask = (1 << codeSize) - 1;
						available = clear + 2;
						oldCode = NullCode;
						continue;
					}

					if (oldCode == NullCode)
					{
						pixelStack[top++] = suffix[code];
						oldCode = code;
						first = code;
						continue;
					}

					inCode = code;
					// A code equal to the next free slot is not yet in the table; its string is
					// the previous string plus its own first pixel, so first is pushed and the
					// walk starts from oldCode.
					if (code == available)
					{
						pixelStack[top++] = (byte)first;
						code = oldCode;

					}

					// Walks the prefix chain pushing suffixes, so the stack holds the string
					// reversed and popping writes it in order.
					while (code > clear)
					{
						pixelStack[top++] = suffix[code];
						code = prefix[code];
					}
					first = suffix[code];

					// Check for stack overflow
					if (available > MaxStackSize)
					{
						break;
					}

					pixelStack[top++] = suffix[code];

					prefix[available] = oldCode;
					suffix[available] = first;
					available++;

					// The code width grows when the next slot reaches a power of two, stopping at
					// 12 bits since the table holds 4096 entries.
					if (((available & codeMask) == 0) && (available < MaxStackSize))
					{
						codeSize++;
						codeMask = (1 << codeSize) - 1;
					}

					oldCode = inCode;
				} // if top == 0

				// Pop a pixel off the pixel stack
				top--;
				ms.WriteByte((byte)pixelStack[top]);
				bi++;
			}
			// interlaced
			if (this.interlaced)
			{

				byte[] src = ms.Buffer;
				byte[] dst = new byte[npix];
				bi = 0;

				// Pairs of start row and step for the four passes; with height 10 the passes hold
				// rows 0,8 then 4 then 2,6 then 1,3,5,7,9, each count rounding (height − start) /
				// step up.
				var array = new int[] { 0, 8, 4, 8, 2, 4, 1, 2 };
				int count2 = 0;
				int srcIndex = 0;
				for (int pass = 0; pass < 4; pass++)
				{
					count2 = (this.height - array[2 * pass] + array[2 * pass + 1] - 1) / array[2 * pass + 1];
					for (pi = 0; pi < count2; pi++)
					{
						Buffer.BlockCopy(src, srcIndex * this.width, dst, (array[2 * pass] + array[2 * pass + 1] * pi) * this.width, this.width);
						srcIndex++;
					}
				}

				Buffer.BlockCopy(dst, 0, src, 0, npix);
			}

			ms.Position = 0;
			return ms;
		}
	}
}
