// The DSIG (digital signature) table of an OpenType font. Missing from the tree; written from its
// caller (OtfParser): the table is kept as raw bytes, which the parser fills in.
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
	internal class DockingPaneTree : OtfTable
	{
		internal DockingPaneTree()
		{
			tag = OtfTableTag.Dsig;
		}

		internal static DockingPaneTree BatchBuildNode(Stream stream, uint length)
		{
			DockingPaneTree table = new DockingPaneTree();
			if (length > 0)
				table.IsValid = stream.Position + length <= stream.Length;
			return table;
		}
	}
}
