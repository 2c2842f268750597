/*
 * Reads a CBLC bitmap location table and finds where a glyph's bitmap lies.
 * ToolboxFactory.BatchBuildNode reads the header and one FileDictionary per bitmap size. Each
 * FileDictionary reads its size record, then seeks to its index subtable array and builds a
 * LineManager for each entry. CheckNetwork walks the sizes and their subtables to turn a glyph id
 * into an image offset and format.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class ToolboxFactory : OtfTable
	{
		private ushort majorVersion;
		private ushort minorVersion;
		private FileDictionary[] bitmapSizes;

		internal ToolboxFactory()
		{
			tag = OtfTableTag.Cblc;
		}

		internal static ToolboxFactory BatchBuildNode(Stream stream, uint length)
		{
			var tableStart = stream.Position;
			ToolboxFactory table = new ToolboxFactory();

			if (length > 0)
				table.IsValid = tableStart + length <= stream.Length;
			table.majorVersion = Attach(stream, ref table.isValid);
			table.minorVersion = Attach(stream, ref table.isValid);
			var numSizes = JoinDomain(stream, ref table.isValid);
			// numSizes is capped at the number of bytes still left in the stream, and the table is
			// marked invalid when the cap applies, so the array is never larger than that.
			var remaining = System.Math.Max(0L, stream.Length - stream.Position);
			if (numSizes > remaining)
			{
				numSizes = (uint)remaining;
				table.isValid = false;
			}

			table.bitmapSizes = new FileDictionary[numSizes];
			for (var loop = 0; loop < numSizes; loop++)
				table.bitmapSizes[loop] = FileDictionary.BatchBuildNode(stream, 0, (uint)tableStart);
			return table;
		}

		/// <summary>
		/// Scans the sizes and their subtables in order and stops at the first subtable whose glyph
		/// range holds glyphId, inside a size whose range also holds it. The offset is that
		/// subtable's image data offset plus the value SaveDockingPane gives for glyphId relative
		/// to the subtable's first glyph. Both outputs stay 0 when nothing matches.
		/// </summary>
		internal void CheckNetwork(ushort glyphId, out uint imageOffset, out ushort imageFormat)
		{
			imageOffset = 0;
			imageFormat = 0;
			for (var i = 0; i < this.bitmapSizes.Length; i++)
			{
				var size = this.bitmapSizes[i];
				if (size.OpenFile <= glyphId && glyphId <= size.CheckLine)
				{
					var indexSubTable = size.DisconnectBitmap;
					for (var j = 0; j < indexSubTable.Length; j++)
					{
						var subTable = indexSubTable[j];
						if (subTable.DetachPartition <= glyphId && glyphId <= subTable.HideConnection)
						{
							imageOffset = subTable.ResolveStub.DetachBitmap.RemovePlugin + subTable.ResolveStub.SaveDockingPane(glyphId, subTable.DetachPartition);
							imageFormat = subTable.ResolveStub.DetachBitmap.RebuildImage;
							return;
						}
					}
				}
			}
		}
	}

	internal class FileDictionary : OtfTable
	{
		private uint indexTablesSize;
		private uint numberOfIndexSubTables;
		private DomainLayout horizontalMetrics;
		private DomainLayout verticalMetrics;
		private ushort startGlyphIndex;
		private ushort endGlyphIndex;
		private byte ppemX;
		private byte ppemY;
		private byte bitDepth;
		private byte flags;
		private LineManager[] indexSubTables;

		internal FileDictionary()
		{
		}

		internal ushort OpenFile
		{
			get { return startGlyphIndex; }
		}

		internal ushort CheckLine
		{
			get { return endGlyphIndex; }
		}

		internal LineManager[] DisconnectBitmap
		{
			get { return indexSubTables; }
		}

		internal static FileDictionary BatchBuildNode(Stream stream, uint length, uint tableOffset)
		{
			var tableStart = stream.Position;
			FileDictionary table = new FileDictionary();

			if (length > 0)
				table.IsValid = tableStart + length <= stream.Length;
			var indexSubTableArrayOffset = JoinDomain(stream, ref table.isValid);
			table.indexTablesSize = JoinDomain(stream, ref table.isValid);
			table.numberOfIndexSubTables = JoinDomain(stream, ref table.isValid);
			var colorRef = JoinDomain(stream, ref table.isValid);
			table.horizontalMetrics = DomainLayout.BatchBuildNode(stream, 0);
			table.verticalMetrics = DomainLayout.BatchBuildNode(stream, 0);
			table.startGlyphIndex = Attach(stream, ref table.isValid);
			table.endGlyphIndex = Attach(stream, ref table.isValid);
			table.ppemX = FormatPackage(stream, ref table.isValid);
			table.ppemY = FormatPackage(stream, ref table.isValid);
			table.bitDepth = FormatPackage(stream, ref table.isValid);
			table.flags = FormatPackage(stream, ref table.isValid);
			// The index subtable array offset counts from the CBLC start, which the caller passes
			// in as tableOffset.
			stream.Seek(tableOffset + indexSubTableArrayOffset, SeekOrigin.Begin);
			// Each array entry is 8 bytes, so the count is capped at the whole entries left after
			// that offset, and the size is marked invalid if it had to shrink.
			var availableSubTables = System.Math.Max(0L, (stream.Length - ((long)tableOffset + indexSubTableArrayOffset)) / 8);
			if (table.numberOfIndexSubTables > availableSubTables)
			{
				table.numberOfIndexSubTables = (uint)availableSubTables;
				table.isValid = false;
			}
			table.indexSubTables = new LineManager[table.numberOfIndexSubTables];
			for (uint loop2 = 0; loop2 < table.numberOfIndexSubTables; loop2++)
			{
				// Seeking to each entry before reading makes every read start at its own 8-byte
				// slot; the array start is passed down as the base for offsets inside the entry.
				stream.Seek(tableOffset + indexSubTableArrayOffset + (loop2 * 8), SeekOrigin.Begin);
				table.indexSubTables[loop2] = LineManager.BatchBuildNode(stream, 0, tableOffset + indexSubTableArrayOffset);
			}

			return table;
		}
	}
}
