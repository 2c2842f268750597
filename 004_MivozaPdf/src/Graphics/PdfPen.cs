using System;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines an object used to draw lines and curves.
	/// </summary>
	public class PdfPen
	{
		/// <summary>
		/// Color of the pen.
		/// </summary>
		protected PdfColor color;
		private double m_width;
		private PdfLineJoin m_lineJoin;
		private PdfLineCap m_lineCap;
		private double m_dashOffset;
		private double[] m_dashPattern;

		/// <summary>
		/// Initializes a new instance of a PdfPen class based on a PdfColor and specified width.
		/// </summary>
		public PdfPen(PdfColor color, double width)
		{
			// Set through the virtual property, so a derived class's color validation runs during
			// construction.
			Color = color;
			Width = width;
			LineJoin = PdfLineJoin.Miter;
			LineCap = PdfLineCap.Flat;
			DashOffset = 0;
			// Null dash pattern means solid line and also resets DashOffset to 0.
			DashPattern = null;
		}

		/// <summary>
		/// Initializes a new instance of the PdfPen class with a width of 1.
		/// </summary>
        public PdfPen() : this(new PdfRgbColor(), 1)
        {
        }

		/// <summary>
		/// Initializes a new instance of the PdfPen class with the specified PdfPen.
		/// </summary>
		public PdfPen(PdfPen pen)
		{
			if (pen == null)
				throw new ArgumentNullException("pen");
			// The base pen rejects pattern colors, so copying a pattern pen's state into it is
			// refused.
			if (pen is PdfPatternPen)
				throw new ArgumentException("A pen cannot created from a pattern pen.");
			if (pen.Color != null)
				color = pen.Color.Copy();
			m_width = pen.Width;
			m_lineJoin = pen.LineJoin;
			m_lineCap = pen.LineCap;
			// The dash array is cloned so later changes to the source pen's array do not affect
			// this pen.
			if (pen.DashPattern != null) m_dashPattern = (double[])pen.DashPattern.Clone();
			m_dashOffset = pen.DashOffset;
		}

		/// <summary>
		/// Gets or sets the PdfColor of the PdfPen.
		/// </summary>
		public virtual PdfColor Color 
        { 
            get 
            {  
                return color; 
            } 
            set 
            {
                // Null is accepted; pattern colors need PdfPatternPen.
                if (value is PdfPatternColor)
                    throw new ArgumentException("A pattern color can be used only with a pattern pen.");
                color = value; 
            } 
        }

		/// <summary>
		/// Gets or sets the width of the PdfPen. 
		/// </summary>
        public double Width 
        { 
            get
            { 
                return m_width; 
            } 
            set
            {
                m_width = value; 
            }
        }

		/// <summary>
		/// Gets or sets the PdfLineJoin that is used at the join between two lines drawn by this PdfPen.
		/// </summary>
        public PdfLineJoin LineJoin 
        {
            get
            { 
                return m_lineJoin; 
            } 
            set
            { 
                m_lineJoin = value; 
            } 
        }

		/// <summary>
		/// Gets or sets the PdfLineCap that is used at the ends of the lines drawn with this PdfPen.
		/// </summary>
        public PdfLineCap LineCap 
        {
            get
            { 
                return m_lineCap; 
            } 
            set
            {
                m_lineCap = value; 
            }
        }

		/// <summary>
		/// Gets or sets the distance in the line where the dash pattern should begin.
		/// </summary>
		public double DashOffset 
        {
            get
            { 
                return m_dashOffset; 
            } 
            set
            { 
                m_dashOffset = value; 
            } 
        }

		/// <summary>
		/// Gets or sets the line with pattern.
		/// </summary>
        public double[] DashPattern 
        {
            get
            { 
                return m_dashPattern; 
            } 
            set 
            { 
                m_dashPattern = value;
                // Clearing the pattern also clears the offset, so set DashPattern before
                // DashOffset.
                if (m_dashPattern == null)
                    m_dashOffset = 0;
            } 
        }
	}
}
