/*
 * Writes raw pixel rows from a PdfStream out as a PNG file. Encode emits the signature, then the
 * header chunk built by CreateHeader, an optional palette chunk, the compressed image data and the
 * end chunk, in the order PNG readers expect. CreateHeader picks the color type and passes back
 * the bytes per pixel through a ref parameter, and WriteImageData uses that stride to size each
 * row it copies from the input.
 */
namespace Mivoza.Pdf.Imaging.Png
{
	using global::System;
	using global::System.Collections;
	using global::System.ComponentModel;
	using global::System.Drawing;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Text;
	using global::Mivoza.Pdf;
	using global::Mivoza.Pdf.Core;
	using global::Mivoza.Pdf.Core.Cos;
	using global::Mivoza.Pdf.Graphics;
	using global::Mivoza.Pdf.NetStandard;
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PngEncoder : ImageEncoder
	{
		byte[] palette;
		PdfColorSpaceType colorSpaceType;
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PngEncoder(int width, int height, PdfStream input) : base(width, height, input)
		{
			this.bitsPerComponent = 8;
		}
		static byte[] pngSignature = new byte[] {
			137,
			80,
			78,
			71,
			13,
			10,
			26,
			10
		};
		/// <summary>
		/// Raw palette bytes; when set, Encode writes them unchanged as the palette chunk and
		/// CreateHeader chooses the indexed color type.
		/// </summary>
		internal byte[] IncreaseDrive
		{
			get
			{
				return this.palette;
			}
			set
			{
				this.palette = value;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfColorSpaceType ColorSpaceType
		{
			get
			{
				return this.colorSpaceType;
			}
			set
			{
				this.colorSpaceType = value;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Encode(Stream outputStream)
		{
			outputStream.Write(pngSignature, 0, pngSignature.Length);
			var pixelStride = 1;
			var header = this.CreateHeader(ref pixelStride);
			this.WriteChunk(outputStream, "IHDR", header);
			if (this.palette != null)
			{
				this.WriteChunk(outputStream, "PLTE", this.palette);
			}
			this.WriteImageData(outputStream, pixelStride);
			this.WriteChunk(outputStream, "IEND", null);
		}
		private void WriteChunk(Stream output, string chunkType, byte[] chunkData)
		{
			// A null data array yields a zero-length chunk, which is how the end chunk is written.
			int length = (chunkData != null) ? chunkData.Length : 0;
			output.WriteByte((byte)((length >> 24) & 255));
			output.WriteByte((byte)((length >> 16) & 255));
			output.WriteByte((byte)((length >> 8) & 255));
			output.WriteByte((byte)(length & 255));
			byte[] chunkTypeBytes = NetStandard.StoreSettings.SaveStore.SplitProject(chunkType);
			output.Write(chunkTypeBytes, 0, chunkTypeBytes.Length);
			if (chunkData != null)
			{
				output.Write(chunkData, 0, chunkData.Length);
			}
			// The checksum covers the type bytes and the data but not the length field, as the PNG
			// chunk layout requires, and it is written big-endian after the data.
			LineProvider crc = new LineProvider();
			crc.SplitPackage(chunkTypeBytes, 0, chunkTypeBytes.Length);
			if (chunkData != null)
			{
				crc.SplitPackage(chunkData, 0, chunkData.Length);
			}
			int checksum = crc.DisposePane;
			output.WriteByte((byte)((checksum >> 24) & 255));
			output.WriteByte((byte)((checksum >> 16) & 255));
			output.WriteByte((byte)((checksum >> 8) & 255));
			output.WriteByte((byte)(checksum & 255));
		}
		private void WriteImageData(Stream output, int pixelStride)
		{
			byte[] data = new byte[65536];
			PdfBlockStream imageData = new PdfBlockStream();
			// Bytes per row round up to whole bytes: width 10 at stride 3 and 8 bits gives 30,
			// while width 10 at 1 bit gives (10 + 7) / 8 = 2.
			byte[] row = new byte[((this.width * pixelStride * this.bitsPerComponent) + 7) / 8];
			int i;
			// filter header
			for (i = 0; i < this.height; i++)
			{
				// no filter
				imageData.WriteByte(0);
				var len = this.input.Read(row, 0, row.Length);
				imageData.Write(row, 0, row.Length);
			}
			// The length field is taken after FileTree.ShowControl transforms the buffered rows,
			// so it matches the bytes actually written.
			imageData = FileTree.ShowControl(imageData);
			long length = imageData.Length;
			output.WriteByte((byte)((length >> 24) & 255));
			output.WriteByte((byte)((length >> 16) & 255));
			output.WriteByte((byte)((length >> 8) & 255));
			output.WriteByte((byte)(length & 255));
			byte[] chunkTypeBytes = new byte[] {
				73,
				68,
				65,
				84
			};
			output.Write(chunkTypeBytes, 0, chunkTypeBytes.Length);
			imageData.WriteTo(output);
			LineProvider crc = new LineProvider();
			crc.SplitPackage(chunkTypeBytes, 0, chunkTypeBytes.Length);
			// The processed data was already written out, so it is rewound and reread in 64 KB
			// pieces to feed the checksum.
			imageData.Position = 0;
			var len2 = imageData.Read(data, 0, data.Length);
			while (len2 > 0)
			{
				crc.SplitPackage(data, 0, len2);
				len2 = imageData.Read(data, 0, data.Length);
			}
			int checksum = crc.DisposePane;
			output.WriteByte((byte)((checksum >> 24) & 255));
			output.WriteByte((byte)((checksum >> 16) & 255));
			output.WriteByte((byte)((checksum >> 8) & 255));
			output.WriteByte((byte)(checksum & 255));
		}


		private byte[] CreateHeader(ref int pixelStride)
		{
			pixelStride = 1;
			byte colorType = 0;
			// Checks run in order: a palette gives indexed type 3; then a gray color space, one
			// input byte per pixel or 1-bit depth gives grayscale; a 10 × 10 input of 400 bytes
			// gives RGBA with stride 4, and 300 bytes gives RGB with stride 3.
			if (this.palette != null)
			{
				colorType = 3;
				pixelStride = 1;
			}
			else if (colorSpaceType == PdfColorSpaceType.Gray || input.Length == (width * height) || this.bitsPerComponent == 1)
			{
				colorType = 0;
				pixelStride = 1;
			}
			else if (input.Length == (width * height * 4))
			{
				colorType = 6;
				pixelStride = 4;
			}
			else
			{
				colorType = 2;
				pixelStride = 3;
			}
			byte[] header = new byte[] {
				(byte)((this.width >> 24) & 255),
				(byte)((this.width >> 16) & 255),
				(byte)((this.width >> 8) & 255),
				(byte)(this.width & 255),
				(byte)((this.height >> 24) & 255),
				(byte)((this.height >> 16) & 255),
				(byte)((this.height >> 8) & 255),
				(byte)(this.height & 255),
				(byte)this.bitsPerComponent,
				colorType,
				// deflate compression
				0,
				// adaptive filtering
				0,
				// no interlace
				0
			};
			return header;
		}
	}
}
