/*
 * Holds a CBDT bitmap data table in memory and extracts one glyph's image. BatchBuildNode copies
 * the table bytes into a MemoryStream, taking at most length bytes and at most what the stream
 * still holds. SaveSolution then seeks inside that buffer to an offset measured from the table
 * start.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class RegistryConverter : OtfTable
	{
		private const int headerSize = 4;
		private MemoryStream dataStream;

		internal RegistryConverter()
		{
			tag = OtfTableTag.Cbdt;
		}

		internal static RegistryConverter BatchBuildNode(Stream stream, uint length)
		{
			var tableStart = stream.Position;
			RegistryConverter table = new RegistryConverter();
			if (length > 0)
				table.IsValid = tableStart + length <= stream.Length;
			var dataLength = System.Math.Min((long)length, System.Math.Max(0L, stream.Length - tableStart));
			table.tableData = new byte[dataLength];
			stream.Read(table.tableData, 0, (int)dataLength);
			table.dataStream = new MemoryStream(table.tableData);
			return table;
		}

		/// <summary>
		/// Reads a 32-bit byte count, then that many bytes, trimmed to what the buffer still holds.
		/// </summary>
		private byte[] ReadImageData(ref bool valid)
		{
			var dataLength = JoinDomain(dataStream, ref valid);
			var available = System.Math.Max(0L, dataStream.Length - dataStream.Position);
			var imageData = new byte[System.Math.Min((long)dataLength, available)];
			dataStream.Read(imageData, 0, imageData.Length);
			return imageData;
		}

		internal byte[] SaveSolution(uint offset, ushort imageFormat, out PaneStack smallMetrics, out IconStack bigMetrics)
		{
			smallMetrics = null;
			bigMetrics = null;
			byte[] imageData = null;
			var valid = true;
			dataStream.Seek(offset, SeekOrigin.Begin);
			// Formats 17 and 18 put small or big metrics before the data, and 19 has data only;
			// any other format returns null, with both metrics null.
			switch (imageFormat)
			{
				case 17:
					smallMetrics = PaneStack.BatchBuildNode(dataStream, 0);
					imageData = ReadImageData(ref valid);
					break;
				case 18:
					bigMetrics = IconStack.BatchBuildNode(dataStream, 0);
					imageData = ReadImageData(ref valid);
					break;
				case 19:
					imageData = ReadImageData(ref valid);
					break;
			}

			return imageData;
		}
	}
}
