using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Provides a base class for pdf document flow table cell. <seealso cref="PdfFlowTableCompositeCell"/>
	/// </summary>
	public abstract class PdfFlowTableCell
	{
		/// <summary>
		/// Width that cellHeight was last computed for; -1 means no height has been computed yet,
		/// so the first DisableDisk call always measures.
		/// </summary>
		protected double widthForCellHeight; // stores width value for cellHeigth field
		protected double cellHeight; // stores a cells height

		PdfFlowTableRow row;
		PdfBrush background;
		PdfFlowContentMargins innerMargins;
		uint rowSpan;
		uint colSpan;
		PdfGraphicAlign horizontalAlign;
		PdfGraphicAlign verticalAlign;
		bool hasHorizontalAlign;
		bool hasVerticalAlign;
		PdfFlowContentBorders borders;
		protected PdfStructureElement structureElement;
		object tag;
		bool hasBorders;
		/// <summary>
		/// Set on the first part of a forced or empty split; while set, HasSpecialContent returns false
		/// for this cell.
		/// </summary>
		bool hasCustomLayoutWidthCell;

		/// <summary>
		/// Creates instance of the PdfFlowTableCell class.
		/// </summary>
		public PdfFlowTableCell()
		{
			background = null;
			innerMargins = new PdfFlowContentMargins();
			horizontalAlign = PdfGraphicAlign.Near;
			verticalAlign = PdfGraphicAlign.Near;
			// -1 cannot equal any real available width, so the cached height is stale until first
			// measured.
			widthForCellHeight = -1;
			cellHeight = 0;
			rowSpan = 1;
			colSpan = 1;
			hasCustomLayoutWidthCell = false;
		}

		internal virtual bool HasSpecialContent
		{
			get { return !hasCustomLayoutWidthCell; }
		}

		/// <summary>
		/// Gets parent <see cref="PdfFlowTableRow"/>.
		/// </summary>
		public PdfFlowTableRow Row
		{
			get { return row; }
			internal set { row = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="PdfBrush"/> to be used to fill interior of the cell.
		/// </summary>
		public PdfBrush Background
		{
			get { return background; }
			set { background = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="Mivoza.Pdf.FlowDocument.PdfFlowContentMargins"/> of the cell.
		/// </summary>
		public PdfFlowContentMargins InnerMargins
		{
			get { return innerMargins; }
			set
			{
				if (value == null) throw new System.ArgumentNullException("InnerMargins");

				innerMargins = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of rows a cell should span.
		/// </summary>
		public uint RowSpan
		{
			get { return rowSpan; }
			set
			{
				// RowSpan is unsigned, so this only rejects 0.
				if (value < 1) throw new System.ArgumentOutOfRangeException("RowSpan cannot be less than 1.");
				rowSpan = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of columns a cell should span.
		/// </summary>
		public uint ColSpan
		{
			get { return colSpan; }
			set
			{
				// ColSpan is unsigned, so this only rejects 0.
				if (value < 1) throw new System.ArgumentOutOfRangeException("ColSpan cannot be less than 1.");
				colSpan = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the cell.
		/// </summary>
		public PdfGraphicAlign HorizontalAlign
		{
			get { return horizontalAlign; }
			set
			{
				horizontalAlign = value;
				// Marks the value as the cell's own, so JoinPackage stops falling back to
				// the column.
				hasHorizontalAlign = true;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the cell.
		/// </summary>
		public PdfGraphicAlign VerticalAlign
		{
			get { return verticalAlign; }
			set
			{
				verticalAlign = value;
				// Marks the value as the cell's own, so Join stops falling back to the
				// column.
				hasVerticalAlign = true;
			}
		}

		/// <summary>
		/// Gets or sets if cell has own HorizontalAlign property or has to get it from other sources (such as: column or table). 
		/// Returns true if HorizontalAlign proeprty sets manually.
		/// </summary>
		internal bool ListProcess
		{
			get { return hasHorizontalAlign; }
			set { hasHorizontalAlign = value; }
		}

		/// <summary>
		/// Gets or sets if cell has own VerticalAlign property or has to get it from other sources (such as: column or table). 
		/// Returns true if VerticalAlign proeprty sets manually.
		/// </summary>
		internal bool DisposeConfig
		{
			get { return hasVerticalAlign; }
			set { hasVerticalAlign = value; }
		}

		/// <summary>
		/// Gets or sets a pairs of pens to draw top, right, bottom and left borders of the cell. 
		/// If border sets to null or not sets then cell gets border from <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTable"/>.
		/// </summary>
		public PdfFlowContentBorders Borders
		{
			get { return borders; }
			set
			{
				borders = value;
				// Set even when value is null, so an explicit null stops the table border being
				// inherited by the pen getters.
				hasBorders = true;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTableRow.StructureElement"/> of the cell.
		/// </summary>
		public PdfStructureElement StructureElement
		{
			get { return structureElement; }
			set { structureElement = value; }
		}

		/// <summary>
		/// Gets or sets the user defined data associated with the cell.
		/// </summary>
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		internal bool ToggleDatabase
		{
			get { return hasBorders; }
			set { hasBorders = value; }
		}

		internal bool AddDomain
		{
			get { return hasCustomLayoutWidthCell; }
			set { hasCustomLayoutWidthCell = value; }
		}

		internal virtual PdfFlowTableCell RemoveForm()
		{
			throw new System.NotSupportedException();
		}

		internal virtual PdfFlowTableCell TestDialog()
		{
			throw new System.NotSupportedException();
		}

		internal virtual double DisableDisk(double availableWidth)
		{
			return cellHeight;
		}

		internal virtual PdfFlowTableCell[] DisconnectMenuItem(double availableWidth, double availableHeight)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Draws the cell.
		/// </summary>
		/// <param name="graphics">PdfGraphics object to draw on.</param>
		/// <param name="columnIndex">The index of the column which cell occupies.</param>
		/// <param name="left">The X-coordinate of the upper-left corner of the cell.</param>
		/// <param name="top">The Y-coordinate of the upper-left corner of the cell.</param>
		/// <param name="width">Cell width.</param>
		/// <param name="height">Cell height.</param>
		internal virtual void RegisterComponent(PdfGraphics graphics, int columnIndex, double left, double top, double width, double height)
		{

		}

		/// <summary>
		/// Background and borders are wrapped as artifacts only when the cell is tagged, so
		/// decoration stays out of the logical structure.
		/// </summary>
		internal void ChangeMenu(PdfGraphics graphics, int columnIndex, double left, double top, double width, double height)
		{
			PdfBrush bg = GetBackground(columnIndex);
			if (bg != null)
			{
				if (StructureElement != null)
					graphics.BeginArtifactMarkedContent();

				graphics.DrawRectangle(bg, left, top, width, height);

				if (StructureElement != null)
					graphics.EndMarkedContent();
			}
		}

		internal void DrawBorders(PdfGraphics graphics, double left, double top, double width, double height)
		{
			PdfPen topPen = CloseFile();

			PdfPen rightPen = RebuildMethod();

			PdfPen bottomPen = CopyPciture();

			PdfPen leftPen = BuildSymbol();

			RemoveAspect(graphics, topPen, rightPen, bottomPen, leftPen, left, top, width, height);
		}

		internal void RemoveAspect(PdfGraphics graphics,
			PdfPen topPen,
			PdfPen rightPen,
			PdfPen bottomPen,
			PdfPen leftPen,
			double left,
			double top,
			double width, double height)
		{
			// One shared pen on all four sides is drawn as a single rectangle, so the corners join
			// instead of overlapping as four lines.
			if (topPen != null && topPen == rightPen && rightPen == bottomPen && bottomPen == leftPen && leftPen == topPen)
			{
				if (StructureElement != null)
					graphics.BeginArtifactMarkedContent();

				graphics.DrawRectangle(topPen, left, top, width, height);

				if (StructureElement != null)
					graphics.EndMarkedContent();
			}
			else
			{

				// Skip the artifact wrapper when no side draws, so no empty marked-content block
				// is written.
				bool hasBorder = (topPen != null || rightPen != null || bottomPen != null || leftPen != null);

				if (StructureElement != null && hasBorder)
					graphics.BeginArtifactMarkedContent();

				double topPenWidthHalf = 0;

				if (topPen != null)
				{
					graphics.DrawLine(topPen, left, top, left + width, top);
					// Half the top pen width lets the side lines extend to cover the outer corner
					// of the horizontal strokes.
					topPenWidthHalf = topPen.Width / 2.0;
				}

				double bottomPenWidthHalf = 0;

				if (bottomPen != null)
				{
					graphics.DrawLine(bottomPen, left + width, top + height, left, top + height);
					bottomPenWidthHalf = bottomPen.Width / 2.0;
				}

				if (rightPen != null)
				{
					double topOffset = topPenWidthHalf;
					double bottomOffset = bottomPenWidthHalf;

					// Round and square caps already extend past the line end, so extending further
					// would overshoot the corner.
					if (rightPen.LineCap != PdfLineCap.Butt)
					{
						topOffset = 0;
						bottomOffset = 0;
					}

					// With butt caps and a 2pt top pen, the right line starts 1pt above top to
					// close the corner gap.
					graphics.DrawLine(rightPen, left + width, top - topOffset, left + width, top + height + bottomOffset);
				}

				if (leftPen != null)
				{
					double topOffset = topPenWidthHalf;
					double bottomOffset = bottomPenWidthHalf;

					if (leftPen.LineCap != PdfLineCap.Butt)
					{
						topOffset = 0;
						bottomOffset = 0;
					}

					graphics.DrawLine(leftPen, left, top + height + bottomOffset, left, top - topOffset);
				}

				if (StructureElement != null && hasBorder)
					graphics.EndMarkedContent();
			}
		}

		internal int GetRowIndex()
		{
			// Throws if the cell has no Row, unlike the pen getters, which check for null.
			return Row.Table.CloneNode(this);
		}

		internal PdfPen CloseFile()
		{
			PdfPen pen = null;

			// Precedence: the cell's own pen, then the table border unless the side is ignored or
			// Borders was set to null.
			if (borders != null && borders.Top != null)
			{
				pen = borders.Top;
			}
			else if ((borders == null && !hasBorders) || ((borders != null && borders.Top == null) && (borders == null || !borders.IgnoreTableTop)))
			{
				if (Row != null && Row.Table != null)
					pen = Row.Table.Border;
			}

			return pen;
		}

		internal PdfPen RebuildMethod()
		{
			PdfPen pen = null;

			if (borders != null && borders.Right != null)
			{
				pen = borders.Right;
			}
			else if ((borders == null && !hasBorders) || ((borders != null && borders.Right == null) && (borders == null || !borders.IgnoreTableRight)))
			{
				if (Row != null && Row.Table != null)
					pen = Row.Table.Border;
			}

			return pen;
		}

		internal PdfPen CopyPciture()
		{
			PdfPen pen = null;

			if (borders != null && borders.Bottom != null)
			{
				pen = borders.Bottom;
			}
			else if ((borders == null && !hasBorders) || ((borders != null && borders.Bottom == null) && (borders == null || !borders.IgnoreTableBottom)))
			{
				if (Row != null)
				{
					if (Row.Table != null)
						pen = Row.Table.Border;
				}
			}

			return pen;
		}

		internal PdfPen BuildSymbol()
		{
			PdfPen pen = null;

			if (borders != null && borders.Left != null)
			{
				pen = borders.Left;
			}
			else if ((borders == null && !hasBorders) || ((borders != null && borders.Left == null) && (borders == null || !borders.IgnoreTableLeft)))
			{
				if (Row != null)
				{
					if (Row.Table != null)
						pen = Row.Table.Border;
				}
			}

			return pen;
		}

		/// <summary>
		/// Fallback order is cell, row, then column; no Row.Table check here, unlike the align
		/// getters.
		/// </summary>
		internal PdfBrush GetBackground(int columnIndex)
		{
			PdfBrush bgBrush = background;

			if (bgBrush == null)
			{
				if (Row != null)
				{
					bgBrush = Row.Background;

					if (bgBrush == null)
					{
						bgBrush = Row.Table.Columns[columnIndex].Background;
					}
				}
			}
			return bgBrush;
		}

		internal PdfGraphicAlign JoinPackage(int columnIndex)
		{
			// Near is returned when the cell has no own value and is not attached to a table.
			PdfGraphicAlign margin = PdfGraphicAlign.Near;

			if (hasHorizontalAlign)
			{
				margin = horizontalAlign;
			}
			else
			{
				if (Row != null)
				{
					if (Row.Table != null)
					{
						margin = Row.Table.Columns[columnIndex].HorizontalAlign;
					}
				}
			}
			return margin;
		}

		internal PdfGraphicAlign Join(int columnIndex)
		{
			PdfGraphicAlign margin = PdfGraphicAlign.Near;

			if (hasVerticalAlign)
			{
				margin = verticalAlign;
			}
			else
			{
				if (Row != null)
				{
					if (Row.Table != null)
					{
						margin = Row.Table.Columns[columnIndex].VerticalAlign;
					}
				}
			}
			return margin;
		}

		internal virtual void PrintDockingPane(PdfStructureElement parentStructureElement, PdfStructureElement fallbackStructureElement)
		{
			// The fallback is stored, so later calls keep the first element chosen.
			if (structureElement == null)
				structureElement = fallbackStructureElement;

			// parentStructureElement must not be null.
			parentStructureElement.AppendChild(structureElement);
		}
	}
}
