/*
 * Describes a path taken from a content stream: its ordered items, pen, brush, fill mode and
 * clipping flag, all set internally after construction. The bounds getter scans every item point
 * for the extreme coordinates and widens them by half the pen width, and the two string methods
 * walk the same items in order, one as readable lines and one as content-stream operators.
 */
using System;
using System.Text;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents the PDF file visual object that represents path.
    /// </summary>
    public class PdfPathVisualObject : PdfVisualObject
    {
        internal PdfPathVisualObject(PdfContentStreamContainer owner)
            : base(owner)
        {
        }
                                
        /// <summary>
        /// Item order is drawing order; both string methods emit items in this sequence.
        /// </summary>
        private PdfPathItemCollection path;
        /// <summary>
        /// Gets collection of path items.
        /// </summary>
        public PdfPathItemCollection PathItems
        {
            get
            {
                return this.path;
            }
            internal set
            {
                this.path = value;
            }
        }

        private PdfFillMode fillMode;
        /// <summary>
        /// Gets the fill mode.
        /// </summary>
        public PdfFillMode FillMode
        {
            get
            {
                return this.fillMode;
            }
            internal set
            {
                this.fillMode = value;
            }
        }

        private PdfPen pen;
        /// <summary>
        /// Gets the pen.
        /// </summary>
        public PdfPen Pen
        {
            get
            {
                return this.pen;
            }
            internal set
            {
                this.pen = value;
            }
        }

        private PdfBrush brush;
        /// <summary>
        /// Gets the brush.
        /// </summary>
        public PdfBrush Brush
        {
            get
            {
                return this.brush;
            }
            internal set
            {
                this.brush = value;
            }
        }

        private bool clipping;
        /// <summary>
        /// Gets the value which indicates if path is a clipping path.
        /// </summary>
        public bool IsClippingPath
        {
            get
            {
                return this.clipping;
            }
            internal set
            {
                this.clipping = value;
            }
        }

        /// <summary>
        /// Gets bounding rectangle for the visual object.
        /// </summary>
        public override PdfVisualRectangle VisualBounds
        {
            get
            {
                // Start at the opposite extremes so the first real point replaces them. Here top
                // tracks the smallest X, left the smallest Y, rigth the largest X and bottom the
                // largest Y.
                double top = Double.MaxValue;
                double left = Double.MaxValue;
                double rigth = Double.MinValue;
                double bottom = Double.MinValue;

                // An empty path, or one whose only item has no points, collapses to a zero-sized
                // box at the origin.
                if (path.Count == 0 || (path.Count == 1 && path[0].Points == null))
                {
                    double m = 0;
                    bottom = m;
                    rigth = m;
                    left = m;
                    top = m;
                }
                else
                {
                    for (int ind = 0; ind < path.Count; ind++)
                    {
                        PdfPoint[] points = path[ind].Points;
                        // Items without points, such as close-subpath, add nothing to the
                        // extremes.
                        if (points != null)
                        {
                            for (int ind2 = 0; ind2 < points.Length; ind2++)
                            {
                                if (top > points[ind2].X)
                                {
                                    top = points[ind2].X;
                                }
                                if (left > points[ind2].Y)
                                {
                                    left = points[ind2].Y;
                                }
                                if (rigth < points[ind2].X)
                                {
                                    rigth = points[ind2].X;
                                }
                                if (bottom < points[ind2].Y)
                                {
                                    bottom = points[ind2].Y;
                                }
                            }
                        }
                    }
                }

                // A stroke extends half its width on each side of the path, so the box grows by
                // that much in every direction. Example: points (10, 20) and (30, 50) with pen
                // width 2 give extremes 9, 19, 31, 51.
                if (this.pen != null)
                {
                    top -= this.pen.Width / 2;
                    left -= this.pen.Width / 2;
                    rigth += this.pen.Width / 2;
                    bottom += this.pen.Width / 2;
                }

                // Passes smallest X, smallest Y, then the X and Y spans; the example above yields
                // (9, 19, 22, 32).
                return new PdfVisualRectangle(top, left, rigth - top, bottom - left);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Mivoza.Pdf.Content.PdfPathVisualObject"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="Mivoza.Pdf.Content.PdfPathVisualObject"/>.
        /// </returns>
        public override string ToString()
        {
            StringBuilder resultString = new StringBuilder();

            for (int ind = 0; ind < path.Count; ind++)
            {
                // Each item goes on its own line ending in CR LF.
                resultString.Append(path[ind].ToString() + "\r\n");
            }

            return resultString.ToString();
        }

        internal string ConvertToStringInstructions()
        {
            StringBuilder resultString = new StringBuilder();

            for (int ind = 0; ind < path.Count; ind++)
            {
                // One operator per line, so the result can be placed into a content stream as it
                // stands.
                resultString.Append(path[ind].ConvertToStringInstructions() + "\r\n");
            }

            return resultString.ToString();
        }
    }
}
