// A stream over one fixed byte buffer that the caller reads directly (Buffer). Missing from the
// tree; written from its callers.
using System;
using System.IO;

namespace Mivoza.Pdf.Core
{
	internal class PdfMemoryStream : PdfStream
	{
		private byte[] buffer;
		private long position;
		private long length;

		/// <summary>
		/// A stream with room for capacity bytes (it grows when written past).
		/// </summary>
		internal PdfMemoryStream(int capacity)
		{
			buffer = new byte[Math.Max(capacity, 16)];
		}

		/// <summary>
		/// A stream reading data.
		/// </summary>
		internal PdfMemoryStream(byte[] data)
		{
			buffer = data;
			length = data.Length;
		}

		/// <summary>
		/// The underlying buffer; valid bytes run to Length.
		/// </summary>
		internal byte[] Buffer
		{
			get { return buffer; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { return length; }
		}

		public override long Position
		{
			get { return position; }
			set { position = value; }
		}

		public override int Read(byte[] destination, int offset, int count)
		{
			int n = (int)Math.Max(0, Math.Min(count, length - position));
			Array.Copy(buffer, position, destination, offset, n);
			position += n;
			return n;
		}

		public override int ReadByte()
		{
			return position < length ? buffer[position++] : -1;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? position + offset : length + offset;
			return position;
		}

		public override void SetLength(long value)
		{
			EnsureCapacity(value);
			length = value;
			if (position > length)
				position = length;
		}

		private void EnsureCapacity(long size)
		{
			if (size > buffer.Length)
				Array.Resize(ref buffer, (int)Math.Max(size, buffer.Length * 2L));
		}

		public override void Write(byte[] source, int offset, int count)
		{
			EnsureCapacity(position + count);
			Array.Copy(source, offset, buffer, position, count);
			position += count;
			if (position > length)
				length = position;
		}

		public override void WriteByte(byte value)
		{
			EnsureCapacity(position + 1);
			buffer[position++] = value;
			if (position > length)
				length = position;
		}
	}
}
