// The library's growable in-memory stream. Missing from the tree; written from its callers, on
// .NET's MemoryStream.
using System.IO;

namespace Mivoza.Pdf.Core
{
	/// <summary>
	/// In-memory stream used for content, images and decoded data.
	/// </summary>
	public class PdfBlockStream : MemoryStream
	{
		/// <summary>
		/// Creates an empty stream.
		/// </summary>
		public PdfBlockStream()
		{
		}

		internal PdfBlockStream(byte[] data) : this()
		{
			Write(data, 0, data.Length);
			Position = 0;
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
	}
}
