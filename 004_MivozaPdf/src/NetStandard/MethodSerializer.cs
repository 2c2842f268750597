/*
 * Reads a CPAL color palette table and looks up palette colors. BatchBuildNode reads the header,
 * then hands the per-palette start indices to CloneContext while the stream sits just past the
 * header, then seeks to the color records at an offset from the table start. OrderStub combines
 * the two arrays to find one color.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class MethodSerializer : OtfTable
	{
		private ushort version;
		private ushort numPaletteEntries;
		private uint[] colorRecords;
		private ushort[] colorRecordIndices;

		internal MethodSerializer()
		{
			tag = OtfTableTag.Cpal;
		}

		internal uint[] DisableProcess
		{
			get { return colorRecords; }
		}

		internal static MethodSerializer BatchBuildNode(Stream stream, uint length)
		{
			var tableStart = stream.Position;
			MethodSerializer table = new MethodSerializer();

			if (length > 0)
				table.IsValid = tableStart + length <= stream.Length;
			table.version = Attach(stream, ref table.isValid);
			table.numPaletteEntries = Attach(stream, ref table.isValid);
			var palettesLength = Attach(stream, ref table.isValid);
			table.colorRecordIndices = new ushort[palettesLength];
			var colorDataLength = Attach(stream, ref table.isValid);
			table.colorRecords = new uint[colorDataLength];
			var colorRecordsOffset = JoinDomain(stream, ref table.isValid);

			CloneContext(stream, table.colorRecordIndices, ref table.isValid);

			stream.Seek(tableStart + colorRecordsOffset, SeekOrigin.Begin);
			GenerateControl(stream, table.colorRecords, ref table.isValid);

			return table;
		}

		/// <summary>
		/// A palette's colors are contiguous, so entry e of palette p is colorRecords[indices[p] +
		/// e]; e.g. indices { 0, 4 }, palette 1 and entry 2 give record 6.
		/// </summary>
		internal uint OrderStub(int paletteIndex, int entryIndex)
		{
			int offsetInPalette = colorRecordIndices[paletteIndex] + entryIndex;
			return colorRecords[offsetInPalette];
		}
	}
}
