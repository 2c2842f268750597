// Reads values of a given number of bits, most significant bit first, from a stream (LZW codes,
// packed samples). Missing from the tree; written from its callers.
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class BitStreamReader
	{
		private Stream stream;
		private int buffer;
		private int bitsInBuffer;

		internal BitStreamReader()
		{
		}

		internal BitStreamReader(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>
		/// Reads from stream from now on (buffered bits are kept).
		/// </summary>
		internal virtual void BatchBuildConnection(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>
		/// True when no buffered bits are left.
		/// </summary>
		internal virtual bool NoMoreData
		{
			get { return bitsInBuffer == 0; }
		}

		/// <summary>
		/// The next count bits as a number; -1 when the stream ends first.
		/// </summary>
		internal virtual int ReadBits(int count)
		{
			while (bitsInBuffer < count)
			{
				int b = stream == null ? -1 : stream.ReadByte();
				if (b < 0)
					return -1;
				buffer = (buffer << 8) | b;
				bitsInBuffer += 8;
			}
			int value = (buffer >> (bitsInBuffer - count)) & ((1 << count) - 1);
			bitsInBuffer -= count;
			buffer &= (1 << bitsInBuffer) - 1;
			return value;
		}
	}
}
