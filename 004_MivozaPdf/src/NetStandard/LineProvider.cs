// CRC-32 (the PNG chunk checksum); missing from the tree, written from its callers (the PNG
// encoder).
namespace Mivoza.Pdf.NetStandard
{
	internal class LineProvider
	{
		private static readonly uint[] table = CreateTable();
		private uint crc = 0xFFFFFFFF;

		private static uint[] CreateTable()
		{
			uint[] result = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				result[n] = c;
			}
			return result;
		}

		/// <summary>
		/// Adds count bytes of buffer from offset to the checksum.
		/// </summary>
		internal void SplitPackage(byte[] buffer, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
				crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
		}

		/// <summary>
		/// The checksum of the bytes added so far.
		/// </summary>
		internal int DisposePane
		{
			get { return (int)(crc ^ 0xFFFFFFFF); }
		}
	}
}
