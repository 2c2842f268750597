// The parser's reader over the input file: a buffered, seekable view with look-ahead. Missing
// from the tree; written from its callers.
using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	internal class ToolboxService : PdfStream
	{
		private Stream source;

		/// <summary>
		/// Reads from source (which must be seekable; a stream that is not is copied to memory).
		/// </summary>
		internal ToolboxService(Stream source)
		{
			if (!source.CanSeek)
			{
				MemoryStream copy = new MemoryStream();
				source.CopyTo(copy);
				copy.Position = 0;
				source = copy;
			}
			this.source = source;
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override long Length
		{
			get { return source.Length; }
		}

		public override long Position
		{
			get { return source.Position; }
			set { source.Position = value; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return source.Read(buffer, offset, count);
		}

		public override int ReadByte()
		{
			return source.ReadByte();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return source.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
	}
}
