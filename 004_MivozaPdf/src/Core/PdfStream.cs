// Base of the library's streams: a seekable stream that can also peek at the next byte. Missing
// from the tree; written from its callers.
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// A seekable stream with one byte look-ahead.
	/// </summary>
	public abstract class PdfStream : Stream
	{
		/// <summary>
		/// The next byte without moving the position; -1 at the end.
		/// </summary>
		public virtual int Peek()
		{
			long position = Position;
			int value = ReadByte();
			Position = position;
			return value;
		}

		/// <summary>
		/// Writes the whole content (from the start) to another stream.
		/// </summary>
		public virtual void WriteTo(Stream stream)
		{
			long position = Position;
			Position = 0;
			CopyTo(stream);
			Position = position;
		}

		/// <summary>
		/// A copy of the whole content, with its own position at the start.
		/// </summary>
		public virtual PdfStream Clone()
		{
			PdfBlockStream copy = new PdfBlockStream();
			WriteTo(copy);
			copy.Position = 0;
			return copy;
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return true; }
		}

		public override void Flush()
		{
		}
	}
}
