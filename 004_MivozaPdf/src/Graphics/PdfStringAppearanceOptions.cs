namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represent custom appearance that uses a PdfPen and a PdfFont. 
	/// </summary>
	public class PdfStringAppearanceOptions
	{
		private PdfFont m_font;
		private PdfPen m_pen;
		private PdfBrush m_brush;

		/// <summary>
		/// Initializes a new instance of the PdfStringAppearanceOptions class with a black brush.
		/// </summary>
		public PdfStringAppearanceOptions()
		{
			m_font = null;
			m_pen = null;
			m_brush = new PdfBrush(new PdfRgbColor(0, 0, 0));
		}

		/// <summary>
		/// Initializes a new instance of the PdfStringAppearanceOptions class using the specified font, pen and brush.
		/// </summary>
		public PdfStringAppearanceOptions(PdfFont font, PdfPen pen, PdfBrush brush)
		{
			m_font = font;
			m_pen = pen;
			m_brush = brush;
		}

		/// <summary>
		/// Gets or sets the PdfFont that is used to form-field font.
		/// </summary>
		public PdfFont Font { get { return m_font; } set { m_font = value; } }

		/// <summary>
		/// Gets or sets the PdfPen that specifies the outline of the field text.
		/// </summary>
		public PdfPen Pen { get { return m_pen; } set { m_pen = value; } }

		/// <summary>
		/// Gets or sets the PdfBrush that determines field text fill.
		/// </summary>
		public PdfBrush Brush { get { return m_brush; } set { m_brush = value; } }
	}
}
