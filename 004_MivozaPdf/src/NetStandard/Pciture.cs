// Little-endian reader of a PFM (printer font metrics) file. Missing from the tree; written from
// its caller (PfmParser).
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class Pciture
	{
		private Stream stream;

		internal Pciture(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>
		/// The underlying stream, positioned by the parser for the tables at an offset.
		/// </summary>
		internal Stream DisposePane
		{
			get { return stream; }
		}

		/// <summary>
		/// Reads one byte; -1 at the end of the stream.
		/// </summary>
		internal int RemoveIcon()
		{
			return stream.ReadByte();
		}

		/// <summary>
		/// Reads a little-endian WORD.
		/// </summary>
		internal ushort BatchBuildConnection()
		{
			int low = stream.ReadByte();
			int high = stream.ReadByte();
			return (ushort)((low & 0xFF) | ((high & 0xFF) << 8));
		}

		/// <summary>
		/// Reads a little-endian signed 16 bit value.
		/// </summary>
		internal short ReduceTreeNode()
		{
			return (short)BatchBuildConnection();
		}

		/// <summary>
		/// Reads a little-endian DWORD.
		/// </summary>
		internal uint SplitMenu()
		{
			uint low = BatchBuildConnection();
			uint high = BatchBuildConnection();
			return low | (high << 16);
		}

		/// <summary>
		/// Reads count bytes; bytes past the end of the stream stay zero.
		/// </summary>
		internal byte[] IncreaseDrive(int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					break;
				read += n;
			}
			return buffer;
		}
	}
}
