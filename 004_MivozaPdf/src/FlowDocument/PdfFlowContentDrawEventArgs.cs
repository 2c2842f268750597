// Arguments of the flow content draw events; missing from the tree, written from its callers
// (PdfFlowDocument's BeforeContentDraw and AfterContentDraw, the content's own draw events).
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Data of an event raised around the drawing of flow content.
	/// </summary>
	public class PdfFlowContentDrawEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes the arguments for content drawn on a page.
		/// </summary>
		public PdfFlowContentDrawEventArgs (PdfPage page, PdfFlowContent content)
		{
			Page = page;
			Content = content;
		}

		/// <summary>Gets the page the content is drawn on.</summary>
		public PdfPage Page { get; private set; }

		/// <summary>Gets the content.</summary>
		public PdfFlowContent Content { get; private set; }

		/// <summary>Gets or sets the bounds of the content itself.</summary>
		public PdfVisualRectangle ContentBounds { get; set; }

		/// <summary>Gets or sets the bounds inside the outer margins.</summary>
		public PdfVisualRectangle ContentInnerBounds { get; set; }

		/// <summary>Gets or sets the bounds the content takes, margins included.</summary>
		public PdfVisualRectangle ContentOuterBounds { get; set; }
	}
}
