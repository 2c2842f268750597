// Parse context of the visual object extraction; missing from the tree, written from its callers
// (PdfContentExtractor.ExtractVisualObjects and the visual object parser MenuScope). It is the text
// parse context (resources, encodings, fonts), which MenuScope hands on to its text parser, with the
// two switches of the visual extraction.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class AspectCollection : TreeNodeHelper
	{
		internal AspectCollection (PdfCosDictionary resources) : base (resources)
		{
		}

		/// <summary>
		/// Whether the decoded data of images is read into the visual images.
		/// </summary>
		internal bool BatchBuildEmulator { get; set; }

		/// <summary>
		/// Whether form XObjects and graphic containers are kept as container objects.
		/// </summary>
		internal bool ShowBitmap { get; set; }
	}
}
