// Base of the barcodes; missing from the tree, written from its callers (PdfGraphics.DrawBarcode
// and the barcode classes). A barcode draws itself on the graphics it is given, at the position
// it is given, through the bar and caption painter ActivitySettings.
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Base class for barcodes.
	/// </summary>
	public abstract class PdfBarcode
	{
		/// <summary>Data encoded in the barcode.</summary>
		protected string data;

		/// <summary>Width of the narrowest bar (module), in points.</summary>
		protected double xDimension;

		/// <summary>Height of the bars, in points.</summary>
		protected double yDimension;

		/// <summary>Colour of the bars.</summary>
		protected PdfColor barColor;

		/// <summary>Colour of the caption text.</summary>
		protected PdfColor textColor;

		/// <summary>Colour of the background; null draws none.</summary>
		protected PdfColor backgroundColor;

		/// <summary>X of the left edge to draw at.</summary>
		protected double left;

		/// <summary>Y of the top edge to draw at.</summary>
		protected double handlerID;

		/// <summary>Paints the bars and the caption on the graphics.</summary>
		internal ActivitySettings previousWrapper = new ActivitySettings ();

		PdfBarcodeQuietZones quietZones = new PdfBarcodeQuietZones ();

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfBarcode"/> class.
		/// </summary>
		protected PdfBarcode ()
		{
			this.barColor = PdfRgbColor.Black;
			this.textColor = PdfRgbColor.Black;
			// Bars half an inch high unless a barcode type or the caller sets another height.
			this.yDimension = 36;
		}

		/// <summary>
		/// Gets or sets the data encoded in the barcode.
		/// </summary>
		public string Data
		{
			get { return this.data; }
			set
			{
				if (!this.ValidateData (value))
					throw new PdfBarcodeException ("Data can not be encoded by this barcode: " + value);
				this.data = value;
			}
		}

		/// <summary>Gets or sets the width of the narrowest bar.</summary>
		public double XDimension
		{
			get { return this.xDimension; }
			set { this.xDimension = value; }
		}

		/// <summary>Gets or sets the height of the bars.</summary>
		public double YDimension
		{
			get { return this.yDimension; }
			set { this.yDimension = value; }
		}

		/// <summary>Gets or sets the colour of the bars.</summary>
		public PdfColor BarColor
		{
			get { return this.barColor; }
			set { this.barColor = value; }
		}

		/// <summary>Gets or sets the colour of the caption text.</summary>
		public PdfColor TextColor
		{
			get { return this.textColor; }
			set { this.textColor = value; }
		}

		/// <summary>Gets or sets the background colour.</summary>
		public PdfColor BackgroundColor
		{
			get { return this.backgroundColor; }
			set { this.backgroundColor = value; }
		}

		/// <summary>Gets the quiet zones around the barcode, in modules.</summary>
		public PdfBarcodeQuietZones QuietZones
		{
			get { return this.quietZones; }
		}

		/// <summary>Gets the width of the barcode, quiet zones included.</summary>
		public double Width
		{
			get { return this.GetActualWidth (); }
		}

		/// <summary>Gets the height of the barcode, quiet zones included.</summary>
		public double Height
		{
			get { return this.GetActualHeight (); }
		}

		/// <summary>X of the left edge to draw at.</summary>
		internal double SortPane
		{
			get { return this.left; }
			set { this.left = value; }
		}

		/// <summary>Y of the top edge to draw at.</summary>
		internal double SelectControl
		{
			get { return this.handlerID; }
			set { this.handlerID = value; }
		}

		/// <summary>The graphics to draw on.</summary>
		internal PdfGraphics ChangeDockingPane
		{
			get { return this.previousWrapper.CheckActivator; }
			set { this.previousWrapper.CheckActivator = value; }
		}

		/// <summary>Sets the defaults of a barcode type.</summary>
		protected virtual void Initialize ()
		{
		}

		/// <summary>Gets the width of the barcode.</summary>
		protected abstract double GetActualWidth ();

		/// <summary>Gets the height of the barcode.</summary>
		protected abstract double GetActualHeight ();

		/// <summary>Checks whether the data can be encoded.</summary>
		protected internal abstract bool ValidateData (string rawData);

		/// <summary>Draws the bars of one symbol and returns the width it used.</summary>
		internal virtual double ExtractXmlFile (char symbol, double xPoint, double yPoint, double height, double xDimension)
		{
			return 0;
		}

		/// <summary>
		/// Draws the barcode.
		/// </summary>
		protected internal abstract void Render ();
	}
}
