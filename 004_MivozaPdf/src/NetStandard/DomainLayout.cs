// SbitLineMetrics of a CBLC bitmap size record (12 bytes). Missing from the tree; written from
// its caller (FileDictionary.BatchBuildNode in OtfCblc.cs).
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class DomainLayout : OtfTable
	{
		internal sbyte Ascender;
		internal sbyte Descender;
		internal byte WidthMax;
		internal sbyte[] Rest = new sbyte[9];

		internal static DomainLayout BatchBuildNode(Stream stream, int length)
		{
			DomainLayout metrics = new DomainLayout();
			metrics.Ascender = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.Descender = (sbyte)FormatPackage(stream, ref metrics.isValid);
			metrics.WidthMax = FormatPackage(stream, ref metrics.isValid);
			// caretSlopeNumerator, caretSlopeDenominator, caretOffset, minOriginSB, minAdvanceSB,
			// maxBeforeBL, minAfterBL and two padding bytes.
			for (int i = 0; i < metrics.Rest.Length; i++)
				metrics.Rest[i] = (sbyte)FormatPackage(stream, ref metrics.isValid);
			return metrics;
		}
	}
}
