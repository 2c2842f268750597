// Stand-in for the JBIG2 page image PcitureInfo.SaveStore gives (missing from the tree): rows of
// (width + 7) / 8 bytes, 1 bit a pixel, 1 = black.
namespace Mivoza.Pdf.NetStandard
{
	internal class DockingPaneEditor
	{
		internal int width;
		internal int height;
		internal byte[] uriCollection;
	}
}
