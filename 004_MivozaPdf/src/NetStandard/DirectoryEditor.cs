// The SVG (glyph images as SVG documents) table of an OpenType font. Missing from the tree; written from its
// caller (OtfParser): the table is kept as raw bytes, which the parser fills in.
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class DirectoryEditor : OtfTable
	{
		internal DirectoryEditor()
		{
			tag = OtfTableTag.Svg;
		}

		internal static DirectoryEditor BatchBuildNode(Stream stream, uint length)
		{
			DirectoryEditor table = new DirectoryEditor();
			if (length > 0)
				table.IsValid = stream.Position + length <= stream.Length;
			return table;
		}
	}
}
