/*
 * Makes a pattern brush whose painted tile is a colored tiling pattern, built in the constructor
 * as a pattern color over a pattern color space over that pattern. Each time the style, hatch pen
 * or background brush changes, UpdateBrush redraws the tile's graphics: first the optional
 * background rectangle, then the hatch marks for the current style. Width and Height are not
 * stored here; they are read back from the tiling pattern. The style helpers either stroke lines
 * or outlines with the hatch pen, or fill shapes with a brush made from the pen's color.
 */
namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents hatch brush.
    /// </summary>
    public class PdfHatchBrush : PdfPatternBrush
    {
        /// <summary>
        /// Chooses which drawing helper UpdateBrush calls; the width and height constructor
        /// defaults it to Cross.
        /// </summary>
        private PdfHatchBrushStyle hatchStyle;
        
        /// <summary>
        /// A pen rather than a plain color: line and circle styles stroke with it, while
        /// checkerboard, diamond and disc styles use only its Color. When null, UpdateBrush draws
        /// no hatch marks.
        /// </summary>
        private PdfPen hatchColor;

        /// <summary>
        /// When null, no background rectangle is drawn and the gaps between hatch marks stay
        /// unpainted.
        /// </summary>
        private PdfBrush hatchBgColor;

        /// <summary>
        /// Initializes new instance of <see cref="PdfHatchBrush"/>.
        /// </summary>
        public PdfHatchBrush()
            : this(20, 20)
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="PdfHatchBrush"/>.
        /// </summary>
        /// <param name="style">Hatch style.</param>
        public PdfHatchBrush(PdfHatchBrushStyle style)
            : this()
        {
            // The chained constructor has already drawn the Cross tile; the setter redraws only
            // when this style differs from Cross.
            Style = style;
        }

        /// <summary>
        /// Initializes new instance of <see cref="PdfHatchBrush"/>.
        /// </summary>
        /// <param name="width">Pattern width.</param>
        /// <param name="height">Pattern height.</param>
        public PdfHatchBrush(double width, double height)
            : this(width, height, PdfHatchBrushStyle.Cross)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfHatchBrush" /> class.
        /// </summary>
        /// <param name="width">Tiling pattern width.</param>
        /// <param name="height">Tiling pattern height.</param>
        /// <param name="style">Hatch style.</param>
        public PdfHatchBrush(double width, double height, PdfHatchBrushStyle style)
            : base(new PdfPatternColor(new PdfPatternColorSpace(new PdfColoredTilingPattern(width, height))))
        {
            hatchStyle = style;
            hatchColor = new PdfPen(PdfRgbColor.Black, 1);
            hatchBgColor = null;
            // Runs last because it reads all three fields set above; the default pen is black with
            // width 1.
            UpdateBrush();
        }

        /// <summary>
        /// Gets or sets the style for this hatch brush.
        /// </summary>
        public PdfHatchBrushStyle Style
        {
            get
            {
                return hatchStyle;
            }

            set
            {
                // Redraws only on a real change, while the HatchColor and HatchBackgroundColor
                // setters redraw on every assignment.
                if (hatchStyle != value)
                {
                    hatchStyle = value;
                    UpdateBrush();
                }
            }
        }

        /// <summary>
        /// Gets or sets the pen used for hatch lines drawn by this <see cref="PdfBrush"/>.
        /// </summary>
        public PdfPen HatchColor
        {
            get
            {
                return hatchColor;
            }

            set
            {
                hatchColor = value;
                UpdateBrush();
            }
        }

        /// <summary>
        /// Gets or sets the brush used for the space between hatch lines drawn by this <see cref="PdfBrush"/>.
        /// </summary>
        public PdfBrush HatchBackgroundColor
        {
            get
            {
                return hatchBgColor;
            }

            set
            {
                hatchBgColor = value;
                UpdateBrush();
            }
        }

        /// <summary>
        /// Gets the width of the tiling pattern.
        /// </summary>
        public double Width
        {
            get
            {
                // The tile size comes from the colored tiling pattern created in the constructor.
                return ((color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Width;
            }
        }

        /// <summary>
        /// Gets the height of the tiling pattern.
        /// </summary>
        public double Height
        {
            get
            {
                return ((color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Height;
            }
        }

        private void UpdateBrush()
        {
            // Reads the size once, so every shape below is placed in tile units. With the default
            // 20 by 20 tile, SmallDisc draws at (5, 5) with size 10 by 10.
            double width = Width;
            double height = Height;
            PdfGraphics graph = ((color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Graphics;
            // These two calls on the pattern's graphics come before any drawing of the new tile.
            graph.BatchBuildConnection();
            graph.SplitMenu.DisconnectMenuItem();
            // The background is drawn before the hatch marks, so the marks lie on top of it.
            if (hatchBgColor != null)
            {
                graph.DrawRectangle(hatchBgColor, 0, 0, width, height);
            }

            if (hatchColor != null)
            {
                // A style with no matching case reaches the default branch, so only the background
                // is drawn.
                switch (hatchStyle)
                {
                    case PdfHatchBrushStyle.Cross:
                        {
                            HatchBrushStyleCross(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.DiagonalCross:
                        {
                            HatchBrushStyleDiagonalCross(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.ForwardDiagonal:
                        {
                            HatchBrushStyleForwardDiagonal(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.BackwardDiagonal:
                        {
                            HatchBrushStyleBackwardDiagonal(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.Horizontal:
                        {
                            HatchBrushStyleHorizontal(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.Vertical:
                        {
                            HatchBrushStyleVertical(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.CheckerBoard:
                        {
                            HatchBrushStyleCheckerBoard(graph, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.LargeDiamond:
                        {
                            HatchBrushStyleDiamond(graph, 0, 0, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.SmallDiamond:
                        {
                            // Small variants start a quarter of the tile in and take half its
                            // size, which centres them: a 20 by 20 tile gives a 10 by 10 box from
                            // (5, 5) to (15, 15).
                            HatchBrushStyleDiamond(graph, width / 4, height / 4, width / 2, height / 2);
                            break;
                        }

                    case PdfHatchBrushStyle.LargeDisc:
                        {
                            HatchBrushStyleDisc(graph, 0, 0, width, height);
                            break;
                        }

                    case PdfHatchBrushStyle.SmallDisc:
                        {
                            HatchBrushStyleDisc(graph, width / 4, height / 4, width / 2, height / 2);
                            break;
                        }

                    case PdfHatchBrushStyle.LargeCircle:
                        {
                            HatchBrushStyleCircle(graph, 0, 0, width, height);
                            break;
                        }
                    case PdfHatchBrushStyle.SmallCircle:
                        {
                            HatchBrushStyleCircle(graph, width / 4, height / 4, width / 2, height / 2);
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
        }

        private void HatchBrushStyleCross(PdfGraphics graph, double width, double height)
        {
            // One vertical and one horizontal line through the tile centre, at x = 10 and y = 10
            // for a 20 by 20 tile, so repeated tiles form a grid.
            graph.DrawLine(hatchColor, width / 2, 0, width / 2, height);
            graph.DrawLine(hatchColor, 0, height / 2, width, height / 2);
        }

        private void HatchBrushStyleDiagonalCross(PdfGraphics graph, double width, double height)
        {
            // Corner-to-corner lines; each one meets the matching line in the next tile at the
            // shared corner.
            graph.DrawLine(hatchColor, 0, 0, width, height);
            graph.DrawLine(hatchColor, 0, height, width, 0);
        }

        private void HatchBrushStyleForwardDiagonal(PdfGraphics graph, double width, double height)
        {
            // All three lines have the same slope. The middle one runs from (0, height) to (width,
            // 0). The outer two pass through the corners (0, 0) and (width, height), covering the
            // parts of the stroke near those corners that the middle line alone leaves out.
            graph.DrawLine(hatchColor, -width, height, width, -height);
            graph.DrawLine(hatchColor, 0, height, width, 0);
            graph.DrawLine(hatchColor, 0, 2 * height, 2 * width, 0);
        }

        private void HatchBrushStyleBackwardDiagonal(PdfGraphics graph, double width, double height)
        {
            // Mirror image of the forward diagonal. The middle line runs from (0, 0) to (width,
            // height), and the outer two pass through the corners (0, height) and (width, 0).
            graph.DrawLine(hatchColor, -width, 0, width, 2 * height);
            graph.DrawLine(hatchColor, 0, 0, width, height);
            graph.DrawLine(hatchColor, 0, -height, 2 * width, height);
        }

        private void HatchBrushStyleHorizontal(PdfGraphics graph, double width, double height)
        {
            // A single line at half height; repeated tiles give evenly spaced horizontal stripes.
            graph.DrawLine(hatchColor, 0, height / 2, width, height / 2);
        }

        private void HatchBrushStyleVertical(PdfGraphics graph, double width, double height)
        {
            graph.DrawLine(hatchColor, width / 2, 0, width / 2, height);
        }

        private void HatchBrushStyleCheckerBoard(PdfGraphics graph, double width, double height)
        {
            // Filled styles need a brush, so one is built from the pen's color. A pattern color is
            // wrapped in a pattern brush and any other color in a plain brush.
            PdfBrush brush = null;
            PdfPatternColor patternHatchColor = hatchColor.Color as PdfPatternColor;
            if (patternHatchColor != null)
            {
                brush = new PdfPatternBrush(patternHatchColor);
            }
            else
            {
                brush = new PdfBrush(hatchColor.Color);
            }

            // Fills two diagonally opposite quarter squares, from (0, 0) and from (width / 2,
            // height / 2). Repeated tiles then alternate filled and empty squares, 10 by 10 each
            // for a 20 by 20 tile.
            graph.DrawRectangle(brush, 0, 0, width / 2, height / 2);
            graph.DrawRectangle(brush, width / 2, height / 2, width / 2, height / 2);
        }

        private void HatchBrushStyleDiamond(PdfGraphics graph, double x, double y, double width, double height)
        {
            PdfBrush brush = null;
            PdfPatternColor patternHatchColor = hatchColor.Color as PdfPatternColor;
            if (patternHatchColor != null)
            {
                brush = new PdfPatternBrush(patternHatchColor);
            }
            else
            {
                brush = new PdfBrush(hatchColor.Color);
            }

            // The four vertices are the midpoints of the box edges. For LargeDiamond on a 20 by 20
            // tile they are (0, 10), (10, 0), (20, 10) and (10, 20).
            PdfPath path = new PdfPath();
            path.StartSubpath(x, y + (height / 2));
            path.AddLineTo(x + (width / 2), y);
            path.AddLineTo(x + width, y + (height / 2));
            path.AddLineTo(x + (width / 2), y + height);
            path.CloseSubpath();
            graph.DrawPath(brush, path);
        }

        private void HatchBrushStyleDisc(PdfGraphics graph, double x, double y, double width, double height)
        {
            PdfBrush brush = null;
            PdfPatternColor patternHatchColor = hatchColor.Color as PdfPatternColor;
            if (patternHatchColor != null)
            {
                brush = new PdfPatternBrush(patternHatchColor);
            }
            else
            {
                brush = new PdfBrush(hatchColor.Color);
            }

            // Fills the ellipse set in the given box; it is a circle only when the box is square.
            graph.DrawEllipse(brush, x, y, width, height);
        }

        private void HatchBrushStyleCircle(PdfGraphics graph, double x, double y, double width, double height)
        {
            // Unlike the disc, this strokes only the outline with the hatch pen, so the pen's
            // width and color apply.
            graph.DrawEllipse(hatchColor, x, y, width, height);
        }
    }
}
