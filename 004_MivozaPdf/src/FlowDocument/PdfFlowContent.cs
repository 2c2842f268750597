// Base of the flow document content; missing from the tree, written from its callers
// (PdfFlowDocument.AddContentInternal, which lays content out page by page and draws it) and its
// subclasses (text, heading, image, annotation and table content).
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Base class of the content a flow document lays out.
	/// </summary>
	public abstract class PdfFlowContent
	{
		/// <summary>Width the cached content height was measured for.</summary>
		protected double widthForContentHeight = -1;

		/// <summary>Cached content height.</summary>
		protected double contentHeight;

		/// <summary>Structure element of the content in the tagged structure.</summary>
		protected PdfStructureElement structureElement;

		private PdfFlowContentMargins outerMargins = new PdfFlowContentMargins ();
		private PdfFlowContentMargins innerMargins = new PdfFlowContentMargins ();

		/// <summary>
		/// Gets or sets the margins outside the content's background.
		/// </summary>
		public PdfFlowContentMargins OuterMargins
		{
			get { return outerMargins; }
			set { outerMargins = value ?? new PdfFlowContentMargins (); }
		}

		/// <summary>
		/// Gets or sets the margins between the background and the content.
		/// </summary>
		public PdfFlowContentMargins InnerMargins
		{
			get { return innerMargins; }
			set { innerMargins = value ?? new PdfFlowContentMargins (); }
		}

		/// <summary>
		/// Gets or sets the brush that fills the area inside the outer margins.
		/// </summary>
		public PdfBrush Background { get; set; }

		/// <summary>
		/// Gets or sets the name of a named destination made where the content starts.
		/// </summary>
		public string DestinationName { get; set; }

		/// <summary>
		/// Gets or sets the structure element of the content.
		/// </summary>
		public PdfStructureElement StructureElement
		{
			get { return structureElement; }
			set { structureElement = value; }
		}

		/// <summary>
		/// Occurs before the content is drawn on a page.
		/// </summary>
		public event EventHandler<PdfFlowContentDrawEventArgs> BeforeDraw;

		/// <summary>
		/// Occurs after the content was drawn on a page.
		/// </summary>
		public event EventHandler<PdfFlowContentDrawEventArgs> AfterDraw;

		/// <summary>
		/// Gets the height the content takes at the given width, margins included.
		/// </summary>
		public abstract double GetContentHeight (double width);

		/// <summary>
		/// Gets the height at the given width, measured anew when update is set.
		/// </summary>
		internal double GetContentHeight (double width, bool update)
		{
			if (update)
				widthForContentHeight = -1;
			return GetContentHeight (width);
		}

		/// <summary>
		/// Splits the content at the given height: the part that fits and the rest.
		/// </summary>
		internal abstract PdfFlowContent[] CopyPciture (double width, double height);

		/// <summary>
		/// Starts a new layout of the content.
		/// </summary>
		internal virtual void BuildSymbol ()
		{
		}

		/// <summary>
		/// Lays the content out in the given area; 1 when all of it fits, 0 when part of it does,
		/// -1 when nothing does. The boxes get the content, inner and outer bounds.
		/// </summary>
		internal abstract int ViewMemory (double x, double y, double width, double height, PdfVisualRectangle[] boxes, ref double usedHeight);

		/// <summary>
		/// Draws what the last layout placed.
		/// </summary>
		internal abstract void JoinPackage (PdfGraphics graphics, double x, double y, double width, double height, PdfVisualRectangle[] boxes);

		/// <summary>
		/// Adds the content's structure elements under the parent.
		/// </summary>
		internal abstract void Join (PdfStructureElement parent);

		/// <summary>
		/// Gets the horizontal alignment of the content.
		/// </summary>
		internal virtual PdfGraphicAlign GetHorizontalAlign ()
		{
			return PdfGraphicAlign.Near;
		}

		/// <summary>
		/// Gets the area the content takes in a table cell.
		/// </summary>
		internal virtual PdfFlowContentArea GetArea ()
		{
			return PdfFlowContentArea.Default;
		}

		/// <summary>
		/// Raises BeforeDraw with the bounds the layout gave.
		/// </summary>
		protected void OnBeforeContentDraw (PdfPage page, PdfVisualRectangle[] boxes)
		{
			if (BeforeDraw != null)
				BeforeDraw (this, CreateDrawEventArgs (page, boxes));
		}

		/// <summary>
		/// Raises AfterDraw with the bounds the drawing used.
		/// </summary>
		protected void OnAfterContentDraw (PdfPage page, PdfVisualRectangle[] boxes)
		{
			if (AfterDraw != null)
				AfterDraw (this, CreateDrawEventArgs (page, boxes));
		}

		private PdfFlowContentDrawEventArgs CreateDrawEventArgs (PdfPage page, PdfVisualRectangle[] boxes)
		{
			PdfFlowContentDrawEventArgs e = new PdfFlowContentDrawEventArgs (page, this);
			e.ContentBounds = boxes[0];
			e.ContentInnerBounds = boxes[1];
			e.ContentOuterBounds = boxes[2];
			return e;
		}
	}
}
