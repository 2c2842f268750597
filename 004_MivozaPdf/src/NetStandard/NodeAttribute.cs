// Stand-in for the JBIG2 segment (header parser and segment reader CommandSerializer calls; missing from
// the tree), written from its calls and T.88 7.2. The segments are kept for PcitureInfo.SaveStore.
using System;

namespace Mivoza.Pdf.NetStandard
{
	internal class NodeAttribute
	{
		internal int handler;
		internal byte syncObjectLength;
		internal int firstName;
		internal uint uriCollection;
		internal byte[] header;

		// Parses a segment header; null while the buffer holds no whole header.
		internal static NodeAttribute DisposePane(SymbolContext context, byte[] buffer, int offset, int size, ref int found)
		{
			if (size < 11)
			{
				return null;
			}

			NodeAttribute segment = new NodeAttribute();
			segment.handler = CommandSerializer.CheckActivator(buffer, offset);
			segment.syncObjectLength = buffer[offset + 4];
			int referred;
			int position;

			if ((buffer[offset + 5] & 0xE0) == 0xE0)
			{
				referred = CommandSerializer.CheckActivator(buffer, offset + 5) & 0x1FFFFFFF;
				position = 5 + 4 + (referred + 8) / 8;
			}
			else
			{
				referred = buffer[offset + 5] >> 5;
				position = 5 + 1;
			}

			uint number = (uint)segment.handler;
			int referredSize = number <= 256 ? 1 : number <= 65536 ? 2 : 4;
			int pageSize = (segment.syncObjectLength & 0x40) != 0 ? 4 : 1;

			if (position + referred * referredSize + pageSize + 4 > size)
			{
				return null;
			}

			position += referred * referredSize;
			segment.firstName = pageSize == 4 ? CommandSerializer.CheckActivator(buffer, offset + position) : buffer[offset + position];
			position += pageSize;
			segment.uriCollection = (uint)CommandSerializer.CheckActivator(buffer, offset + position);
			position += 4;

			if (segment.uriCollection == 0xFFFFFFFF && ((segment.syncObjectLength & 63) == 38 || (segment.syncObjectLength & 63) == 39))
			{
				// Immediate generic region of unknown length (7.2.7): it ends with a marker and the row count.
				int start = offset + position;
				if (start + 18 > offset + size)
				{
					return null;
				}

				byte first = (buffer[start + 17] & 1) != 0 ? (byte)0x00 : (byte)0xFF;
				byte second = (buffer[start + 17] & 1) != 0 ? (byte)0x00 : (byte)0xAC;
				int end = start + 18;
				while (end + 6 <= offset + size && (buffer[end] != first || buffer[end + 1] != second))
				{
					end++;
				}

				if (end + 6 > offset + size)
				{
					return null;
				}

				segment.uriCollection = (uint)(end + 6 - start);
			}

			segment.header = new byte[position];
			Buffer.BlockCopy(buffer, offset, segment.header, 0, position);
			found = position;
			return segment;
		}

		// Reads a segment's data: keeps the segment and follows the pages (page information, end of stripe, end of page).
		internal static int SplitProject(SymbolContext context, NodeAttribute segment, byte[] buffer, int offset)
		{
			context.segments.Write(segment.header, 0, segment.header.Length);
			context.segments.Write(buffer, offset, (int)segment.uriCollection);
			PcitureInfo page = context.pathAvailable[context.messageHeader];

			switch (segment.syncObjectLength & 63)
			{
				case 48:
					if (segment.uriCollection < 19)
					{
						return -1;
					}

					if (page.handler != OutlineSite.handler)
					{
						context.messageHeader = (context.messageHeader + 1) % context.pathAvailable.Count;
						page = context.pathAvailable[context.messageHeader];
					}

					page.handler = OutlineSite.syncObjectLength;
					page.syncObjectLength = segment.firstName;
					page.width = CommandSerializer.CheckActivator(buffer, offset);
					page.height = CommandSerializer.CheckActivator(buffer, offset + 4);
					page.stripeEnd = 0;
					break;
				case 49:
					if (page.handler == OutlineSite.syncObjectLength)
					{
						page.handler = OutlineSite.firstName;
					}
					break;
				case 50:
					if (segment.uriCollection >= 4)
					{
						page.stripeEnd = Math.Max(page.stripeEnd, CommandSerializer.CheckActivator(buffer, offset) + 1);
					}
					break;
			}

			return 0;
		}
	}
}
