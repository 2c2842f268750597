/*
 * Cell whose body is an ordered list of flow content items. DisableDisk measures the cell at a
 * given width and caches the result, DisconnectMenuItem cuts it into a first part that fits the
 * given height and a remainder, and RegisterComponent paints the fill, the borders and then each
 * item in turn. Every step insets the content by the inner margins plus half the width of each
 * resolved border pen, because a border is stroked centred on the cell edge. Split parts are built
 * as copies of this cell and keep its structure element.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Provides pdf document flow table cell that contains a collection of the <see cref="PdfFlowContent"/> elements.
	/// </summary>
	public class PdfFlowTableCompositeCell : PdfFlowTableCell
	{
		/// <summary>
		/// Items are drawn in collection order and stacked top to bottom.
		/// </summary>
		PdfFlowContentCollection content;

		/// <summary>
		/// Creates instance of the PdfFlowTableCompositeCell class.
		/// </summary>
		/// <seealso cref="PdfFlowTableCell"/>
		public PdfFlowTableCompositeCell()
			: base()
		{
			content = new PdfFlowContentCollection();
		}

		/// <summary>
		/// Creates instance of the PdfFlowTableCompositeCell class.
		/// </summary>
		/// <param name="source">The PdfFlowTableCompositeCell object to copy.</param>
		/// <seealso cref="PdfFlowTableCell"/>
		public PdfFlowTableCompositeCell(PdfFlowTableCompositeCell source) : this()
		{
			Background = source.Background;
			// The margins are copied into a new object, so a split part can zero its own top or
			// bottom margin without changing the source cell.
			InnerMargins = new PdfFlowContentMargins(source.InnerMargins);

			if (source.Borders != null)
			{
				Borders = new PdfFlowContentBorders(source.Borders);
				// Assigning Borders always sets the has-borders flag, so the source's flag is
				// restored here.
				ToggleDatabase = source.ToggleDatabase;
			}

			HorizontalAlign = source.HorizontalAlign;
			// The setter marks the alignment as the cell's own; clearing the flag keeps the copy
			// falling back to the column in JoinPackage, as an unset source would.
			ListProcess = false;

			VerticalAlign = source.VerticalAlign;
			DisposeConfig = false;

			ColSpan = source.ColSpan;
			RowSpan = source.RowSpan;

			for (int i = 0; i < source.content.Count; i++)
				content.Add(source.content[i]);
		}

		/// <summary>
		/// Gets a collection that holds table cell content.
		/// </summary>
		public PdfFlowContentCollection Content
		{
			get { return content; }
		}

		internal override PdfFlowTableCell TestDialog()
		{
			return new PdfFlowTableCompositeCell(this);
		}

		/// <summary>
		/// Gives a copy of this cell with all formatting but no content, used as the shell for each
		/// split part.
		/// </summary>
		internal override PdfFlowTableCell RemoveForm()
		{
			PdfFlowTableCompositeCell splittedCell = TestDialog() as PdfFlowTableCompositeCell;

			splittedCell.content.Clear();

			return splittedCell;
		}

		internal override double DisableDisk(double availableWidth)
		{
			// The height is cached per width and only recomputed when the width changes; -1 from
			// the base constructor forces the first measurement.
			if (widthForCellHeight != availableWidth)
			{
				widthForCellHeight = availableWidth;
				cellHeight = 0;

				PdfPen cellTopPen = CloseFile();
				double cellTopPenWidthHalf = (cellTopPen != null) ? cellTopPen.Width / 2.0 : 0;

				PdfPen cellRightPen = RebuildMethod();
				double cellRightPenWidthHalf = (cellRightPen != null) ? cellRightPen.Width / 2.0 : 0;

				PdfPen cellBottomPen = CopyPciture();
				double cellBottomPenWidthHalf = (cellBottomPen != null) ? cellBottomPen.Width / 2.0 : 0;

				PdfPen cellLeftPen = BuildSymbol();
				double cellLeftPenWidthHalf = (cellLeftPen != null) ? cellLeftPen.Width / 2.0 : 0;

				// Example: margins of 2 at top and bottom with 1-point pens on both edges give 2 +
				// 2 + 0.5 + 0.5 = 5 before any content is added.
				cellHeight = InnerMargins.Top + InnerMargins.Bottom + cellTopPenWidthHalf + cellBottomPenWidthHalf;

				// Example: width 100, side margins of 3 and 1-point side pens give 100 - 6 - 1 =
				// 93 for laying out the items.
				double width = availableWidth - InnerMargins.Left - InnerMargins.Right - cellLeftPenWidthHalf - cellRightPenWidthHalf;

				// BuildSymbol is called first so the content height includes the current outer
				// margins.
				for (int i = 0; i < content.Count; i++)
				{
					content[i].BuildSymbol();
					cellHeight += content[i].GetContentHeight(width);
				}
			}
			return cellHeight;
		}

		internal override PdfFlowTableCell[] DisconnectMenuItem(double availableWidth, double availableHeight)
		{
			PdfFlowTableCompositeCell firstSplittedCell = null;
			PdfFlowTableCompositeCell backSplittedCell = this;

			PdfPen cellTopPen = CloseFile();
			double cellTopPenWidthHalf = (cellTopPen != null) ? cellTopPen.Width / 2.0 : 0;

			PdfPen cellBottomPen = CopyPciture();
			double cellBottomPenWidthHalf = (cellBottomPen != null) ? cellBottomPen.Width / 2.0 : 0;

			PdfPen cellLeftPen = BuildSymbol();
			double cellLeftPenWidthHalf = (cellLeftPen != null) ? cellLeftPen.Width / 2.0 : 0;

			PdfPen cellRightPen = RebuildMethod();
			double cellRightPenWidthHalf = (cellRightPen != null) ? cellRightPen.Width / 2.0 : 0;

			double contentWidth = availableWidth - InnerMargins.Left - InnerMargins.Right - cellLeftPenWidthHalf - cellRightPenWidthHalf;
			// Only the top margin is taken off, because the first part gets a bottom margin of 0.
			// Example: height 50, top margin 5 and 1-point pens give 50 - 5 - 0.5 - 0.5 = 44.
			double contentAvailableHeight = availableHeight - InnerMargins.Top - cellTopPenWidthHalf - cellBottomPenWidthHalf;

			double contentHeight = 0;
			double h = 0;
			int i = 0;

			// Stops at the first item that does not fully fit, leaving i as its index and
			// contentHeight as the height used so far. Example: items of 20, 20 and 10 in 44 stop
			// at i = 2 with 40 used.
			for (i = 0; i < content.Count; i++)
			{
				h = content[i].GetContentHeight(contentWidth);
				if (contentHeight + h > contentAvailableHeight)
					break;

				contentHeight += h;
			}

			// Not even the margins and pens fit: the first part is an empty shell flagged through
			// AddDomain, which makes HasSpecialContent false for it, and the whole cell moves on
			// unchanged.
			if (contentAvailableHeight < 0) // Force split
			{
				firstSplittedCell = RemoveForm() as PdfFlowTableCompositeCell;
				firstSplittedCell.AddDomain = true;
				backSplittedCell = this;
			}
			else if (i < content.Count)
			{
				// The item that overflows is asked to split itself into the height left over, 4 in
				// the example above; either half may come back null.
				PdfFlowContent[] splittedContent = content[i].CopyPciture(contentWidth, contentAvailableHeight - contentHeight);

				// Nothing of the very first item fits, so this is treated like the forced split
				// above.
				if (splittedContent[0] == null && i == 0)
				{
					firstSplittedCell = RemoveForm() as PdfFlowTableCompositeCell;
					firstSplittedCell.AddDomain = true;
					backSplittedCell = this;
				}
				else
				{
					firstSplittedCell = RemoveForm() as PdfFlowTableCompositeCell;
					// The two parts share the cut edge, so the first part loses its bottom margin
					// and the remainder its top margin.
					firstSplittedCell.InnerMargins.Bottom = 0;

					backSplittedCell = RemoveForm() as PdfFlowTableCompositeCell;
					backSplittedCell.InnerMargins.Top = 0;

					int m;
					for (m = 0; m < i; m++)
						firstSplittedCell.Content.Add(content[m]); // copy existing content for the first cell

					if (splittedContent[0] != null)
						firstSplittedCell.Content.Add(splittedContent[0]); // add splitted content

					if (splittedContent[1] != null)
						backSplittedCell.Content.Add(splittedContent[1]); // add splitted content

					int j = i + 1;
					while (j < content.Count)
					{
						backSplittedCell.Content.Add(content[j]); // copy existing content for the back cell
						j++;
					}
				}
			}
			else
			{
				// Everything fits: the first part is a full copy without a bottom margin and the
				// remainder is an empty shell.
				firstSplittedCell = TestDialog() as PdfFlowTableCompositeCell;
				firstSplittedCell.InnerMargins.Bottom = 0;
				backSplittedCell = RemoveForm() as PdfFlowTableCompositeCell;
			}

			// Both parts keep this cell's structure element, so their pieces map to one logical
			// element.
			if (firstSplittedCell != null)
				firstSplittedCell.StructureElement = structureElement;

			if (backSplittedCell != null)
				backSplittedCell.StructureElement = structureElement;

			return new PdfFlowTableCell[] {firstSplittedCell, backSplittedCell};
		}

		internal override void RegisterComponent(PdfGraphics graphics, int columnIndex, double left, double top, double width, double height)
		{
			// The fill is painted before the borders so the border lines lie on top of it.
			ChangeMenu(graphics, columnIndex, left, top, width, height);
			DrawBorders(graphics, left, top, width, height);

			PdfPen topCellPen = CloseFile();
			double topCellPenWidthHalf = (topCellPen != null) ? topCellPen.Width / 2.0 : 0;

			PdfPen rightCellPen = RebuildMethod();
			double rightCellPenWidthHalf = (rightCellPen != null) ? rightCellPen.Width / 2.0 : 0;

			PdfPen bottomCellPen = CopyPciture();
			double bottomCellPenWidthHalf = (bottomCellPen != null) ? bottomCellPen.Width / 2.0 : 0;

			PdfPen leftCellPen = BuildSymbol();
			double leftCellPenWidthHalf = (leftCellPen != null) ? leftCellPen.Width / 2.0 : 0;

			double contentWidth = width - InnerMargins.Left - InnerMargins.Right - leftCellPenWidthHalf - rightCellPenWidthHalf;
			double contentHeight = height - InnerMargins.Top - InnerMargins.Bottom - topCellPenWidthHalf - bottomCellPenWidthHalf;

			double contentLeft = left + InnerMargins.Left + leftCellPenWidthHalf;
			double contentTop = top + InnerMargins.Top + topCellPenWidthHalf;

			Mivoza.Pdf.Graphics.PdfGraphicAlign alignment = VerticalAlign;
			switch (alignment)
			{
				case Mivoza.Pdf.Graphics.PdfGraphicAlign.Center:
					// DisableDisk returns the height with margins and pens included, so the offset
					// centres the whole measured block. Example: a height of 100 and a measured 40
					// move the content down by 30. Near keeps the default top.
					contentTop = top + (height - DisableDisk(width)) / 2.0 + InnerMargins.Top + topCellPenWidthHalf;
					break;
				case Mivoza.Pdf.Graphics.PdfGraphicAlign.Far:
					contentTop = top + height - DisableDisk(width) + InnerMargins.Top + topCellPenWidthHalf;
					break;
			}

			double nextContentDrawTop = 0;

			PdfVisualRectangle[] contentSize = { new PdfVisualRectangle(left, top, 0, 0), new PdfVisualRectangle(), new PdfVisualRectangle() };

			for (int i = 0; i < content.Count; i++)
			{
				// contentLeft is reset for each item because horizontal alignment below may have
				// moved it for the previous one.
				contentLeft = left + InnerMargins.Left + leftCellPenWidthHalf;
				PdfFlowContent c = content[i];
				c.BuildSymbol();

				// ViewMemory fills contentSize and the advance for the next item through
				// nextContentDrawTop.
				int size = c.ViewMemory(contentLeft, contentTop, contentWidth, contentHeight, contentSize, ref nextContentDrawTop);

				// Only items in the default area are aligned horizontally, using the width the
				// item reported in contentSize[2]; the stored rectangles are then moved to the new
				// left, adding the item's outer and inner margins.
				if (c.GetArea() == PdfFlowContentArea.Default)
				{
					alignment = HorizontalAlign;
					switch (alignment)
					{
						case Mivoza.Pdf.Graphics.PdfGraphicAlign.Center:
							contentLeft = left + (width - contentSize[2].Width) / 2.0;
							break;
						case Mivoza.Pdf.Graphics.PdfGraphicAlign.Far:
							contentLeft = left + width - contentSize[2].Width;
							break;
					}

					contentSize[0].Left = contentLeft + c.OuterMargins.Left;
					contentSize[1].Left = contentLeft + c.OuterMargins.Left + c.InnerMargins.Left;
					contentSize[2].Left = contentLeft;
				}

				c.JoinPackage(graphics, contentLeft, contentTop, contentWidth, contentHeight, contentSize);

				// The advance comes from ViewMemory through nextContentDrawTop, not from the
				// rectangles.
				contentTop += nextContentDrawTop;
			}
		}

		internal override void PrintDockingPane(PdfStructureElement parentStructureElement, PdfStructureElement fallbackStructureElement)
		{
			if (structureElement == null)
				structureElement = fallbackStructureElement;
			parentStructureElement.AppendChild(structureElement);
			// Each item is tagged under this cell's element, which is the fallback when none was
			// set.
			for (int i = 0; i < content.Count; i++)
				content[i].Join(structureElement);
		}
	}
}
