using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents a table that can span multiple pages.
	/// </summary>
	public class PdfFlowTableContent
		: PdfFlowContent
	{
		PdfFlowTableColumn[] m_Columns;
		PdfFlowTableContent m_MainPart;
		PdfFlowTableRowCollection m_Rows;
		PdfFlowTableContent m_HeaderRows;
		double m_MinRowHeight;
		PdfFlowTableCell m_DefaultCell;
		double[] m_RowsHeights;
		List<byte[]> m_CellMap;
		Dictionary<PdfFlowTableCell, TableCellAllocationInfo> m_AllocationInfo;
		double[] m_ColumnsWidths;
		int m_StartRowIndex;
		int m_EndRowIndex;
		PdfPen m_Border;
		int m_PagesDone;
		int m_PageSplitsDone;


		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFlowTableContent"/> class.
		/// </summary>
		/// <param name="columnCount">The number of columns.</param>
		public PdfFlowTableContent(int columnCount)
			: this()
		{
			if (columnCount <= 0)
				throw new ArgumentOutOfRangeException("columnCount");

			m_Columns = new PdfFlowTableColumn[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				m_Columns[i] = new PdfFlowTableColumn();
				m_Columns[i].Width = (100.0 / columnCount);
				m_Columns[i].WidthIsRelativeToTable = true;
			}
			m_ColumnsWidths = new double[columnCount];
			m_HeaderRows = new PdfFlowTableContent(m_Columns, this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFlowTableContent"/> class.
		/// </summary>
		/// <param name="columns">An array of default columns.</param>
		public PdfFlowTableContent(PdfFlowTableColumn[] columns)
			: this(columns, null)
		{
			
		}

		PdfFlowTableContent(PdfFlowTableColumn[] columns, PdfFlowTableContent mainPart)
			: this()
		{
			if (columns == null)
				throw new ArgumentNullException("columns");
			if (columns.Length == 0)
				throw new ArgumentOutOfRangeException("columns.Length");

			for (int i = 0; i < columns.Length; i++)
			{
				if (columns[i] == null)
					throw new ArgumentNullException("columns[" + i + ']');
			}

			m_Columns = columns;
			m_ColumnsWidths = new double[columns.Length];

			if (mainPart == null)
				m_HeaderRows = new PdfFlowTableContent(columns, this);
			else
				m_MainPart = mainPart;
		}

		internal PdfFlowTableContent MainPart
		{
			get { return m_MainPart; }
		}

		/// <summary>
		/// Occurs before a table cell is drawn.
		/// </summary>
		public event EventHandler<PdfFlowTableCellDrawEventArgs> BeforeCellDraw;

		/// <summary>
		/// Occurs after a table cell is drawn.
		/// </summary>
		public event EventHandler<PdfFlowTableCellDrawEventArgs> AfterCellDraw;

		/// <summary>
		/// Gets or sets an array of table columns.
		/// </summary>
		public PdfFlowTableColumn[] Columns
		{
			get { return m_Columns; }
			internal set { m_Columns = value; }
		}

		internal double[] ColumnsWidths
		{
			get { return m_ColumnsWidths; }
		}

		internal PdfFlowTableContent ContinuationPart
		{
			get { return m_HeaderRows; }
		}

		/// <summary>
		/// Gets the collection of table rows that are rendered again on each split page including first.
		/// </summary>
		public PdfFlowTableRowCollection HeaderRows
		{
			get { return m_HeaderRows.Rows; }
		}

		/// <summary>
		/// Gets the collection of table rows.
		/// </summary>
		public PdfFlowTableRowCollection Rows
		{
			get { return m_Rows; }
		}

		/// <summary>
		/// Gets or sets the minimum height of the rows. Row content will always fit inside row with at least min height.
		/// </summary>
		/// <value>The minimum height of the rows.</value>
		public double MinRowHeight
		{
			get { return m_MinRowHeight; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("MinRowHeight");
				m_MinRowHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the default cell. Default cell is used to create a cell when AddCell method is called. All colors and fonts of a default cell are inherited.
		/// </summary>
		/// <value>The default cell.</value>
		public PdfFlowTableCell DefaultCell
		{
			get { return m_DefaultCell; }
			set { m_DefaultCell = value; }
		}

		/// <summary>
		/// Gets or sets the table borders. This property is used when drawing each 
		/// cell in its form. You can alternatively specify borders solely in default 
		/// cell which in then inherited by the content in a given cell.
		/// </summary>
		public PdfPen Border
		{
			get { return m_Border; }
			set { m_Border = value; }
		}

		/// <summary>
		/// Creates a new cell object based on DefaultCell.
		/// </summary>
		/// <param name="cellContent">The content of the cell, it must be object type that correspond to cell type. For example PdfFlowTableStringCell content type is string. If null specified content initialized with DefaultCell value will be used.</param>
		/// <returns>Cell object.</returns>
		public PdfFlowTableCell CreateCell(object cellContent)
		{
			if (m_DefaultCell == null)
				throw new NullReferenceException("A new cell cannot be created when DefaultCell is null.");

			// clone default cell
			PdfFlowTableCell cell = null;
			PdfFlowTableStringCell stringCell = m_DefaultCell as PdfFlowTableStringCell;

			if (stringCell != null)
			{
				PdfFlowTableStringCell newCell = new PdfFlowTableStringCell();
				newCell.Background = stringCell.Background;
				newCell.Color = stringCell.Color;
				newCell.Content = stringCell.Content;
				newCell.Font = stringCell.Font;
				newCell.HorizontalAlign = stringCell.HorizontalAlign;
				newCell.ListProcess = stringCell.ListProcess;
				newCell.VerticalAlign = stringCell.VerticalAlign;
				newCell.DisposeConfig = stringCell.DisposeConfig;
				newCell.InnerMargins = new PdfFlowContentMargins(stringCell.InnerMargins);
				newCell.Multiline = stringCell.Multiline;

				if (cellContent != null)
					newCell.Content = cellContent.ToString();

				cell = newCell;
			}
			else
			{
				PdfFlowTableImageCell imageCell = m_DefaultCell as PdfFlowTableImageCell;

				if (imageCell != null)
				{
					PdfFlowTableImageCell newCell = new PdfFlowTableImageCell(imageCell);

					PdfImage image = cellContent as PdfImage;

					if (image != null)
						newCell.Content = image;

					cell = newCell;
				}
				else
				{
					PdfFlowTableFormXObjectCell formXObjectCell = m_DefaultCell as PdfFlowTableFormXObjectCell;

					if (formXObjectCell != null)
					{
						PdfFlowTableFormXObjectCell newCell = new PdfFlowTableFormXObjectCell(formXObjectCell);

						PdfFormXObject formXObj = cellContent as PdfFormXObject;

						if (formXObj != null)
							newCell.Content = formXObj;

						cell = newCell;
					}
				}
			}

			if (m_DefaultCell.Borders != null)
			{
				cell.Borders = new PdfFlowContentBorders();
				cell.Borders.Top = m_DefaultCell.Borders.Top;
				cell.Borders.IgnoreTableTop = m_DefaultCell.Borders.IgnoreTableTop;
				cell.Borders.Bottom = m_DefaultCell.Borders.Bottom;
				cell.Borders.IgnoreTableBottom = m_DefaultCell.Borders.IgnoreTableBottom;
				cell.Borders.Left = m_DefaultCell.Borders.Left;
				cell.Borders.IgnoreTableLeft = m_DefaultCell.Borders.IgnoreTableLeft;
				cell.Borders.Right = m_DefaultCell.Borders.Right;
				cell.Borders.IgnoreTableRight = m_DefaultCell.Borders.IgnoreTableRight;
			}

			return cell;
		}

		/// <summary>
		/// Gets the height of the content.
		/// </summary>
		/// <param name="width">The available width.</param>
		/// <returns>
		/// Returns the height of the content.
		/// </returns>
		public override double GetContentHeight(double width)
		{
			// The height is cached per width; a call with a new width runs a full layout on an
			// unbounded height to measure the whole table.
			if (widthForContentHeight != width)
			{
				widthForContentHeight = width;
				double splitOffset = 0;
				PdfVisualRectangle[] recList = new PdfVisualRectangle[]
				{
					new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle()
				};
				BuildSymbol();
				// The huge bottom limit keeps all rows on one virtual page, so recList[2] holds
				// the full outer height including margins.
				int result = ViewMemory(0, 0, width, 999999999d, recList, ref splitOffset);
				contentHeight = recList[2].Height;
			}

			return contentHeight;
		}

		internal override PdfFlowContent[] CopyPciture(double maxWidth, double maxHeight)
		{
			PdfFlowContent[] parts = new PdfFlowContent[2];

			double splitOffset = 0;
			PdfVisualRectangle[] recList = new PdfVisualRectangle[]
			{
				new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle()
			};
			BuildSymbol();

			int result = ViewMemory(0, 0, maxWidth, maxHeight, recList, ref splitOffset);

			// -1 means nothing fits here, so the whole table moves on; 1 means it fits entirely; 0
			// means it is split after m_EndRowIndex.
			if (result == -1)
			{
				parts[0] = null;
				parts[1] = this;
			}
			else if (result == 0)
			{
				// The first part keeps the top margins and drops the bottom ones; the second part
				// below does the opposite, so together they keep the margins of one table.
				PdfFlowTableContent part0 = new PdfFlowTableContent(m_Columns);

				part0.DefaultCell = m_DefaultCell;
				part0.Background = Background;
				part0.Border = m_Border;
				part0.MinRowHeight = MinRowHeight;

				if (OuterMargins != null)
				{
					part0.OuterMargins = new PdfFlowContentMargins(OuterMargins);
					part0.OuterMargins.Bottom = 0;
				}

				if (InnerMargins != null)
				{
					part0.InnerMargins = new PdfFlowContentMargins(InnerMargins);
					part0.InnerMargins.Bottom = 0;
				}

				int i;
				for (i = 0; i <= m_EndRowIndex; i++)
				{
					// Rows are taken from m_SplitRows, which holds the row parts produced while
					// splitting, not from the user's Rows.
					part0.Rows.Add(m_SplitRows[i].SplitMenu());
				}

				PdfFlowTableContent part1 = new PdfFlowTableContent(m_Columns);
				part1.DefaultCell = m_DefaultCell;
				part1.Background = Background;
				part1.Border = m_Border;
				part1.MinRowHeight = MinRowHeight;

				if (OuterMargins != null)
				{
					part1.OuterMargins = new PdfFlowContentMargins(OuterMargins);
					part1.OuterMargins.Top = 0;
				}

				if (InnerMargins != null)
				{
					part1.InnerMargins = new PdfFlowContentMargins(InnerMargins);
					part1.InnerMargins.Top = 0;
				}

				for (i = m_EndRowIndex + 1; i < m_SplitRows.Count; i++)
				{
					part1.Rows.Add(m_SplitRows[i].SplitMenu());
				}

				parts[0] = part0;
				// Both parts share one structure element so the tagged output still holds a single
				// table.
				part0.StructureElement = structureElement;
				parts[1] = part1;
				part1.StructureElement = structureElement;
			}
			else
			{
				parts[0] = this;
				parts[1] = null;
			}

			return parts;
		}

		internal override void BuildSymbol()
		{
			if (m_HeaderRows != null)
			{
				if (m_HeaderRows.Rows.Count > 0)
				{
					// we need to reset values since we can use the same instance multiple times
					m_HeaderRows.Background = Background;
					m_HeaderRows.Border = m_Border;
					m_HeaderRows.BuildSymbol();
				}
			}

			m_PagesDone = 0;
			m_StartRowIndex = 0;
			m_EndRowIndex = -1;

			// Heights and the split copy of the rows are rebuilt from Rows on each layout, so
			// earlier splits do not build up.
			m_RowsHeights = new double[m_Rows.Count];
			for (int i = 0; i < m_RowsHeights.Length; i++)
				m_RowsHeights[i] = m_Rows[i].MinHeight;

			// because rows could be amended for table splits we always need to copy rows
			m_SplitRows = new PdfFlowTableRowCollection(this);

			int splitIndex = 0;
			while (splitIndex < m_Rows.Count)
			{
				m_SplitRows.Add(m_Rows[splitIndex]);
				splitIndex++;
			}

			BuildCellMap();
		}

		internal override int ViewMemory(
			double x,
			double y,
			double width,
			double bottomMargin,
			PdfVisualRectangle[] boundaries,
			ref double splitOffset)
		{
			double hedersHeight = 0;
			double updatedBottomMargin = bottomMargin;

			if (m_HeaderRows != null)
			{
				if (m_HeaderRows.Rows.Count > 0)
				{
					// Headers get the table margins minus the bottom; from the second page on
					// their top margins are removed as well, matching the body.
					m_HeaderRows.BuildSymbol();
					m_HeaderRows.OuterMargins = new PdfFlowContentMargins(OuterMargins);
					m_HeaderRows.OuterMargins.Bottom = 0;
					m_HeaderRows.InnerMargins = new PdfFlowContentMargins(InnerMargins);
					m_HeaderRows.InnerMargins.Bottom = 0;

					if (m_PagesDone > 0)
					{
						m_HeaderRows.OuterMargins.Top = 0;
						m_HeaderRows.InnerMargins.Top = 0;
					}

					int proceed = m_HeaderRows.ViewMemory(x, y, width, bottomMargin, boundaries, ref splitOffset);

					// The header height is taken from the space left for body rows and added back
					// to the total height further down.
					updatedBottomMargin = updatedBottomMargin - boundaries[2].Height;

					hedersHeight = boundaries[2].Height;
				}
			}

			m_StartRowIndex = m_EndRowIndex + 1;

			// calculate width
			double availableWidth = width - (OuterMargins.Left + OuterMargins.Right) - (InnerMargins.Left + InnerMargins.Right);
			// Column widths in points are fixed here and then used by GenerateCellMap, so this
			// call must come first.
			double tableWidth = FixColWidthPoints(availableWidth);

			GenerateCellMap(updatedBottomMargin);

			double height = OuterMargins.Top + InnerMargins.Top;

			// When header rows exist, their height already includes the top margins, so the body
			// starts at zero.
			if (m_PagesDone > 0 || (m_HeaderRows != null && m_HeaderRows.Rows.Count > 0))
				height = 0.0; // reset height

			int rowIndex = 0;

			double rowHeight = 0.0;
			int lastRowIndex = 0;
			bool isSplit = false;

			bool isPageSplitRowFit = false;

			rowIndex = m_StartRowIndex;

			// Rows before m_StartRowIndex were placed on earlier pages; m_EndRowIndex starts at -1
			// after BuildSymbol, so the first call begins at row 0.
			while (rowIndex < m_SplitRows.Count)
			{
				lastRowIndex = rowIndex;
				rowHeight = m_RowsHeights[rowIndex];

				// A row that does not fit ends this page; it is either split across the page
				// boundary or pushed whole to the next page.
				if (height + rowHeight > updatedBottomMargin)
				{
					// m_PageSplitsDone counts consecutive -1 returns; after two pages on which
					// even the first row did not fit, the layout gives up instead of looping
					// forever.
					if (rowIndex == m_StartRowIndex && m_PageSplitsDone > 1)
					{
						// row couldn't be resolved
						throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because a row cannot be fitted in the available space.");
					}

					// attempt to split the row
					double availableHeight = updatedBottomMargin - height;

					// exit if minim height of the row is the available height, to prevent infinite recursions
					if (availableHeight <= m_SplitRows[rowIndex].MinHeight)
						break;

					// A successful split replaces the row with its first part, inserts the
					// remainder after it, and grows m_RowsHeights and m_CellMap by one entry so
					// indexes stay aligned with m_SplitRows.
					if (m_SplitRows[rowIndex].EnableRowSplit)
					{
						PdfFlowTableRow[] rowParts = BuildRowParts(m_SplitRows[rowIndex], availableHeight);

						if (rowParts[0] != null)
						{
							m_RowsHeights[rowIndex] = availableHeight;
							AppendRowToBottomBorderPath(rowIndex);
							AppendHeightOfRow(rowIndex + 1, 0);
							m_SplitRows[rowIndex] = rowParts[0];
							m_SplitRows.Insert(rowIndex + 1, rowParts[1]);

							// Setting height to the limit marks the page as full, so nothing else
							// is added below the split row.
							height = updatedBottomMargin; // -> forward by 1 page
							isSplit = true;
							rowIndex++; // forward by 1 row
						}
					}

					// Cells spanning several rows may still need splitting at this boundary even
					// when the row itself was not split.
					if (m_SplitRows[rowIndex].MinHeight < availableHeight)
						isPageSplitRowFit = BuildPageSplitRow(lastRowIndex, isSplit, availableHeight);

					if (isPageSplitRowFit && !isSplit)
					{
						// this row think it fits on page
						rowIndex++;
					}

					break;
				}

				height += rowHeight;
				rowIndex++;
			}

			height += hedersHeight;

			// No row was placed on this page; returning -1 leaves m_EndRowIndex unchanged so the
			// same row is tried again on the next page.
			if (rowIndex == m_StartRowIndex && m_SplitRows.Count > 0)
			{
				// first row could not be resolved because its too big, try on the next page
				m_PageSplitsDone++;

				return -1; // -> forward by 1 page
			}

			boundaries[0].Left = x + OuterMargins.Left + InnerMargins.Left;
			boundaries[0].Top = y;
			boundaries[0].Width = tableWidth;
			boundaries[0].Height = height;

			// Top margins apply only to the first page; continuation pages start flush with the
			// top.
			if (m_PagesDone == 0)
			{
				boundaries[0].Top += OuterMargins.Top + InnerMargins.Top;
				boundaries[0].Height -= OuterMargins.Top + InnerMargins.Top;
			}

			boundaries[1].Left = x + OuterMargins.Left;
			boundaries[1].Top = y;
			boundaries[1].Width = tableWidth + InnerMargins.Left + InnerMargins.Right;
			boundaries[1].Height = height;
			if (m_PagesDone == 0)
			{
				boundaries[1].Top += OuterMargins.Top;
				boundaries[1].Height -= OuterMargins.Top;
			}

			boundaries[2].Left = x;
			boundaries[2].Top = y;
			boundaries[2].Width = tableWidth + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right;
			boundaries[2].Height = height;

			splitOffset = height;

			m_PagesDone++;

			m_PageSplitsDone = 0;
			// JoinPackage draws rows m_StartRowIndex through m_EndRowIndex, so this must be set
			// before the page is drawn.
			m_EndRowIndex = rowIndex - 1;

			// Returning 0 means more rows remain; CopyPciture then splits the table after
			// m_EndRowIndex.
			if (rowIndex < m_SplitRows.Count) //render remaining parts
			{
				return 0; // -> forward by 1 page
			}

			// Bottom margins are added only on the final page and are clipped so the boundaries
			// never exceed bottomMargin.
			boundaries[1].Height += InnerMargins.Bottom;

			if (boundaries[1].Height > bottomMargin)
				boundaries[1].Height = bottomMargin;

			boundaries[2].Height += InnerMargins.Bottom + OuterMargins.Bottom;

			if (boundaries[2].Height > bottomMargin)
				boundaries[2].Height = bottomMargin;

			splitOffset = boundaries[2].Height;

			return 1;
		}

		internal override void JoinPackage(PdfGraphics page, double x, double y, double bottomMargin, double width, PdfVisualRectangle[] boundaries)
		{
			PdfPage p = (page as PdfPageGraphics).SplitMenu as PdfPage; // content will be drawn on a page, get the page instance

			OnBeforeContentDraw(p, boundaries);

			if (this.Background != null)
			{
				if (structureElement != null)
				{
					page.BeginArtifactMarkedContent();
				}

				page.DrawRectangle(this.Background, boundaries[1].Left, boundaries[1].Top, boundaries[1].Width, boundaries[1].Height);

				if (structureElement != null)
				{
					page.EndMarkedContent();
				}
			}

			double contentHeight = 0;

			// draw the header part of the table
			if (m_HeaderRows != null)
			{
				if (m_HeaderRows.Rows.Count > 0)
				{
					// Headers are drawn first and body rows begin below them; the header margins
					// are taken away so the header height counts rows only.
					m_HeaderRows.JoinPackage(page, x, y, bottomMargin, width, boundaries);
					contentHeight = m_HeaderRows.GetContentHeight(bottomMargin, true);
					contentHeight = contentHeight - m_HeaderRows.OuterMargins.Top - m_HeaderRows.OuterMargins.Bottom - m_HeaderRows.InnerMargins.Top - m_HeaderRows.InnerMargins.Bottom;

				}
			}

			PdfFlowTableCell cell = null;
			double top = boundaries[0].Top + contentHeight;
			double rowHeight = 0;

			for (int rowIndex = m_StartRowIndex; rowIndex <= m_EndRowIndex; rowIndex++)
			{
				double left = boundaries[0].Left;
				rowHeight = m_RowsHeights[rowIndex];
				for (int colIndex = 0; colIndex < m_Columns.Length; colIndex++)
				{
					// Positions covered by a span return null, so only the cell that owns a span
					// is drawn, using the spanned width and height.
					cell = GetCellAtPosition(rowIndex, colIndex);

					// not all cells have to exist
					if (cell != null)
					{
						double cellWidth = m_ColumnsWidths[colIndex];
						double cellHeight = rowHeight;

						TableCellAllocationInfo cellAllocationInfo;
						if (m_AllocationInfo.TryGetValue(cell, out cellAllocationInfo))
						{
							// cell has row or column span
							cellWidth = cellAllocationInfo.CellWidth;
							cellHeight = cellAllocationInfo.TotalHeight;
						}


						// raise the event
						if (BeforeCellDraw != null)
						{
							// calculate outer bounds of a cell region
							var cellBounds = new PdfVisualRectangle(left, top, cellWidth, cellHeight);
							BeforeCellDraw(this, new PdfFlowTableCellDrawEventArgs(p, cell) { CellBounds = cellBounds });
						}

						// For the header part m_MainPart is the owning table, so handlers attached
						// to the main table also see header cells.
						if (m_MainPart != null)
						{
							if (m_MainPart.BeforeCellDraw != null)
							{
								var cellBounds = new PdfVisualRectangle(left, top, cellWidth, cellHeight);
								m_MainPart.BeforeCellDraw(this, new PdfFlowTableCellDrawEventArgs(p, cell) { CellBounds = cellBounds });
							}
						}

						cell.RegisterComponent(page, colIndex, left, top, cellWidth, cellHeight);

						if (AfterCellDraw != null)
						{
							// calculate outer bounds of a cell region
							var cellBounds = new PdfVisualRectangle(left, top, cellWidth, cellHeight);
							AfterCellDraw(this, new PdfFlowTableCellDrawEventArgs(p, cell) { CellBounds = cellBounds });
						}

						if (m_MainPart != null)
						{
							if (m_MainPart.AfterCellDraw != null)
							{
								var cellBounds = new PdfVisualRectangle(left, top, cellWidth, cellHeight);
								m_MainPart.AfterCellDraw(this, new PdfFlowTableCellDrawEventArgs(p, cell) { CellBounds = cellBounds });
							}
						}
					}
					// The x position moves by one column even when no cell is drawn, so columns
					// stay aligned under spans.
					left += m_ColumnsWidths[colIndex];
				}

				top += rowHeight;
			}

			OnAfterContentDraw((page as PdfPageGraphics).SplitMenu as PdfPage, boundaries);
		}

		/// <summary>
		/// Builds a map of row by column with one byte per grid position: Free, Occupied by a span,
		/// or RealCell for the top-left position of a span. Cell index j counts only positions that
		/// are not Occupied, so cells after a span move right.
		/// </summary>
		void BuildCellMap()
		{
			m_AllocationInfo.Clear();

			m_CellMap = new List<byte[]>();

			int i;
			for (i = 0; i < m_Rows.Count; i++)
				m_CellMap.Add(new byte[m_Columns.Length]);

			bool isAllocationConflict = false;
			for (i = 0; i < m_Rows.Count; i++)
			{
				PdfFlowTableRow r = m_Rows[i];
				for (int j = 0; j < r.Cells.Count; j++)
				{
					PdfFlowTableCell c = r.Cells[j];

					if (c.ColSpan > 1 || c.RowSpan > 1)
					{
						int realColIndex = -1;
						int cellIndex = -1;

						for (int d = 0; d < m_Columns.Length; d++)
						{
							if (m_CellMap[i][d] != (byte)CellAlloc.Occupied)
							{
								cellIndex++;
								if (cellIndex == j)
								{
									realColIndex = d;
									break;
								}
							}
						}

						if (realColIndex >= 0)
						{
							// Spans are clipped to the grid; for example RowSpan 3 starting at the
							// last row covers only that one row and is then not treated as a span.
							int rowCount = Math.Min(m_Rows.Count, i + (int)c.RowSpan);
							int colCount = Math.Min(m_Columns.Length, realColIndex + (int)c.ColSpan);

							if (rowCount - i > 1 || colCount - realColIndex > 1)
							{
								// there is a row or column span

								// check to see is it clear
								int alloc = i;
								// Once a conflict is found the flag is never cleared, so this span
								// and every later span in the table are ignored.
								for (; alloc < rowCount && !isAllocationConflict; alloc++)
								{
									int alloc2 = realColIndex;
									for (; alloc2 < colCount && !isAllocationConflict; alloc2++)
									{
										isAllocationConflict = m_CellMap[alloc][alloc2] != (byte)CellAlloc.Free;
									}
								}

								if (!isAllocationConflict)
								{
									// allocate used cells as occupied
									alloc = i;
									for (; alloc < rowCount; alloc++)
									{
										int alloc2 = realColIndex;
										for (; alloc2 < colCount; alloc2++)
										{
											m_CellMap[alloc][alloc2] = (byte)CellAlloc.Occupied;
										}
									}

									m_CellMap[i][realColIndex] = (byte)CellAlloc.RealCell;
									var cellInfo = new TableCellAllocationInfo();
									cellInfo.Cell = c;
									cellInfo.RowIndex = i;
									cellInfo.ColumnIndex = realColIndex;
									cellInfo.RowCount = rowCount - i;
									cellInfo.ColCount = colCount - realColIndex;
									m_AllocationInfo[c] = cellInfo;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fixed-width columns are placed first, then percentage columns take their share of the
		/// full available width, and columns of width 0 share what is left. Example: width 500 with
		/// columns 100pt, 50% and 0 gives 100, 250 and 150.
		/// </summary>
		double FixColWidthPoints(double tableWidth)
		{
			// convert all column to points

			double colPtWidth = 0.0d;

			int zeroWidthCols = 0;

			for (int i = 0; i < m_Columns.Length; i++)
			{
				if (!m_Columns[i].WidthIsRelativeToTable)
				{
					// points, fix it
					m_ColumnsWidths[i] = m_Columns[i].Width;
					colPtWidth += m_ColumnsWidths[i];
				}

				if (m_Columns[i].Width == 0)
					zeroWidthCols++;
			}

			if (colPtWidth > tableWidth)
				throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");

			double totalColWidth = colPtWidth;

			// now resolve cols with % width
			for (int i = 0; i < m_Columns.Length; i++)
			{
				if (m_Columns[i].WidthIsRelativeToTable)
				{
					m_ColumnsWidths[i] = ((tableWidth * (m_Columns[i].Width)) / 100.0);
					totalColWidth += m_ColumnsWidths[i];
				}
			}

			// A 0.1 point tolerance absorbs rounding, such as three columns of 33.333 percent.
			if ((totalColWidth - tableWidth) > 0.1)
				throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");

			// fix zero width cols if any
			if (zeroWidthCols > 0)
			{
				double restColWidth = (tableWidth - totalColWidth) / zeroWidthCols;

				for (int i = 0; i < m_Columns.Length; i++)
				{
					if (m_Columns[i].Width == 0)
						m_ColumnsWidths[i] = restColWidth;
				}
			}

			return totalColWidth;
		}

		/// <summary>
		/// Row height is the largest of MinHeight and the heights of its single-row cells. Spanning
		/// cells are left out here and then settled by adding any shortfall to the last row they
		/// cover.
		/// </summary>
		void GenerateCellMap(double availableHeight)
		{
			TableCellAllocationInfo cellInfo = null;

			int column;

			for (int i = m_StartRowIndex; i < m_SplitRows.Count; i++)
			{
				m_RowsHeights[i] = m_SplitRows[i].MinHeight;
			}

			for (int i = m_StartRowIndex; i < m_SplitRows.Count; i++)
			{
				double rowHeight = m_RowsHeights[i];

				double cellHeight;
				for (int j = 0; j < m_Columns.Length; j++)
				{
					PdfFlowTableCell c = GetCellAtPosition(i, j);
					if (c != null)
					{
						double itemWidth = 0;

						int lastColIndex = Math.Min(j + (int)c.ColSpan, m_Columns.Length);
						for (column = j; column < lastColIndex; column++)
						{
							itemWidth += m_ColumnsWidths[column];
						}

						cellHeight = c.DisableDisk(itemWidth);

						// row or col span
						if (m_AllocationInfo.TryGetValue(c, out cellInfo))
						{
							cellInfo.CellWidth = itemWidth;
							cellInfo.TotalHeight = 0;

							var lastRowIndex = Math.Min(i + (int)c.RowSpan, m_SplitRows.Count);
							for (column = i; column < lastRowIndex; column++)
							{
								cellInfo.TotalHeight += m_RowsHeights[column];
							}

							if (cellInfo.TotalHeight < cellHeight)
								cellInfo.TotalHeight = cellHeight;

							// if its a part of split for space calculation we can apply it once
							if (cellInfo.RowCount > 1)
								cellHeight = 0;
						}
					}
					else
						cellHeight = 0;

					if (cellHeight > rowHeight)
						rowHeight = cellHeight;
				}

				if (rowHeight > m_RowsHeights[i])
					m_RowsHeights[i] = rowHeight;
			}

			// check and fix for rows that have col span > 1 and are not fitting
			// in that cells that are too high we need to increase row height
			// but because those cells and others that have rowspan > 1 share 
			// the same row we need to find how much happened to be missing in 
			// row height and then rest of the rows that are not filled by cells
			// need to share that missing height (bear in mind that there cell
			// can also have row span > so for every case this is one puzzle. 
			// there are several ways to handle it, some approx and some exact
			// but really expensive on performance. becouse of that we need to 
			// sacrify some quality for performance.

			double totalHeight;
			foreach (var de in m_AllocationInfo)
			{
				cellInfo = de.Value;
				totalHeight = 0;

				// calculate current height so we can determine the already given height
				int i = cellInfo.RowIndex;
				for (; i < cellInfo.RowIndex + cellInfo.RowCount; i++)
				{
					totalHeight += m_RowsHeights[i];
				}

				if (cellInfo.TotalHeight < totalHeight)
					cellInfo.TotalHeight = totalHeight; // cell fits in the rows more than expected. not an issue
				else
					m_RowsHeights[cellInfo.RowIndex + cellInfo.RowCount - 1] += (cellInfo.TotalHeight - totalHeight);
			}
		}

		/// <summary>
		/// Cells that own a span are checked first. A position inside a span that is not its
		/// top-left corner yields null, so the row's cell list is indexed only by positions that
		/// are not Occupied.
		/// </summary>
		PdfFlowTableCell GetCellAtPosition(int rowIndex, int visibleColIndex)
		{
			PdfFlowTableCell cell = null;

			// Only the first span covering the position decides the result, so spans must never
			// overlap; BuildCellMap keeps this true.
			foreach (var kp in m_AllocationInfo)
			{
				if (rowIndex < kp.Value.RowIndex)
					continue;

				if (rowIndex >= (kp.Value.RowIndex + kp.Value.RowCount))
					continue;

				if (visibleColIndex < kp.Value.ColumnIndex)
					continue;

				if (visibleColIndex >= (kp.Value.ColumnIndex + kp.Value.ColCount))
					continue;

				if (rowIndex == kp.Value.RowIndex && visibleColIndex == kp.Value.ColumnIndex)
				{
					return kp.Key;
				}

				// this is not real cell
				return null;
			}

			if (rowIndex >= m_SplitRows.Count || visibleColIndex >= m_Columns.Length)
				return null;

			// find real col index
			int realIndex = -1;
			for (int i = 0; i <= visibleColIndex; i++)
			{
				if (m_CellMap[rowIndex][i] != (byte)CellAlloc.Occupied)
				{
					realIndex++;
				}
			}

			if (realIndex >= 0)
			{
				if (realIndex < m_SplitRows[rowIndex].Cells.Count)
				{
					cell = m_SplitRows[rowIndex].Cells[realIndex];
				}
			}

			return cell;
		}

		/// <summary>
		/// Maps a cell's index in its row to its grid column; -1 when no match is found.
		/// </summary>
		internal int CloneNode(PdfFlowTableCell c)
		{
			int col = -1;

			int rowIndex = m_SplitRows.IndexOf(c.Row);
			int colIndex = c.Row.Cells.IndexOf(c);

			for (int i = 0; i < m_Columns.Length; i++)
			{
				if (m_CellMap[rowIndex][i] == (byte)CellAlloc.RealCell ||
					 m_CellMap[rowIndex][i] == (byte)CellAlloc.Free)
				{
					col++;
				}

				if (col == colIndex)
					break;
			}

			if (col != colIndex)
				col = -1;

			return col;
		}

		/// <summary>
		/// Splits each single-row cell at availableHeight. Spanning cells go unchanged into the
		/// first part and are left to BuildPageSplitRow. When no cell splits, the row moves whole
		/// to the next page.
		/// </summary>
		internal PdfFlowTableRow[] BuildRowParts(PdfFlowTableRow r, double availableHeight)
		{
			PdfFlowTableRow partA = new PdfFlowTableRow();
			PdfFlowTableRow partB = new PdfFlowTableRow();

			partA.Background = partB.Background = r.Background;

			int rowIndex = r.Table.m_SplitRows.IndexOf(r);

			bool isSplit = false;
			PdfFlowTableCell[] itemParts = null;

			for (int colIndex = 0; colIndex < m_Columns.Length; colIndex++)
			{
				PdfFlowTableCell cell = GetCellAtPosition(rowIndex, colIndex);

				if (cell != null)
				{
					TableCellAllocationInfo cellInfo = null;

					double cellWidth = m_ColumnsWidths[colIndex];
					// row or col span
					if (m_AllocationInfo.TryGetValue(cell, out cellInfo))
					{
						cellWidth = cellInfo.CellWidth;
					}

					int itemIndex = m_SplitRows[rowIndex].Cells.IndexOf(cell);

					// Cells that own a span are not split here.
					if (r.Cells[itemIndex] != null && cellInfo == null)
						itemParts = r.Cells[itemIndex].DisconnectMenuItem(cellWidth, availableHeight);
					else
						itemParts = new PdfFlowTableCell[2];

					if (itemParts[0] != null)
						isSplit = isSplit || (!itemParts[0].AddDomain);

					if (cellInfo != null)
						itemParts[0] = cellInfo.Cell; // use existing part (that defines row and col span

					partA.Cells.Add(itemParts[0]);
					if (cellInfo == null)
						partB.Cells.Add(itemParts[1]);
				}
			}

			PdfFlowTableRow[] parts = new PdfFlowTableRow[2];

			if (isSplit)
			{
				parts[0] = partA;

				// The bottom border of the first part and the top border of the second part are
				// removed so no line is drawn at the page break.
				for (int i = 0; i < partA.Cells.Count; i++)
				{
					if (partA.Cells[i] != null)
					{
						if (partA.Cells[i].Borders != null)
						{
							if (partA.Cells[i].Borders.Bottom != null)
							{
								partA.Cells[i].Borders.Bottom = null;
								partA.Cells[i].Borders.IgnoreTableBottom = false;
							}
						}
					}
				}

				parts[1] = partB;

				for (int i = 0; i < partB.Cells.Count; i++)
				{
					if (partB.Cells[i] != null)
					{
						if (partB.Cells[i].Borders != null)
						{
							if (partB.Cells[i].Borders.Top != null)
							{
								partB.Cells[i].Borders.Top = null;
								partB.Cells[i].Borders.IgnoreTableTop = false;
							}
						}
					}
				}
			}
			else
			{
				parts[0] = null;
				parts[1] = r;


				for (int i = 0; i < r.Cells.Count; i++)
				{
					if (r.Cells[i] != null)
						r.Cells[i].Row = r;
				}
			}

			return parts;
		}

		/// <summary>
		/// Splits the spanning cells that cross rowIndex into a part that ends at this row and a
		/// part that continues from the next row, then replaces m_AllocationInfo with the new map.
		/// Row indexes after the split move down by one.
		/// </summary>
		bool BuildPageSplitRow(int rowIndex, bool isTableRowSplit, double availableHeight)
		{
			bool isSplit = isTableRowSplit;

			Dictionary<PdfFlowTableCell, TableCellAllocationInfo> spMap = new Dictionary<PdfFlowTableCell, TableCellAllocationInfo>();
			List<TableCellAllocationInfo> pMap = new List<TableCellAllocationInfo>();

			foreach (var kp in m_AllocationInfo)
			{
				var i = kp.Value;

				if (rowIndex >= i.RowIndex && rowIndex < (i.RowIndex + i.RowCount))
				{
					// cell is present in this row
					if (rowIndex == i.RowIndex + i.RowCount - 1)
					{
						if (rowIndex != i.RowIndex && !isTableRowSplit)
						{
							// cell ends in this row, it does not need to be split
							spMap[kp.Key] = i;
							continue;
						}
					}

					pMap.Add(i); // cell is a part of row split
					continue;
				}

				// cell is present in other rows
				if (i.RowIndex > rowIndex && isTableRowSplit)
					i.RowIndex++;

				spMap[kp.Key] = i;
			}

			// order the cells by column index
			pMap.Sort(new CellNameOrder());

			for (int i = 0; i < pMap.Count; i++)
			{
				var info = pMap[i];

				if (rowIndex >= info.RowIndex && rowIndex < (info.RowIndex + info.RowCount))
				{
					double splitHeight = 0;

					// attempt to split the row
					for (int j = info.RowIndex; j <= rowIndex; j++)
					{
						splitHeight += m_RowsHeights[j];
					}

					if (!isTableRowSplit && splitHeight > availableHeight)
						splitHeight = availableHeight;

					// attempt to resolve row height for the join page
					PdfFlowTableCell[] cellParts = info.Cell.DisconnectMenuItem(info.CellWidth, splitHeight);

					if (cellParts[0] == null || cellParts[0].AddDomain)
					{
						if (isTableRowSplit)
						{
							// Cells that cannot be split during a table row split are copied
							// whole.
							cellParts[0] = info.Cell.RemoveForm(); // possible infinite recursion
						}
						else
						{
							// convert to page split
							spMap[info.Cell] = info;
							continue;
						}
					}

					TableCellAllocationInfo partA = new TableCellAllocationInfo();
					partA.Cell = cellParts[0];
					partA.ColumnIndex = info.ColumnIndex;
					partA.ColCount = info.ColCount;
					partA.RowIndex = info.RowIndex;
					partA.RowCount = rowIndex - info.RowIndex + 1;
					partA.CellWidth = info.CellWidth;
					partA.TotalHeight = splitHeight;
					partA.Cell.ColSpan = (uint)partA.ColCount;
					partA.Cell.RowSpan = (uint)partA.RowCount;

					TableCellAllocationInfo partB = new TableCellAllocationInfo();
					partB.Cell = cellParts[1];
					partB.ColumnIndex = info.ColumnIndex;
					partB.ColCount = info.ColCount;
					partB.RowIndex = rowIndex + 1;
					partB.RowCount = info.RowCount - partA.RowCount;

					// A continuation part covers at least one row, because the next row holds it.
					if (isTableRowSplit || partB.RowCount == 0)
						partB.RowCount++; // it will be rendered as a part of a row

					partB.CellWidth = info.CellWidth;
					partB.TotalHeight = info.TotalHeight - splitHeight;

					partB.Cell.ColSpan = (uint)partB.ColCount;
					partB.Cell.RowSpan = (uint)partB.RowCount;

					spMap[cellParts[0]] = partA;
					spMap[cellParts[1]] = partB;


					if (!isTableRowSplit && !isSplit)
					{
						// create new row
						isSplit = true;
						m_RowsHeights[rowIndex] = splitHeight;

						AppendRowToBottomBorderPath(rowIndex);
						AppendHeightOfRow(rowIndex + 1, 0);

						m_SplitRows.Insert(rowIndex + 1, new PdfFlowTableRow());

						for (int j = 0; j < m_SplitRows[rowIndex].Cells.Count; j++)
						{
							if (!Object.ReferenceEquals(m_SplitRows[rowIndex].Cells[j], info.Cell))
								m_SplitRows[rowIndex + 1].Cells.Add(m_SplitRows[rowIndex].Cells[j]); // move all cells to next row
						}
					}

					// do modifications to second part of the row to reallocate the cell from FIRST to SECOND part
					ClaimFreeCell(rowIndex);

					byte[] map = m_CellMap[rowIndex + 1];
					int visibleCellIndex = -1;
					int realCellIndex = 0;
					for (int j = 0; j < map.Length; j++)
					{
						if (map[j] == (byte)CellAlloc.RealCell)
						{
							visibleCellIndex++;
							realCellIndex++;

							if (i == realCellIndex - 1)
							{
								while (visibleCellIndex > (m_SplitRows[rowIndex + 1].Cells.Count))
								{
									m_SplitRows[rowIndex + 1].Cells.Add(null);
								}

								m_SplitRows[rowIndex + 1].Cells.Insert(visibleCellIndex, partB.Cell);
							}
						}

						if (map[j] == (byte)CellAlloc.Free)
						{
							visibleCellIndex++;
						}
					}

					// modify allocation table, row part
					if (info.RowIndex == rowIndex)
					{
						// this is a start of row
						// just replace the cell
						int cellIndex = m_SplitRows[rowIndex].Cells.IndexOf(info.Cell);
						m_SplitRows[rowIndex].Cells[cellIndex] = partA.Cell;
					}
					else
					{
						// this is a split
						PdfFlowTableRow r = m_SplitRows[info.RowIndex].SplitMenu();
						int cellIndex = m_SplitRows[info.RowIndex].Cells.IndexOf(info.Cell);

						m_SplitRows[info.RowIndex] = r;

						r.Cells[cellIndex] = partA.Cell;
					}
				}
			}

			if (!isTableRowSplit && isSplit)
			{
				// update all rows indexes to new positions
				foreach (var kp in m_AllocationInfo)
				{
					if (kp.Value.RowIndex > rowIndex)
						kp.Value.RowIndex++;
				}
			}

			// replace the original map
			m_AllocationInfo = spMap;

			return isSplit;
		}

		void ClaimFreeCell(int rowIndex)
		{
			// in the next row, mark the first occupied cell that follows a free cell as a real cell
			byte[] map = m_CellMap[rowIndex + 1];
			bool canClaim = true;
			for (int i = 0; i < map.Length; i++)
			{
				if (map[i] == (byte)CellAlloc.RealCell)
					canClaim = false;

				if (map[i] == (byte)CellAlloc.Occupied && canClaim)
				{
					map[i] = (byte)CellAlloc.RealCell;
					canClaim = false;
				}

				if (map[i] == (byte)CellAlloc.Free)
					canClaim = true;
			}
		}

		/// <summary>
		/// Inserts a row height at position and shifts the rest down, so the arrays match
		/// m_SplitRows after an insert.
		/// </summary>
		void AppendHeightOfRow(int position, double height)
		{
			double[] rowsHeights = new double[m_RowsHeights.Length + 1];
			Array.Copy(m_RowsHeights, 0, rowsHeights, 0, position);
			Array.Copy(m_RowsHeights, position, rowsHeights, position + 1, m_RowsHeights.Length - position);
			rowsHeights[position] = height;
			m_RowsHeights = rowsHeights;
		}

		/// <summary>
		/// The new map row copies the row above, so spans keep their Occupied positions in the
		/// inserted row.
		/// </summary>
		void AppendRowToBottomBorderPath(int rowIndex)
		{
			byte[] row = new byte[m_Columns.Length];
			Array.Copy(m_CellMap[rowIndex], row, row.Length);
			m_CellMap.Insert(rowIndex + 1, row);
		}

		/// <summary>
		/// Header cells are tagged TH and body cells TD, each under its row's structure element.
		/// </summary>
		internal override void Join(PdfStructureElement destination)
		{
			if (structureElement == null)
			{
				structureElement = new PdfStructureElement("Table");
			}

			destination.AppendChild(structureElement);

			// header cells (TH)
			for (int rowIndex = 0; rowIndex < m_HeaderRows.Rows.Count; rowIndex++)
			{
				m_HeaderRows.Rows[rowIndex].DisposePane(structureElement);

				for (int colIndex = 0; colIndex < m_HeaderRows.Rows[rowIndex].Cells.Count; colIndex++)
				{
					if (m_HeaderRows.Rows[rowIndex].Cells[colIndex] != null)
					{
						m_HeaderRows.Rows[rowIndex].Cells[colIndex].PrintDockingPane(m_HeaderRows.Rows[rowIndex].StructureElement, new PdfStructureElement("TH"));
					}
				}
			}


			// cells (TD)
			for (int rowIndex = 0; rowIndex < m_Rows.Count; rowIndex++)
			{
				m_Rows[rowIndex].DisposePane(structureElement);

				for (int colIndex = 0; colIndex < m_Rows[rowIndex].Cells.Count; colIndex++)
				{
					if (m_Rows[rowIndex].Cells[colIndex] != null)
						m_Rows[rowIndex].Cells[colIndex].PrintDockingPane(m_Rows[rowIndex].StructureElement, new PdfStructureElement("TD"));
				}
			}
		}

		#region Cell allocation

		enum CellAlloc : byte
		{
			Free = 0,
			Occupied = 1,
			RealCell = 2
		}

		class TableCellAllocationInfo
		{
			internal PdfFlowTableCell Cell;
			internal int RowIndex;
			internal int ColumnIndex;
			internal int RowCount;
			internal int ColCount;
			internal double TotalHeight;
			internal double CellWidth;
		}

		/// <summary>
		/// Orders only by column index; spans that share a column are left in any order.
		/// </summary>
		class CellNameOrder : IComparer<TableCellAllocationInfo>
		{
			public int Compare(TableCellAllocationInfo x, TableCellAllocationInfo y)
			{
				if (x.ColumnIndex < y.ColumnIndex)
					return -1;

				if (x.ColumnIndex > y.ColumnIndex)
					return 1;

				return 0;
			}
		}

		#endregion


		private PdfFlowTableRowCollection m_SplitRows;
		protected PdfFlowTableContent()
		{
			m_Rows = new PdfFlowTableRowCollection(this);
			m_AllocationInfo = new Dictionary<PdfFlowTableCell, TableCellAllocationInfo>();

			// A default string cell with margin 1 lets CreateCell work before DefaultCell is set.
			m_DefaultCell = new PdfFlowTableStringCell();
			m_DefaultCell.InnerMargins = new PdfFlowContentMargins(1);

			m_PagesDone = 0;
			m_PageSplitsDone = 0;
		}

	}

}
