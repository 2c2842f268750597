// Missing from the tree; written from its callers (PluginInfo.DisposePane, MethodList).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents document push button form field.
	/// </summary>
	public class PdfPushButtonField : PdfField
	{
		internal PdfPushButtonField(string handler, PdfCosDictionary syncObjectLength, bool firstName)
			: base(handler)
		{
			Type = PdfFieldType.PushButton;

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
