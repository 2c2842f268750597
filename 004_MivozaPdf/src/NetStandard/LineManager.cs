// An IndexSubTableArray entry of a CBLC bitmap size record, with the index subtable it points to
// (formats 1 to 5). Missing from the tree; written from its callers (FileDictionary and
// ToolboxFactory.CheckNetwork in OtfCblc.cs).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class LineManager : OtfTable
	{
		private ushort firstGlyphIndex;
		private ushort lastGlyphIndex;
		private LineManagerSubTable subTable;

		internal ushort DetachPartition
		{
			get { return firstGlyphIndex; }
		}

		internal ushort HideConnection
		{
			get { return lastGlyphIndex; }
		}

		internal LineManagerSubTable ResolveStub
		{
			get { return subTable; }
		}

		internal static LineManager BatchBuildNode(Stream stream, int length, uint arrayOffset)
		{
			LineManager entry = new LineManager();
			entry.firstGlyphIndex = Attach(stream, ref entry.isValid);
			entry.lastGlyphIndex = Attach(stream, ref entry.isValid);
			uint additionalOffset = JoinDomain(stream, ref entry.isValid);
			stream.Seek(arrayOffset + additionalOffset, SeekOrigin.Begin);
			entry.subTable = LineManagerSubTable.BatchBuildNode(stream, entry.lastGlyphIndex - entry.firstGlyphIndex + 1);
			return entry;
		}
	}

	/// <summary>
	/// IndexSubHeader of an index subtable: index format, image format and image data offset.
	/// </summary>
	internal class LineManagerHeader
	{
		internal ushort IndexFormat;
		internal ushort RebuildImage;
		internal uint RemovePlugin;
	}

	internal class LineManagerSubTable : OtfTable
	{
		private LineManagerHeader header = new LineManagerHeader();
		private uint imageSize;
		private uint[] offsets;
		private ushort[] glyphIds;

		internal LineManagerHeader DetachBitmap
		{
			get { return header; }
		}

		internal static LineManagerSubTable BatchBuildNode(Stream stream, int glyphCount)
		{
			LineManagerSubTable table = new LineManagerSubTable();
			table.header.IndexFormat = Attach(stream, ref table.isValid);
			table.header.RebuildImage = Attach(stream, ref table.isValid);
			table.header.RemovePlugin = JoinDomain(stream, ref table.isValid);
			switch (table.header.IndexFormat)
			{
				case 1:
				case 3:
					table.offsets = new uint[glyphCount + 1];
					for (int i = 0; i <= glyphCount && table.isValid; i++)
						table.offsets[i] = (table.header.IndexFormat == 1) ? JoinDomain(stream, ref table.isValid) : Attach(stream, ref table.isValid);
					break;
				case 2:
				case 5:
					table.imageSize = JoinDomain(stream, ref table.isValid);
					IconStack.BatchBuildNode(stream, 0);
					if (table.header.IndexFormat == 5)
					{
						uint numGlyphs = JoinDomain(stream, ref table.isValid);
						table.glyphIds = new ushort[System.Math.Min(numGlyphs, (uint)ushort.MaxValue)];
						for (int i = 0; i < table.glyphIds.Length && table.isValid; i++)
							table.glyphIds[i] = Attach(stream, ref table.isValid);
					}
					break;
				case 4:
					uint count = JoinDomain(stream, ref table.isValid);
					count = System.Math.Min(count, (uint)ushort.MaxValue);
					table.glyphIds = new ushort[count + 1];
					table.offsets = new uint[count + 1];
					for (int i = 0; i <= count && table.isValid; i++)
					{
						table.glyphIds[i] = Attach(stream, ref table.isValid);
						table.offsets[i] = Attach(stream, ref table.isValid);
					}
					break;
			}
			return table;
		}

		/// <summary>
		/// Offset of the glyph's image from the image data offset of the subtable.
		/// </summary>
		internal uint SaveDockingPane(ushort glyphId, ushort firstGlyphIndex)
		{
			switch (header.IndexFormat)
			{
				case 1:
				case 3:
					return offsets[glyphId - firstGlyphIndex];
				case 2:
					return imageSize * (uint)(glyphId - firstGlyphIndex);
				case 4:
					for (int i = 0; i < glyphIds.Length; i++)
						if (glyphIds[i] == glyphId)
							return offsets[i];
					break;
				case 5:
					for (int i = 0; i < glyphIds.Length; i++)
						if (glyphIds[i] == glyphId)
							return imageSize * (uint)i;
					break;
			}
			return 0;
		}
	}
}
