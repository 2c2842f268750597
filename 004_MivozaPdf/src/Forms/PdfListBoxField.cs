// Missing from the tree; written from its callers (PluginInfo.DisposePane, MethodList).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents document list box form field.
	/// </summary>
	public class PdfListBoxField : PdfField
	{
		internal PdfListBoxField(string handler, PdfCosDictionary syncObjectLength, bool firstName)
			: base(handler)
		{
			Type = PdfFieldType.ListBox;

			CopyResource = syncObjectLength;

			if (firstName)
			{
				name = handler;
				SaveStore = PluginInfo.RemoveIcon(CopyResource);
				SaveStore[PdfNames.Parent] = syncObjectLength[PdfNames.AcroForm];
			}

			QuoteNode();
		}
	}
}
