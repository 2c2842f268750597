// Missing from the tree; written from its callers. The Group 4 data is the one strip of a 1-bit TIFF
// written by BitMiracle.LibTiff.NET.
using System.IO;
using BitMiracle.LibTiff.Classic;
using LibTiff = BitMiracle.LibTiff.Classic.Tiff;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// CCITT Group 4 encoder of 1-bit images.
	/// </summary>
	internal class CcittEncoder
	{
		private int width;
		private int height;
		private PdfStream data;
		private bool blackIs1;

		internal CcittEncoder(int width, int height, PdfStream data) : this(width, height, data, false)
		{
		}

		internal CcittEncoder(int width, int height, PdfStream data, bool blackIs1)
		{
			this.width = width;
			this.height = height;
			this.data = data;
			this.blackIs1 = blackIs1;
		}

		/// <summary>
		/// The encoded data (K = -1), decoding to the input rows with /BlackIs1 as given.
		/// </summary>
		internal PdfStream Encode()
		{
			MemoryStream rows = new MemoryStream();
			data.WriteTo(rows);
			byte[] bits = rows.ToArray();
			// LibTiff codes 1 bits as black runs.
			for (int i = 0; !blackIs1 && i < bits.Length; i++)
				bits[i] = (byte)~bits[i];

			MemoryStream file = new MemoryStream();
			using (LibTiff tiff = LibTiff.ClientOpen("", "w", file, new TiffStream()))
			{
				tiff.SetField(TiffTag.IMAGEWIDTH, width);
				tiff.SetField(TiffTag.IMAGELENGTH, height);
				tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
				tiff.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
				tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
				tiff.SetField(TiffTag.ROWSPERSTRIP, height);
				tiff.WriteEncodedStrip(0, bits, (width + 7) / 8 * height);
			}

			PdfBlockStream result = new PdfBlockStream();
			using (LibTiff tiff = LibTiff.ClientOpen("", "r", new MemoryStream(file.ToArray()), new TiffStream()))
			{
				byte[] strip = new byte[tiff.RawStripSize(0)];
				tiff.ReadRawStrip(0, strip, 0, strip.Length);
				result.Write(strip, 0, strip.Length);
			}
			result.Position = 0;
			return result;
		}
	}
}
