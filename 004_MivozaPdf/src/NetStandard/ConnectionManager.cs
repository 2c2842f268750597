// The Coverage table of an OpenType lookup subtable (format 1: glyph array, format 2: glyph
// ranges). Missing from the tree; written from its callers (the GSUB lookup subtables).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class ConnectionManager : OtfTable
	{
		private ushort format;
		private ushort[] glyphs;
		private ushort[] rangeStarts;
		private ushort[] rangeEnds;
		private ushort[] startCoverageIndices;

		internal static ConnectionManager BatchBuildNode(Stream stream)
		{
			ConnectionManager coverage = new ConnectionManager();
			coverage.format = Attach(stream, ref coverage.isValid);
			ushort count = Attach(stream, ref coverage.isValid);
			switch (coverage.format)
			{
				case 1:
					coverage.glyphs = new ushort[count];
					CloneContext(stream, coverage.glyphs, ref coverage.isValid);
					break;
				case 2:
					coverage.rangeStarts = new ushort[count];
					coverage.rangeEnds = new ushort[count];
					coverage.startCoverageIndices = new ushort[count];
					for (int i = 0; i < count && coverage.isValid; i++)
					{
						coverage.rangeStarts[i] = Attach(stream, ref coverage.isValid);
						coverage.rangeEnds[i] = Attach(stream, ref coverage.isValid);
						coverage.startCoverageIndices[i] = Attach(stream, ref coverage.isValid);
					}
					break;
				default:
					coverage.isValid = false;
					break;
			}
			return coverage;
		}

		/// <summary>
		/// The coverage index of the glyph, or -1 when the glyph is not covered.
		/// </summary>
		internal int GenerateDrive(int glyphId)
		{
			if (format == 1)
			{
				for (int i = 0; i < glyphs.Length; i++)
					if (glyphs[i] == glyphId)
						return i;
			}
			else if (format == 2)
			{
				for (int i = 0; i < rangeStarts.Length; i++)
					if (rangeStarts[i] <= glyphId && glyphId <= rangeEnds[i])
						return startCoverageIndices[i] + glyphId - rangeStarts[i];
			}
			return -1;
		}
	}
}
