// SmallGlyphMetrics of a color bitmap (CBDT image formats 17). Missing from the tree; written from
// its caller (RegistryConverter.SaveSolution).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class PaneStack : OtfTable
	{
		internal byte Height;
		internal byte Width;
		internal sbyte BearingX;
		internal sbyte BearingY;
		internal byte Advance;

		internal static PaneStack BatchBuildNode(Stream stream, int length)
		{
			PaneStack metrics = new PaneStack();
			metrics.Height = FormatPackage(stream, ref metrics.isValid);
			metrics.Width = FormatPackage(stream, ref metrics.isValid);
			metrics.BearingX = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.BearingY = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.Advance = FormatPackage(stream, ref metrics.isValid);
			return metrics;
		}
	}
}
