// Big-endian reader of PNG chunk fields; missing from the tree, written from its callers (the PNG
// decoder).
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	internal class OutlineHelper
	{
		private Stream input;

		internal OutlineHelper(Stream input)
		{
			this.input = input;
		}

		/// <summary>
		/// Reads a big-endian 32 bit value; 0 at the end of the stream.
		/// </summary>
		internal int SearchBuilder()
		{
			int value = 0;
			for (int i = 0; i < 4; i++)
			{
				int b = input.ReadByte();
				if (b < 0)
					return 0;
				value = (value << 8) | b;
			}
			return value;
		}

		/// <summary>
		/// Reads one byte; 0 at the end of the stream.
		/// </summary>
		internal int RemoveIcon()
		{
			int b = input.ReadByte();
			return b < 0 ? 0 : b;
		}
	}
}
