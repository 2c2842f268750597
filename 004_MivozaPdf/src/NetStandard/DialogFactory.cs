// Reads values of a given number of bits, least significant bit first (the old-style LZW bit order of
// TIFF files). Missing from the tree; written from its caller, ReferenceSerializer.
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class DialogFactory : BitStreamReader
	{
		private Stream stream;
		private int buffer;
		private int bitsInBuffer;

		internal override void BatchBuildConnection(Stream stream)
		{
			this.stream = stream;
		}

		internal override bool NoMoreData
		{
			get { return bitsInBuffer == 0; }
		}

		internal override int ReadBits(int count)
		{
			while (bitsInBuffer < count)
			{
				int b = stream == null ? -1 : stream.ReadByte();
				if (b < 0)
					return -1;
				buffer |= b << bitsInBuffer;
				bitsInBuffer += 8;
			}
			int value = buffer & ((1 << count) - 1);
			buffer >>= count;
			bitsInBuffer -= count;
			return value;
		}
	}
}
