// A list of flow content; missing from the tree, written from its callers (document headers and
// footers).
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Collection of flow content.
	/// </summary>
	public class PdfFlowContentCollection : Collection<PdfFlowContent>
	{
	}
}
