// GSUB lookup type 3 (alternate substitution): for each covered glyph a set of alternates.
// Missing from the tree; written from its callers (ContextAttribute and ActivatorSettings).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class MemorySerializer : MethodInvoker
	{
		private ConnectionManager coverage;
		private ushort[][] alternateSets;

		internal static MemorySerializer BatchBuildNode(Stream stream)
		{
			long start = stream.Position;
			MemorySerializer table = new MemorySerializer();
			ushort format = Attach(stream, ref table.isValid);
			ushort coverageOffset = Attach(stream, ref table.isValid);
			ushort setCount = Attach(stream, ref table.isValid);
			ushort[] setOffsets = new ushort[setCount];
			CloneContext(stream, setOffsets, ref table.isValid);
			if (format != 1)
			{
				table.isValid = false;
				return table;
			}
			table.alternateSets = new ushort[setCount][];
			for (int i = 0; i < setCount && table.isValid; i++)
			{
				stream.Seek(start + setOffsets[i], SeekOrigin.Begin);
				table.alternateSets[i] = new ushort[Attach(stream, ref table.isValid)];
				CloneContext(stream, table.alternateSets[i], ref table.isValid);
			}
			stream.Seek(start + coverageOffset, SeekOrigin.Begin);
			table.coverage = ConnectionManager.BatchBuildNode(stream);
			return table;
		}

		/// <summary>
		/// The first alternate of a covered glyph, or -1.
		/// </summary>
		internal override int ExtractSymbol(int handler)
		{
			if (coverage == null || alternateSets == null)
				return -1;
			int index = coverage.GenerateDrive(handler);
			if (index < 0 || index >= alternateSets.Length || alternateSets[index] == null || alternateSets[index].Length == 0)
				return -1;
			return alternateSets[index][0];
		}
	}
}
