// The LZWDecode filter of the stream reader (FileTree): missing from the tree (its calls named
// MemoryManager, the name of the SHA hash class); written from the PDF format's LZW rules.
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Decodes LZW data: codes of 9 to 12 bits, most significant bit first, 256 clears the table,
	/// 257 ends the data. /EarlyChange (default 1) widens the codes one entry early.
	/// </summary>
	internal class LzwDecoder
	{
		private int earlyChange = 1;
		private byte[][] table;
		private int tableLength;

		internal LzwDecoder(PdfCosDictionary decodeParameters)
		{
			if (decodeParameters != null)
			{
				earlyChange = decodeParameters.AttachControl("/EarlyChange", 1);
			}
		}

		/// <summary>
		/// Resets the code table to the 256 single bytes and the clear and end codes.
		/// </summary>
		internal void DeleteSolution()
		{
			table = new byte[4096][];
			for (int i = 0; i < 256; i++)
			{
				table[i] = new byte[] { (byte)i };
			}
			tableLength = 258;
		}

		/// <summary>
		/// Decodes input into output, up to the end code or the end of the input.
		/// </summary>
		internal void ShowGroup(Stream input, Stream output)
		{
			if (table == null)
			{
				DeleteSolution();
			}
			int codeLength = 9;
			int bitBuffer = 0;
			int bitCount = 0;
			byte[] previous = null;

			while (true)
			{
				while (bitCount < codeLength)
				{
					int b = input.ReadByte();
					if (b < 0)
					{
						return;
					}
					bitBuffer = (bitBuffer << 8) | b;
					bitCount += 8;
				}
				int code = (bitBuffer >> (bitCount - codeLength)) & ((1 << codeLength) - 1);
				bitCount -= codeLength;

				if (code == 257)
				{
					return;
				}
				if (code == 256)
				{
					DeleteSolution();
					codeLength = 9;
					previous = null;
					continue;
				}

				byte[] entry;
				if (code < tableLength)
				{
					entry = table[code];
				}
				else if (code == tableLength && previous != null)
				{
					entry = new byte[previous.Length + 1];
					previous.CopyTo(entry, 0);
					entry[previous.Length] = previous[0];
				}
				else
				{
					return;
				}
				output.Write(entry, 0, entry.Length);

				if (previous != null && tableLength < 4096)
				{
					byte[] added = new byte[previous.Length + 1];
					previous.CopyTo(added, 0);
					added[previous.Length] = entry[0];
					table[tableLength++] = added;
				}
				previous = entry;

				if (tableLength + earlyChange >= (1 << codeLength) && codeLength < 12)
				{
					codeLength++;
				}
			}
		}
	}
}
