// The library's decoded image data stream: pixel rows kept in strips. Missing from the tree; written
// from its callers (the image decoder, the JPEG 2000 reader, the image editors that clear pixels).
using System;
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// Decoded image samples, rowLength bytes by rows, held in one strip.
	/// </summary>
	internal class PdfImageStream : PdfStream
	{
		private byte[][] strips;
		private long position;

		/// <summary>
		/// Creates a zeroed stream of rows × rowLength bytes.
		/// </summary>
		internal PdfImageStream(int rowLength, int rows)
		{
			strips = new byte[][] { new byte[checked(rowLength * rows)] };
		}

		/// <summary>
		/// The strips; the decoder keeps all rows in the first.
		/// </summary>
		internal byte[][] Strips
		{
			get { return strips; }
		}

		/// <summary>
		/// Replaces the strips with a new layout of rows × rowLength bytes.
		/// </summary>
		internal void SetStrips(int rowLength, int rows, byte[][] newStrips)
		{
			strips = newStrips;
			position = 0;
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { return strips[0].Length; }
		}

		public override long Position
		{
			get { return position; }
			set { position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int n = (int)Math.Max(0, Math.Min(count, Length - position));
			Array.Copy(strips[0], position, buffer, offset, n);
			position += n;
			return n;
		}

		public override int ReadByte()
		{
			return position < Length ? strips[0][position++] : -1;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? position + offset : Length + offset;
			return position;
		}

		public override void SetLength(long value)
		{
			byte[] data = strips[0];
			Array.Resize(ref data, checked((int)value));
			strips[0] = data;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (position + count > Length)
				SetLength(position + count);
			Array.Copy(buffer, offset, strips[0], position, count);
			position += count;
		}

		public override void WriteTo(Stream stream)
		{
			stream.Write(strips[0], 0, strips[0].Length);
		}
	}
}
