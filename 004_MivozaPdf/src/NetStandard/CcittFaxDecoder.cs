// The CCITTFaxDecode filter of the stream reader (FileTree): missing from the tree (its calls named
// SelectionSite, an unrelated text parser); the data goes to Sdcb.SimdCodecs.Tiff as one strip of a small TIFF.
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Sdcb.SimdCodecs.Tiff;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Decodes CCITT Group 3 (K &gt;= 0) and Group 4 (K &lt; 0) fax data into rows of 1 bit a pixel,
	/// 0 = black unless /BlackIs1 is true.
	/// </summary>
	internal class CcittFaxDecoder
	{
		private int k;
		private int columns = 1728;
		private int rows;
		private bool encodedByteAlign;
		private bool blackIs1;

		internal CcittFaxDecoder(PdfCosDictionary decodeParameters)
		{
			if (decodeParameters != null)
			{
				k = decodeParameters.AttachControl("/K", 0);
				columns = decodeParameters.AttachControl("/Columns", 1728);
				rows = decodeParameters.AttachControl("/Rows", 0);
				encodedByteAlign = decodeParameters.ConnectDevice("/EncodedByteAlign", false);
				blackIs1 = decodeParameters.ConnectDevice("/BlackIs1", false);
			}
		}

		internal void ToggleServer(Stream input, Stream output)
		{
			byte[] data = new byte[input.Length - input.Position];
			input.Read(data, 0, data.Length);
			// Compression 4 (T.6), 3 (T.4, T4Options bit 0 = 2D rows) or 2 (byte-aligned 1D rows without EOLs).
			int compression = k < 0 ? 4 : (k == 0 && encodedByteAlign ? 2 : 3);
			int height = rows > 0 ? rows : 1;
			ushort[][] tags =
			{
				new ushort[] { 256, 4 }, new ushort[] { 257, 4 }, new ushort[] { 258, 3 }, new ushort[] { 259, 3 },
				new ushort[] { 262, 3 }, new ushort[] { 273, 4 }, new ushort[] { 277, 3 }, new ushort[] { 278, 4 },
				new ushort[] { 279, 4 }, new ushort[] { 292, 4 },
			};
			uint[] values = { (uint)columns, (uint)height, 1, (uint)compression, 0, 0, 1, (uint)height, (uint)data.Length, k > 0 ? 1u : 0u };
			int dataOffset = 8 + 2 + tags.Length * 12 + 4;
			values[5] = (uint)dataOffset;

			MemoryStream tiff = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(tiff);
			writer.Write(new byte[] { 0x49, 0x49, 42, 0 });
			writer.Write(8u);
			writer.Write((ushort)tags.Length);
			for (int i = 0; i < tags.Length; i++)
			{
				writer.Write(tags[i][0]);
				writer.Write(tags[i][1]);
				writer.Write(1u);
				writer.Write(tags[i][1] == 3 ? (uint)(ushort)values[i] : values[i]);
			}
			writer.Write(0u);
			writer.Write(data);
			writer.Flush();

			// One byte a pixel, nonzero = black (a white-is-zero page); PDF wants 1 = white unless /BlackIs1.
			byte[] pixels = new byte[columns * height];
			TiffReader.ReadSegment(tiff.ToArray(), 0, 0, pixels);
			int stride = (columns + 7) / 8;
			byte[] row = new byte[stride];

			for (int y = 0; y < height; y++)
			{
				Array.Clear(row, 0, stride);
				for (int x = 0; x < columns; x++)
				{
					if ((pixels[y * columns + x] != 0) == blackIs1)
					{
						row[x >> 3] |= (byte)(0x80 >> (x & 7));
					}
				}
				output.Write(row, 0, stride);
			}
		}
	}
}
