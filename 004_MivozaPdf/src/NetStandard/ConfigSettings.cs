// GSUB lookup type 5 (contextual substitution). Missing from the tree; written from its callers
// (ContextAttribute and ActivatorSettings). A contextual rule needs a glyph sequence, so a single
// glyph gets no substitute here (ExtractSymbol keeps the base's -1); the header and coverage are
// read.
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class ConfigSettings : MethodInvoker
	{
		private ushort format;
		private ConnectionManager coverage;

		internal static ConfigSettings BatchBuildNode(Stream stream)
		{
			long start = stream.Position;
			ConfigSettings table = new ConfigSettings();
			table.format = Attach(stream, ref table.isValid);
			if (table.format == 1 || table.format == 2)
			{
				ushort coverageOffset = Attach(stream, ref table.isValid);
				stream.Seek(start + coverageOffset, SeekOrigin.Begin);
				table.coverage = ConnectionManager.BatchBuildNode(stream);
			}
			return table;
		}
	}
}
