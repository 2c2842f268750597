using System;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents default page settings for new pages created by PdfFlowDocument.
    /// </summary>
    public class PdfFlowPageDefaults
    {
        double m_Width;
        double m_Height;
        int m_Rotation;
        PdfFlowContentMargins m_Margins;

        /// <summary>
        /// Creates new instance of <see cref="PdfFlowPageDefaults"/> class. Default size is US Letter with 0.5 inch margins (612x792 points).
        /// </summary>
        public PdfFlowPageDefaults()
            : this(612.0, 792.0)
        {
        }

        /// <summary>
        /// Creates new instance of <see cref="PdfFlowPageDefaults"/> class.
        /// </summary>
        /// <param name="width">The page width.</param>
        /// <param name="height">The page height.</param>
        public PdfFlowPageDefaults(double width, double height)
        {
            m_Width = width;
            m_Height = height;

            m_Rotation = 0;
            // Each side gets 36 points, which is half an inch at 72 points per inch.
            m_Margins = new PdfFlowContentMargins(36);
        }

        /// <summary>
        /// Creates new instance of <see cref="PdfFlowPageDefaults"/> class initialized from another instance of class.
        /// </summary>
        /// <param name="source">Objects to get values from.</param>
        public PdfFlowPageDefaults(PdfFlowPageDefaults source)
        {
            m_Width = source.m_Width;
            m_Height = source.m_Height;
            m_Rotation = source.m_Rotation;
            // Margins are copied into a new instance, so changing the copy leaves the source's
            // margins unchanged.
            m_Margins = new PdfFlowContentMargins(source.m_Margins);
        }

        /// <summary>
        /// Gets or sets the page width in points between 3 and 14400. Default value is 612 points (US Letter). 
        /// </summary>
        public double Width
        {
            get { return m_Width; }
            // The documented 3 to 14400 range is not checked on set.
            set { m_Width = value; }
        }

        /// <summary>
        /// Gets or sets the page height in points between 3 and 14400. Default value is 792 points. 
        /// </summary>
        public double Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>
        /// Gets or sets page rotation angle. Allowed values are 0, 90, 180 and 270 degrees (0 is default value).
        /// </summary>
        public int Rotation
        {
            get { return m_Rotation; }
            set
            {
                // Only right-angle rotations are accepted; anything else throws and leaves the
                // current value unchanged.
                switch (value)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        m_Rotation = value; break;

                    default: throw new ArgumentOutOfRangeException("Rotation");
                }
            }
        }

        /// <summary>
        /// Gets content margins.
        /// </summary>
        public PdfFlowContentMargins Margins
        {
            get { return m_Margins; }
        }
    }
}
