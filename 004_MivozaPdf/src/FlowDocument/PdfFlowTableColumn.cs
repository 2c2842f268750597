namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents a column in a <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTable"/>.
	/// </summary>
	public class PdfFlowTableColumn
	{
		private double width;
		/// <summary>
		/// When true, width is a percentage of the table width; for example 25 on a 400-wide table
		/// would give 100.
		/// </summary>
		private bool widthIsRelativeToTable;
		private Mivoza.Pdf.Graphics.PdfGraphicAlign horizontalAlign;
		private Mivoza.Pdf.Graphics.PdfGraphicAlign verticalAlign;
		private Mivoza.Pdf.Graphics.PdfBrush background;

		/// <summary>
		/// Creates a new instance of PdfFlowTableColumn.
		/// </summary>
		public PdfFlowTableColumn() : this(0)
		{
		}

		/// <summary>
		/// Creates a new instance of PdfFlowTableColumn.
		/// </summary>
		/// <param name="source">Source object to copy.</param>
		public PdfFlowTableColumn(PdfFlowTableColumn source)
		{
			// Brush is shared by reference, not duplicated.
			this.width = source.width;
			this.widthIsRelativeToTable = source.widthIsRelativeToTable;
			this.horizontalAlign = source.horizontalAlign;
			this.verticalAlign = source.verticalAlign;
			this.background = source.background;
		}

		/// <summary>
		/// Creates a new instance of PdfFlowTableColumn.
		/// </summary>
		/// <param name="width">The width of the column.</param>
		public PdfFlowTableColumn(double width) : this(width, false)
		{
		}

		/// <summary>
		/// Creates a new instance of PdfFlowTableColumn.
		/// </summary>
		/// <param name="width">The width of the column.</param>
		/// <param name="widthIsRelativeToTable">Indicates whether width represents value or percentage relational to the table width.</param>
		public PdfFlowTableColumn(double width, bool widthIsRelativeToTable) : this(width, Mivoza.Pdf.Graphics.PdfGraphicAlign.Near, Mivoza.Pdf.Graphics.PdfGraphicAlign.Near, null)
		{
			// Set after the chained constructor, which always resets it to false.
			this.widthIsRelativeToTable = widthIsRelativeToTable;
		}

		/// <summary>
		/// Creates a new instance of PdfFlowTableColumn.
		/// </summary>
		/// <param name="width">The width of the column.</param>
		/// <param name="horizontalAlign">The horizontal alignment of the column.</param>
		/// <param name="verticalAlign">The vertical alignment of the column.</param>
		/// <param name="background">The background of the column.</param>
		public PdfFlowTableColumn(double width, Mivoza.Pdf.Graphics.PdfGraphicAlign horizontalAlign, Mivoza.Pdf.Graphics.PdfGraphicAlign verticalAlign, Mivoza.Pdf.Graphics.PdfBrush background)
		{
			this.width = width;
			// Absolute width unless a caller overrides it afterwards.
			this.widthIsRelativeToTable = false;
			this.horizontalAlign = horizontalAlign;
			this.verticalAlign = verticalAlign;
			this.background = background;
		}

		/// <summary>
		/// Gets or sets a value that specifies the width of a column.
		/// </summary>
		public double Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether width represents percentage relational to the table width.
		/// </summary>
		public bool WidthIsRelativeToTable
		{
			get { return widthIsRelativeToTable; }
			set { widthIsRelativeToTable = value; }
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the column.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfGraphicAlign HorizontalAlign
		{
			get { return horizontalAlign; }
			set { horizontalAlign = value; }
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the column.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfGraphicAlign VerticalAlign
		{
			get { return verticalAlign; }
			set { verticalAlign = value; }
		}

		/// <summary>
		/// Gets or sets a brush to use when filling the background of the column.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfBrush Background
		{
			get { return background; }
			set { background = value; }
		}
	}
}
