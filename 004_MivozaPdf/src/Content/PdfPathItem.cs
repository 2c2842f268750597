/*
 * Holds one segment of a PDF path, a kind plus the points that kind needs, and renders it either
 * as readable text or as the content-stream operator that draws it. Both string methods choose
 * their output by type and read points by fixed index, so Points must hold at least as many points
 * as that kind uses: one for move and line, two for rectangle and the v and y curves, three for
 * the full curve.
 */
using System;
using System.Globalization;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents path item.
    /// </summary>
    public class PdfPathItem
    {
        internal PdfPathItem(PdfPathItemType type)
        {
            this._type = type;
        }

        /// <summary>
        /// Deep copy: every point is rebuilt from its X and Y, so moving points on the copy leaves
        /// the source path unchanged.
        /// </summary>
        internal PdfPathItem(PdfPathItem source)
        {
            this._type = source.Type;
            // A source with no points, such as a close-subpath item, keeps a null array in the
            // copy.
            if (source.Points != null)
            {
                this._points = new PdfPoint[source.Points.Length];
                for (int ind = 0; ind < this._points.Length; ind++)
                {
                    this._points[ind] = new PdfPoint(source.Points[ind].X, source.Points[ind].Y);
                }
            }
        }

        private PdfPathItemType _type;
        /// <summary>
        /// Gets path item type.
        /// </summary>
        public PdfPathItemType Type
        {
            get
            {
                return this._type;
            }
        }

        /// <summary>
        /// Callers read this array directly, so writing into it changes the item in place.
        /// </summary>
        private PdfPoint[] _points;
        /// <summary>
        /// Gets path item points. If the number of points = 1, then this is a point, if 2 - this is a line.
        /// </summary>
        public PdfPoint[] Points
        {
            get
            {
                return this._points;
            }
            internal set
            {
                this._points = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Mivoza.Pdf.Content.PdfPathItem"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="Mivoza.Pdf.Content.PdfPathItem"/>.
        /// </returns>
        public override string ToString()
        {
            // Stays null for any type not listed below.
            string resultString = null;

            switch (this._type)
            {
                case PdfPathItemType.MoveTo:
                    resultString = String.Format(CultureInfo.InvariantCulture, "Move to X: {0:0.######} Y: {1:0.######}", this._points[0].X, this._points[0].Y);
                    break;
                case PdfPathItemType.LineTo:
                    resultString = String.Format(CultureInfo.InvariantCulture, "Line to X: {0:0.######} Y: {1:0.######}", this._points[0].X, this._points[0].Y);
                    break;
                case PdfPathItemType.Rectangle:
                    // A rectangle keeps two opposite corners; width and height are their
                    // differences, e.g. corners (10, 20) and (40, 60) give W: 30 H: 40.
                    resultString = String.Format(CultureInfo.InvariantCulture, "Rectangle to X: {0:0.######} Y: {1:0.######} W: {2:0.######} H: {3:0.######}",
                        this._points[0].X, this._points[0].Y, this._points[1].X - this._points[0].X, this._points[1].Y - this._points[0].Y);
                    break;
                case PdfPathItemType.CCurveTo:
                    resultString = String.Format(CultureInfo.InvariantCulture, "Curve to X1: {0:0.######} Y1: {1:0.######} X2: {2:0.######} Y2: {3:0.######} X3: {4:0.######} Y3: {5:0.######}",
                        this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y, this._points[2].X, this._points[2].Y);
                    break;
                case PdfPathItemType.VCurveTo:
                    // Only two points are stored for this kind, so the text lists the second
                    // control point and the end point.
                    resultString = String.Format(CultureInfo.InvariantCulture, "Curve to X2: {0:0.######} Y2: {1:0.######} X3: {2:0.######} Y3: {3:0.######}",
                        this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y);
                    break;
                case PdfPathItemType.YCurveTo:
                    // Only two points are stored for this kind, so the text lists the first
                    // control point and the end point.
                    resultString = String.Format(CultureInfo.InvariantCulture, "Curve to X1: {0:0.######} Y1: {1:0.######} X3: {2:0.######} Y3: {3:0.######}",
                        this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y);
                    break;
                case PdfPathItemType.CloseSubpath:
                    resultString = "Close subpath";
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// Produces the PDF path operator for this item without a line ending; the caller appends
        /// separators.
        /// </summary>
        internal string ConvertToStringInstructions()
        {
            string resultString = null;

            switch (this._type)
            {
                case PdfPathItemType.MoveTo:
                    // InvariantCulture keeps the decimal point a dot in any locale, and 0.######
                    // writes at most six decimals with no trailing zeros, e.g. 12.5 becomes 12.5,
                    // not 12.500000.
                    resultString = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} m", this._points[0].X, this._points[0].Y);
                    break;
                case PdfPathItemType.LineTo:
                    resultString = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} l", this._points[0].X, this._points[0].Y);
                    break;
                case PdfPathItemType.Rectangle:
                    // The PDF re operator takes x, y, width, height, so the second corner is
                    // turned back into a size, e.g. corners (10, 20) and (40, 60) become 10 20 30
                    // 40 re.
                    resultString = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} re",
                        this._points[0].X, this._points[0].Y, this._points[1].X - this._points[0].X, this._points[1].Y - this._points[0].Y);
                    break;
                case PdfPathItemType.CCurveTo:
                    resultString = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.######} {5:0.######} c",
                        this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y, this._points[2].X, this._points[2].Y);
                    break;
                case PdfPathItemType.VCurveTo:
                    // The PDF v operator takes the current point as its first control point, so
                    // only the second control point and the end point are written.
                    resultString = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} v",
                        this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y);
                    break;
                case PdfPathItemType.YCurveTo:
                    // The PDF y operator uses the end point as its second control point, so only
                    // the first control point and the end point are written.
                    resultString = String.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} y",
                        this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y);
                    break;
                case PdfPathItemType.CloseSubpath:
                    // Closes the current subpath; it takes no operands.
                    resultString = "h";
                    break;
            }
            return resultString;
        }
    }
}
