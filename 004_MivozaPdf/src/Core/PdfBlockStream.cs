// The library's growable in-memory stream. Missing from the tree; written from its callers, on
// .NET's MemoryStream.
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// In-memory stream used for content, images and decoded data.
	/// </summary>
	public class PdfBlockStream : PdfStream
	{
		private MemoryStream data = new MemoryStream();

		/// <summary>
		/// Creates an empty stream.
		/// </summary>
		public PdfBlockStream()
		{
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { return data.Length; }
		}

		public override long Position
		{
			get { return data.Position; }
			set { data.Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return data.Read(buffer, offset, count);
		}

		public override int ReadByte()
		{
			return data.ReadByte();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return data.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			data.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			data.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			data.WriteByte(value);
		}

		/// <summary>
		/// The content as a new array.
		/// </summary>
		public byte[] ToArray()
		{
			return data.ToArray();
		}

		/// <summary>
		/// Writes the whole content to another stream.
		/// </summary>
		public override void WriteTo(Stream stream)
		{
			data.WriteTo(stream);
		}

		/// <summary>
		/// The content as a new array.
		/// </summary>
		internal byte[] IncreaseFile()
		{
			return ToArray();
		}

		/// <summary>
		/// Reads up to buffer.Length bytes; returns how many were read.
		/// </summary>
		internal int NavigateAction(byte[] buffer)
		{
			return Read(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Sets the length; clear tells whether freed bytes must be zeroed (MemoryStream zeroes them
		/// when the stream grows again, so both behave the same).
		/// </summary>
		internal void SetLength(long length, bool clear)
		{
			SetLength(length);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				data.Dispose();
			base.Dispose(disposing);
		}
	}
}
