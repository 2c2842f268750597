using System;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Provides data for the <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTable.CellDraw"/> and <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTable.HeaderCellDraw"/> events.
	/// </summary>
	public class PdfFlowTableCellDrawEventArgs : EventArgs
	{
		private PdfPage page;
		private PdfFlowTableCell cell;
		/// <summary>
		/// Default until set by the table before the event is raised.
		/// </summary>
		private Mivoza.Pdf.Graphics.PdfVisualRectangle cellBounds;

		internal PdfFlowTableCellDrawEventArgs(PdfPage page, PdfFlowTableCell cell)
		{
			this.page = page;
			this.cell = cell;
		}

		/// <summary>
		/// Gets a PdfPage to which the table is currently drawn in.
		/// </summary>
		public PdfPage Page { get { return page; } }

		/// <summary>
		/// Gets the <see cref="PdfFlowTableCell"/> which is being drawn.
		/// </summary>
		public PdfFlowTableCell Cell { get { return cell; } }

		/// <summary>
		/// Gets bounds of the cell that is being drawn.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfVisualRectangle CellBounds
		{
			get { return cellBounds; }
			internal set { cellBounds = value; }
		}
	}
}
