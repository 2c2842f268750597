// BigGlyphMetrics of a color bitmap (CBDT image format 18). Missing from the tree; written from
// its caller (RegistryConverter.SaveSolution).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class IconStack : OtfTable
	{
		internal byte Height;
		internal byte Width;
		internal sbyte HoriBearingX;
		internal sbyte HoriBearingY;
		internal byte HoriAdvance;
		internal sbyte VertBearingX;
		internal sbyte VertBearingY;
		internal byte VertAdvance;

		internal static IconStack BatchBuildNode(Stream stream, int length)
		{
			IconStack metrics = new IconStack();
			metrics.Height = FormatPackage(stream, ref metrics.isValid);
			metrics.Width = FormatPackage(stream, ref metrics.isValid);
			metrics.HoriBearingX = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.HoriBearingY = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.HoriAdvance = FormatPackage(stream, ref metrics.isValid);
			metrics.VertBearingX = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.VertBearingY = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.VertAdvance = FormatPackage(stream, ref metrics.isValid);
			return metrics;
		}
	}
}
