using System;
using System.Collections.Generic;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF graphics interface.
    /// </summary>
    public class PdfGraphics
    {
        protected int mcidCount;
        protected PdfContentStreamContainer graphicsContainer;
        private PdfCosStream handler;
        protected Stack<PdfGraphicsState> graphicsState;

        /// <summary>
        /// Starts the state stack with a single entry. RestoreGraphicsState refuses to pop this
        /// bottom entry, so DisposePane always has a state to return.
        /// </summary>
        internal PdfGraphics(PdfContentStreamContainer handler)
        {
            graphicsContainer = handler;
            graphicsState = new Stack<PdfGraphicsState>();
            PdfGraphicsState state = new PdfGraphicsState();
            // The dash, cap and join values set here are not ones a caller would normally choose.
            // They are left as they stand.
            state.DashPhase = 99999999.0;
            state.DashPattern = new double[] { };
            state.LineCap = (PdfLineCap)99999;
            state.LineJoin = (PdfLineJoin)99999;
            // Marked-content identifiers are numbered from zero on each new surface.
            // BeginStructureElement increments the counter after each use.
            mcidCount = 0;
            graphicsState.Push(state);
            // The content stream starts empty, backed by an in-memory block stream.
            this.handler = new PdfCosStream();
            this.handler.InternalStream = new PdfBlockStream();
            this.handler.OpenPartition = true;
        }

        /// <summary>
        /// Exposes the next marked-content identifier. Setting it lets a later surface continue the
        /// numbering so identifiers on one page don't repeat.
        /// </summary>
        internal int SearchBuilder
        {
            get
            {
                return mcidCount;
            }
            set
            {
                mcidCount = value;
            }
        }

        internal PdfContentStreamContainer SplitMenu
        {
            get
            {
                return graphicsContainer;
            }
        }

        internal PdfCosStream RemoveIcon
        {
            get
            {
                return handler;
            }
            set
            {
                handler = value;
            }
        }

        /// <summary>
        /// The current graphics state is always the top of the stack. Every pen, brush and colour
        /// is applied through it.
        /// </summary>
        internal PdfGraphicsState DisposePane
        {
            get
            {
                return graphicsState.Peek();
            }
        }

        /// <summary>
        /// Resets contents of content stream.
        /// </summary>
        internal virtual void BatchBuildConnection()
        {
            // The filter is removed because the rewritten bytes start out uncompressed. A leftover
            // filter entry would make readers try to inflate plain text.
            handler[PdfNames.Filter] = null; // clear filter just in case
            if (handler.InternalStream != null)
            {
                handler.InternalStream.SetLength(0);
            }
            else
            {
                handler.InternalStream = new PdfBlockStream();
            }

            // Any saved states are dropped along with the content. Their matching save operators
            // were in the bytes that were just discarded.
            graphicsState.Clear();
            graphicsState.Push(new PdfGraphicsState());
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x1">Line start x.</param>
        /// <param name="y1">Line start y.</param>
        /// <param name="x2">Line end x.</param>
        /// <param name="y2">Line end y.</param>
        public void DrawLine(PdfPen pen, double x1, double y1, double x2, double y2)
        {
            // A null pen draws nothing and writes nothing. There is no brush variant for a line.
            if (pen != null)
            {
                // The pen must be applied before the path is built and stroked, since the stroke
                // uses whatever state is current when it is written.
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);

                // construct line
                FunctionEditor.CopyPciture(handler.InternalStream, x1, y1, x2, y2);

                // stroke
                FunctionEditor.DisableDisk(handler.InternalStream);
            }
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="pt1">Start of line.</param>
        /// <param name="pt2">End of line.</param>
        public void DrawLine(PdfPen pen, PdfPoint pt1, PdfPoint pt2) 
        {
            DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public void DrawRectangle(PdfPen pen, double x, double y, double width, double height)
        {
            DrawRectangle(pen, null, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawRectangle(PdfPen pen, double x, double y, double width, double height, double rotation)
        {
            DrawRectangle(pen, null, x, y, width, height, rotation);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height)
        {
            DrawRectangle((PdfPen)null, brush, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            DrawRectangle((PdfPen)null, brush, x, y, width, height, rotation);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
        {
            DrawRectangle(pen, brush, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            // With neither pen nor brush, nothing is emitted. Otherwise the pair picks the paint
            // step: both means fill and stroke, pen only means stroke, brush only means fill.
            if (pen != null || brush != null)
            {
                // Both calls are made even when one argument is null, so a caller's null pen or
                // brush must be accepted here.
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct rectangle
                FunctionEditor.BuildSymbol(handler.InternalStream, x, y, width, height, rotation);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    FunctionEditor.PrintDockingPane(handler.InternalStream);
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                }
            }
        }

        /// <summary>
        /// Draws a rounded rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="ellipseWidth">Ellipse width.</param>
        /// <param name="ellipseHeight">Ellipse height.</param>
        public void DrawRoundRectangle(PdfPen pen, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            DrawRoundRectangle(pen, null, x, y, width, height, ellipseWidth, ellipseHeight, 0.0);
        }

        /// <summary>
        /// Draws a rounded rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="ellipseWidth">Ellipse width.</param>
        /// <param name="ellipseHeight">Ellipse height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawRoundRectangle(PdfPen pen, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
        {
            DrawRoundRectangle(pen, null, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
        }

        /// <summary>
        /// Draws a rounded rectangle.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="ellipseWidth">Ellipse width.</param>
        /// <param name="ellipseHeight">Ellipse height.</param>
        public void DrawRoundRectangle(PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            DrawRoundRectangle(null, brush, x, y, width, height, ellipseWidth, ellipseHeight, 0.0);
        }

        /// <summary>
        /// Draws a rounded rectangle.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="ellipseWidth">Ellipse width.</param>
        /// <param name="ellipseHeight">Ellipse height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawRoundRectangle(PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
        {
            DrawRoundRectangle(null, brush, x, y, width, height, ellipseWidth, ellipseHeight, rotation);
        }

        /// <summary>
        /// Draws a rounded rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="ellipseWidth">Ellipse width.</param>
        /// <param name="ellipseHeight">Ellipse height.</param>
        public void DrawRoundRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight)
        {
            DrawRoundRectangle(pen, brush, x, y, width, height, ellipseWidth, ellipseHeight, 0.0);
        }

        /// <summary>
        /// Draws a rounded rectangle.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="ellipseWidth">Ellipse width.</param>
        /// <param name="ellipseHeight">Ellipse height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawRoundRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double ellipseWidth, double ellipseHeight, double rotation)
        {
            // Follows the same pen and brush rules as DrawRectangle. The rounded corners come from
            // ellipseWidth and ellipseHeight.
            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct rounded rectangle
                FunctionEditor.JoinPackage(handler.InternalStream, x, y, width, height, ellipseWidth, ellipseHeight, rotation);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    FunctionEditor.PrintDockingPane(handler.InternalStream);
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                }
            }
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="path">Graphics path.</param>
        public void DrawPath(PdfPen pen, PdfPath path)
        {
            DrawPath(pen, null, path, PdfFillMode.NonZeroWinding);
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="path">Graphics path.</param>
        public void DrawPath(PdfBrush brush, PdfPath path)
        {
            DrawPath(null, brush, path, PdfFillMode.NonZeroWinding);
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="path">Graphics path.</param>
        /// <param name="fillMode">Path fill mode.</param>
        public void DrawPath(PdfBrush brush, PdfPath path, PdfFillMode fillMode)
        {
            DrawPath(null, brush, path, fillMode);
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="path">Graphics path.</param>
        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path)
        {
            DrawPath(pen, brush, path, PdfFillMode.NonZeroWinding);
        }

        /// <summary>
        /// Draws a path.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="path">Graphics path.</param>
        /// <param name="fillMode">Path fill mode.</param>
        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path, PdfFillMode fillMode)
        {
            // Only the path is checked up front. Null pen and brush together are a silent no-op,
            // as in the other shapes.
            if (path == null)
            {
                throw new System.ArgumentNullException("path", "path cannot be null.");
            }

            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct path
                path.PathContent.WriteTo(handler.InternalStream);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    // The fill mode only matters when something is filled. A pen-only path is
                    // stroked the same way whatever fill mode is passed.
                    if (fillMode == PdfFillMode.NonZeroWinding)
                    {
                        FunctionEditor.PrintDockingPane(handler.InternalStream);
                    }
                    else
                    {
                        FunctionEditor.ListProcess(handler.InternalStream);
                    }
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    if (fillMode == PdfFillMode.NonZeroWinding)
                    {
                        FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                    }
                    else
                    {
                        FunctionEditor.RegisterComponent(handler.InternalStream);
                    }
                }
            }
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        public void DrawEllipse(PdfPen pen, double x, double y, double width, double height)
        {
            DrawEllipse(pen, null, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawEllipse(PdfPen pen, double x, double y, double width, double height, double rotation)
        {
            DrawEllipse(pen, null, x, y, width, height, rotation);
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        public void DrawEllipse(PdfBrush brush, double x, double y, double width, double height)
        {
            DrawEllipse(null, brush, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawEllipse(PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            DrawEllipse(null, brush, x, y, width, height, rotation);
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        public void DrawEllipse(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
        {
            DrawEllipse(pen, brush, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawEllipse(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            // Same pen and brush dispatch as the rectangle. Width and height describe the bounding
            // box of the ellipse.
            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct ellipse
                FunctionEditor.DisposeSymbol(handler.InternalStream, x, y, width, height, rotation);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    FunctionEditor.PrintDockingPane(handler.InternalStream);
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                }
            }
        }

        /// <summary>
        /// Draws an arc.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawArc(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawArc(pen, null, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws an arc.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawArc(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawArc(pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        /// <summary>
        /// Draws an arc.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawArc(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawArc(null, brush, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws an arc.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawArc(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawArc(null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        /// <summary>
        /// Draws an arc.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawArc(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawArc(pen, brush, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws an arc.
        /// </summary>
        /// <param name="pen">Pen</param>
        /// <param name="brush">Brush</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawArc(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct arc
                FunctionEditor.AllocateReference(handler.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 0);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    FunctionEditor.PrintDockingPane(handler.InternalStream);
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                }
            }
        }

        /// <summary>
        /// Draws a pie.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawPie(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawPie(pen, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws a pie.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawPie(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawPie(pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        /// <summary>
        /// Draws a pie.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawPie(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawPie(brush, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws a pie.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawPie(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawPie(null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        /// <summary>
        /// Draws a pie.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawPie(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawPie(pen, brush, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws a pie.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawPie(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct pie
                FunctionEditor.AllocateReference(handler.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 1);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    FunctionEditor.PrintDockingPane(handler.InternalStream);
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                }
            }
        }

        /// <summary>
        /// Draws a chord.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawChord(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawChord(pen, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws a chord.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawChord(PdfPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawChord(pen, null, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        /// <summary>
        /// Draws a chord.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawChord(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawChord(brush, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws a chord.
        /// </summary>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawChord(PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            DrawChord(null, brush, x, y, width, height, startAngle, sweepAngle, rotation);
        }

        /// <summary>
        /// Draws a chord.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        public void DrawChord(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
        {
            DrawChord(pen, brush, x, y, width, height, startAngle, sweepAngle, 0.0);
        }

        /// <summary>
        /// Draws a chord.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        /// <param name="startAngle">Angle offset to arc start in degrees.</param>
        /// <param name="sweepAngle">Arc sweep angle in degrees.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawChord(PdfPen pen, PdfBrush brush, double x, double y, double width, double height, double startAngle, double sweepAngle, double rotation)
        {
            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);

                // construct chord
                FunctionEditor.AllocateReference(handler.InternalStream, x, y, width, height, startAngle, sweepAngle, rotation, 2);

                // fill and/or stroke
                if (pen != null && brush != null)
                {
                    FunctionEditor.PrintDockingPane(handler.InternalStream);
                }
                else if (pen != null)
                {
                    FunctionEditor.DisableDisk(handler.InternalStream);
                }
                else
                {
                    FunctionEditor.DisconnectMenuItem(handler.InternalStream);
                }
            }
        }

        /// <summary>
        /// Draws a Bezier curve defined by four control points.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="pt1">Bezier start.</param>
        /// <param name="pt2">First Bezier control point.</param>
        /// <param name="pt3">Second Bezier control point.</param>
        /// <param name="pt4">Bezier end.</param>
        public void DrawBezier(PdfPen pen, PdfPoint pt1, PdfPoint pt2, PdfPoint pt3, PdfPoint pt4)
        {
            DrawBezier(pen, pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        /// <summary>
        /// Draws a Bezier curve defined by four control points.
        /// </summary>
        /// <param name="pen">Pen.</param>
        /// <param name="x1">Bezier start x.</param>
        /// <param name="y1">Bezier start y.</param>
        /// <param name="x2">First Bezier control point x.</param>
        /// <param name="y2">First Bezier control point y.</param>
        /// <param name="x3">Second Bezier control point x.</param>
        /// <param name="y3">Second Bezier control point y.</param>
        /// <param name="x4">Bezier end x.</param>
        /// <param name="y4">Bezier end y.</param>
        public void DrawBezier(PdfPen pen, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            // A Bezier curve is only ever stroked. A null pen draws nothing.
            if (pen != null)
            {
                DisposePane.CopyPciture(handler.InternalStream, pen, graphicsContainer);
                FunctionEditor.ExtractXmlFile(handler.InternalStream, x1, y1, x2, y2, x3, y3, x4, y4);
                FunctionEditor.DisableDisk(handler.InternalStream);
            }
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <returns>Size of drawn image.</returns>
        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height)
        {
            return DrawImage(image, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        /// <returns>Size of drawn image.</returns>
        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height, double rotation)
        {
            return DrawImage(image, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
        }

        /// <summary>
        /// Draws an image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        /// <param name="flipDirection">Direction to flip the image.</param>
        /// <returns>Size of drawn image.</returns>
        public PdfSize DrawImage(PdfImage image, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
        {
            // Both checks run before any resource is registered, so a rejected call leaves the
            // page unchanged.
            if (image == null)
            {
                throw new System.ArgumentNullException("image", "image cannot be null");
            }

            // Zero for both sides leaves no dimension to derive the other from. Zero on one side
            // only is allowed, and that side is computed from the aspect ratio.
            if (width == 0 && height == 0)
            {
                throw new System.ArgumentOutOfRangeException("Image width and image height cannot be both zero");
            }

            PdfSize size = new PdfSize(width, height);
            // The aspect ratio is taken from the image's logical size. For example, a 400 by 300
            // image gives a ratio of 1.333.
            double ratio = (double)image.LogicalWidth / (double)image.LogicalHeight;
            double heightFromWidth;

            // When both sides are negative, their absolute values form a box and the image is
            // fitted inside it with its aspect ratio kept. With a ratio of 1.333 and a -200 by
            // -100 box, height from width is 150, which is more than 100, so the width becomes
            // 133.3 and the height stays 100.
            if (width < 0 && height < 0)
            {
                width = -width;
                height = -height;
                size.Width = width;
                size.Height = height;

                heightFromWidth = width / ratio;
                if (heightFromWidth > height)
                {
                    width = height * ratio;
                    size.Width = width;
                }
                else
                {
                    height = heightFromWidth;
                    size.Height = height;
                }
            }
            else if (height <= 0)
            { // calculate height from width
                height = width / ratio;
                size.Height = height;
            }
            else if (width <= 0)
            { // calculate width from height
                width = height * ratio;
                size.Width = width;
            }

            // The image opens its own structure element only when that element has no children
            // yet. An element that already has content is left for the caller to open and close
            // around this call.
            bool se = false;
            if (image.StructureElement != null)
            {
                if (image.StructureElement.Children == null)
                {
                    BeginStructureElement(image.StructureElement);
                    se = true;
                }
            }

            // Only top-left images are placed directly. Any other orientation is wrapped in a form
            // XObject, which applies the correction, and then drawn through DrawFormXObject.
            if (image.Orientation == PdfImageOrientation.TopLeft)
            { // draw as is
                string imagename = graphicsContainer.AddDomain(image.SplitProject);

                // The vertical-flip flag sets the x factor and the horizontal-flip flag sets the y
                // factor. A set flag gives -1; otherwise the factor is 1.
                int xflip = ((flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip) ? -1 : 1;
                int yflip = ((flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip) ? -1 : 1;

                // The image is passed the final width and height as its scale, which assumes an
                // image XObject fills a one-by-one unit square.
                FunctionEditor.RegisterGroup(handler.InternalStream, imagename, x, y, width, height, rotation, width, height, xflip, yflip);
            }
            else
            { // fix orientation
                PdfFormXObject formXObject = new PdfFormXObject(image);
                DrawFormXObject(formXObject, x, y, width, height, rotation, flipDirection);
            }

            // Closes only the element this call opened, so the marked-content begin and end
            // operators stay balanced.
            if (se)
            {
                EndStructureElement();
            }

            // Returns the size after ratio fitting and sign normalisation, which can differ from
            // the width and height requested.
            return size;
        }

        /// <summary>
        /// Draws a stencil mask.
        /// </summary>
        /// <param name="stencilMask">Stencil mask.</param>
        /// <param name="brush">Brush used to fill stencil mask.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Stencil mask width.</param>
        /// <param name="height">Stencil mask height.</param>
        /// <returns>Actual size of stencil mask.</returns>
        public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height)
        {
            return DrawStencilMask(stencilMask, brush, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws a stencil mask.
        /// </summary>
        /// <param name="stencilMask">Stencil mask.</param>
        /// <param name="brush">Brush used to fill stencil mask.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Stencil mask width.</param>
        /// <param name="height">Stencil mask height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        /// <returns>Actual size of stencil mask.</returns>
        public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height, double rotation)
        {
            return DrawStencilMask(stencilMask, brush, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
        }

        /// <summary>
        /// Draws a stencil mask.
        /// </summary>
        /// <param name="stencilMask">Stencil mask.</param>
        /// <param name="brush">Brush used to fill stencil mask.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Stencil mask width.</param>
        /// <param name="height">Stencil mask height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        /// <param name="flipDirection">Direction to flip stencil mask.</param>
        /// <returns>Actual size of stencil mask.</returns>
        public PdfSize DrawStencilMask(PdfStencilMask stencilMask, PdfBrush brush, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
        {
            if (stencilMask == null)
            {
                throw new System.ArgumentNullException("stencilMask", "stencilMask cannot be null");
            }

            // A stencil mask paints only in the brush colour, so a brush without a colour is
            // rejected the same way as a null brush.
            if (brush == null || brush.Color == null)
            {
                throw new System.ArgumentNullException("brush", "brush cannot be null");
            }

            if (width == 0 && height == 0)
            {
                throw new System.ArgumentOutOfRangeException("Stencil mask width and stencil mask heigt cannot be both zero");
            }

            // The aspect ratio comes from the mask stream's own /Width and /Height entries. If
            // those entries are missing they default to 0.0.
            PdfCosStream container = stencilMask.ReduceTreeNode() as PdfCosStream;

            string imageName = graphicsContainer.AddDomain(container);

            double stencilMaskWidth = container.OpenMemory("/Width", 0.0);
            double stencilMaskHeight = container.OpenMemory("/Height", 0.0);

            PdfSize size = new PdfSize(width, height);
            double ratio = stencilMaskWidth / stencilMaskHeight;
            double heightFromWidth;

            // Uses the same sizing rules as DrawImage. Both sides negative fits the mask inside
            // the box, and a single zero or negative side is derived from the ratio.
            if (width < 0 && height < 0)
            {
                width = -width;
                height = -height;
                size.Width = width;
                size.Height = height;

                heightFromWidth = width / ratio;
                if (heightFromWidth > height)
                {
                    width = height * ratio;
                    size.Width = width;
                }
                else
                {
                    height = heightFromWidth;
                    size.Height = height;
                }
            }
            else if (height <= 0)
            { // calculate height from width
                height = width / ratio;
                size.Height = height;
            }
            else if (width <= 0)
            { // calculate width from height
                width = height * ratio;
                size.Width = width;
            }

            int xflip = ((flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip) ? -1 : 1;
            int yflip = ((flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip) ? -1 : 1;

            // The brush must be set before the mask is placed, because the mask is painted in the
            // current fill colour.
            DisposePane.CopyPciture(handler.InternalStream, brush, graphicsContainer);
            FunctionEditor.RegisterGroup(handler.InternalStream, imageName, x, y, width, height, rotation, width, height, xflip, yflip);

            return size;
        }

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="s">Text to draw.</param>
        /// <param name="font">Font.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of upper left corner.</param>
        /// <param name="y">Y-coordinate of upper left corner.</param>
        public void DrawString(string s, PdfFont font, PdfBrush brush, double x, double y)
        {
            DrawString(s, font, brush, x, y, null);
        }

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="s">Text to draw.</param>
        /// <param name="font">Font.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="x">X-coordinate of upper left corner.</param>
        /// <param name="y">Y-coordinate of upper left corner.</param>
        /// <param name="structureElement">Logical structure element that represents string.</param>
        public void DrawString(string s, PdfFont font, PdfBrush brush, double x, double y, Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            // Without a width in the layout options, this always goes down the single-line path.
            PdfStringAppearanceOptions ao = new PdfStringAppearanceOptions(font, null, brush);

            PdfStringLayoutOptions lo = new PdfStringLayoutOptions();
            lo.X = x;
            lo.Y = y;

            DrawString(s, ao, lo, structureElement);
        }

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="s">Text to draw.</param>
        /// <param name="font">Font.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="rectangle">String draw rectangle.</param>
        public void DrawString(string s, PdfFont font, PdfBrush brush, PdfVisualRectangle rectangle)
        {
            DrawString(s, font, brush, rectangle, null);
        }

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="s">Text to draw.</param>
        /// <param name="font">Font.</param>
        /// <param name="brush">Brush.</param>
        /// <param name="rectangle">String draw rectangle.</param>
        /// <param name="structureElement">Logical structure element that represents string.</param>
        public void DrawString(string s, PdfFont font, PdfBrush brush, PdfVisualRectangle rectangle, Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            // The rectangle's size is copied into the layout options. A positive width switches
            // the text to wrapped, multi-line output.
            if (rectangle == null)
            {
                throw new System.ArgumentNullException("rectangle");
            }

            PdfStringAppearanceOptions ao = new PdfStringAppearanceOptions(font, null, brush);

            PdfStringLayoutOptions lo = new PdfStringLayoutOptions();
            lo.X = rectangle.Left;
            lo.Y = rectangle.Top;
            lo.Width = rectangle.Width;
            lo.Height = rectangle.Height;

            DrawString(s, ao, lo, structureElement);
        }

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="s">Text to draw.</param>
        /// <param name="stringAppearanceOptions">String appearance options.</param>
        /// <param name="stringLayoutOptions">String layout options.</param>
        public void DrawString(string s, PdfStringAppearanceOptions stringAppearanceOptions, PdfStringLayoutOptions stringLayoutOptions)
        {
            DrawString(s, stringAppearanceOptions, stringLayoutOptions, null);
        }

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="s">Text to draw.</param>
        /// <param name="stringAppearanceOptions">String appearance options.</param>
        /// <param name="stringLayoutOptions">String layout options.</param>
        /// <param name="structureElement">Logical structure element that represents string.</param>
        public void DrawString(string s, PdfStringAppearanceOptions stringAppearanceOptions, PdfStringLayoutOptions stringLayoutOptions, Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            if (s == null)
            {
                throw new System.ArgumentNullException("s");
            }

            if (stringAppearanceOptions == null)
            {
                throw new System.ArgumentNullException("stringAppearanceOptions");
            }

            if (stringLayoutOptions == null)
            {
                throw new System.ArgumentNullException("stringlayoutOptions");
            }

            // A width of zero or less means no wrapping. The text is drawn as one line at X and Y,
            // and the layout height is not used.
            if (stringLayoutOptions.Width <= 0)
            {
                this.DrawSingleLineString(s, stringAppearanceOptions.Font, stringAppearanceOptions.Pen, stringAppearanceOptions.Brush, stringLayoutOptions.X, stringLayoutOptions.Y, stringLayoutOptions.Rotation, stringLayoutOptions.HorizontalAlign, stringLayoutOptions.VerticalAlign, structureElement);
            }
            else
            {   //  multi-line string output
                this.DrawMultiLineString(s, stringAppearanceOptions, stringLayoutOptions, structureElement);
            }
        }

        private void DrawSingleLineString(string text, PdfFont font, PdfPen pen, PdfBrush brush, double x, double y, double rotation, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            // A null font, null text or empty text returns before any operator is written, so
            // nothing is left half-emitted.
            if (font == null || text == null || text == "")
            {
                return;
            }

            if (pen != null || brush != null)
            {
                DisposePane.CopyPciture(this.handler.InternalStream, pen, graphicsContainer);
                DisposePane.CopyPciture(this.handler.InternalStream, brush, graphicsContainer);
            }

            // Registering the font gives the resource name that the text operators refer to.
            string fontName = graphicsContainer.RemoveAspect(font);

            // For a TrueType font, the glyphs in this text are recorded before encoding, and a
            // resolver attached to the font can swap in its OpenType data first.
            PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;
            if (trueTypeFont != null)
            {
                MenuItemResolver msRes = font.RegisterComponent[StubQueue.firstName] as MenuItemResolver;
                if (msRes != null)
                {
                    trueTypeFont.ToggleDatabase = msRes.BatchBuildWindow as Fonts.Otf.OtfFont;
                }

                trueTypeFont.SortComponent(text);
            }

            // A rendering mode of -1 means none was set. In that case the mode is chosen from
            // which of pen and brush are present.
            int trm = (int)font.TextRenderingMode;
            if (trm == -1)
            {
                trm = FormInfo.CheckActivator(pen, brush);
            }

            // The text is encoded before the position is adjusted for alignment. The position
            // adjustment needs only the text and font, not the encoded bytes.
            byte[] cmdArr = font.ExitImage(text, font.UpdateCondition);

            // Alignment moves x and y in place. The decorations below use the adjusted point, so
            // they follow the aligned text.
            FormInfo.ReduceTreeNode(text, font, horizontalAlign, verticalAlign, ref x, ref y, rotation);

            if (structureElement != null)
            {
                BeginStructureElement(structureElement);
            }

            FunctionEditor.AttachDirectory(this.handler.InternalStream, cmdArr, fontName, font.Size, trm, font.CharacterSpacing, x, y, rotation);

            if (structureElement != null)
            {
                EndStructureElement();
            }

            // Underline and strikethrough are drawn after the text element is closed. When the
            // text is tagged, they are marked as an artifact so they don't become part of its
            // structure.
            if (font.Underline || font.Strikethrough)
            {
                if (structureElement != null)
                {
                    BeginArtifactMarkedContent();
                }

                double low = font.RebuildPane("i");
                double lor = font.RebuildPane("m");

                // Line thickness comes from the glyph widths of "i" and "m". Equal widths point to
                // a fixed-pitch font, which uses a tenth of the width; otherwise a third is used.
                // For example, an "i" of 2.4 gives 0.8, and the pen below is 0.75 of that, so 0.6.
                double lineWidth = (low == lor) ? low / 10.0 : low / 3.0;

                PdfPen lineStrokePen = new PdfPen(brush.Color, lineWidth * 0.75);

                if (font.Underline)
                {
                    // The underline sits one line thickness below the baseline and spans the
                    // measured width of the whole text.
                    double startX = x;
                    double startY = y + lineWidth;
                    double endX = startX + font.RebuildPane(text);
                    double endY = y + lineWidth;
                    // Both ends are rotated about the text origin so the decoration follows
                    // rotated text.
                    FunctionEditor.GenerateEmulator(x, y, startX, startY, rotation, out startX, out startY);
                    FunctionEditor.GenerateEmulator(x, y, endX, endY, rotation, out endX, out endY);
                    DrawLine(lineStrokePen, startX, startY, endX, endY);
                }

                if (font.Strikethrough)
                {
                    double startX = x;
                    double endX = startX + font.RebuildPane(text);
                    double startY = y;
                    double endY = y;
                    // A strikethrough offset of zero means none is set. The line then goes at half
                    // of BatchBuildTemplate above the baseline, nudged down by the line thickness.
                    if (font.StrikethroughOffset == 0.0)
                    {
                        startY -= font.BatchBuildTemplate / 2.0;
                        startY += lineWidth;
                        endY -= font.BatchBuildTemplate / 2.0;
                        endY += lineWidth;
                    }
                    else
                    {
                        startY -= font.StrikethroughOffset;
                        endY -= font.StrikethroughOffset;
                    }

                    FunctionEditor.GenerateEmulator(x, y, startX, startY, rotation, out startX, out startY);
                    FunctionEditor.GenerateEmulator(x, y, endX, endY, rotation, out endX, out endY);
                    DrawLine(lineStrokePen, startX, startY, endX, endY);
                }

                if (structureElement != null)
                {
                    EndMarkedContent();
                }
            }
        }

        private void DrawMultiLineString(string text, PdfStringAppearanceOptions appearanceOptions, PdfStringLayoutOptions layoutOptions, Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            // Pen and brush are applied only when at least one of them carries a colour. Unlike
            // the single-line path, a colourless pen or brush is skipped here.
            if ((appearanceOptions.Pen != null && appearanceOptions.Pen.Color != null) || (appearanceOptions.Brush != null && appearanceOptions.Brush.Color != null))
            {
                DisposePane.CopyPciture(this.handler.InternalStream, appearanceOptions.Pen, graphicsContainer);
                DisposePane.CopyPciture(this.handler.InternalStream, appearanceOptions.Brush, graphicsContainer);
            }

            string fontName = graphicsContainer.RemoveAspect(appearanceOptions.Font);

            PdfTrueTypeFont trueTypeFont = appearanceOptions.Font as PdfTrueTypeFont;
            if (trueTypeFont != null)
            {
                MenuItemResolver msRes = appearanceOptions.Font.RegisterComponent[StubQueue.firstName] as MenuItemResolver;
                if (msRes != null)
                {
                    trueTypeFont.ToggleDatabase = msRes.BatchBuildWindow as Fonts.Otf.OtfFont;
                }

                trueTypeFont.SortComponent(text);
            }

            int trm = (int)appearanceOptions.Font.TextRenderingMode;
            if (trm == -1)
            {
                trm = FormInfo.CheckActivator(appearanceOptions.Pen, appearanceOptions.Brush);
            }

            // The text is broken into lines first. A second pass then produces the final lines and
            // the widest line width, which positions the text block.
            List<string> lines = FormInfo.SearchBuilder(text, appearanceOptions.Font, layoutOptions);

            double maxLineWidth = 0.0;
            lines = FormInfo.SplitMenu(lines, appearanceOptions, layoutOptions, out maxLineWidth);

            int ln_cnt = lines.Count;
            
            // An empty result writes nothing, not even the text object or the structure element.
            if (ln_cnt > 0)
            {
                double x = layoutOptions.X;
                double y = layoutOptions.Y;
                List<double> lineBounds = new List<double>();

                double lx = layoutOptions.X;
                double ly = layoutOptions.Y; // first line is positioned at y
                // The start point is adjusted once for the whole block using the widest line. Each
                // line is then offset from that start by its own alignment.
                FormInfo.BatchBuildConnection(ref lx, ref ly, 0.0, maxLineWidth, layoutOptions.Rotation);

                if (structureElement != null)
                {
                    BeginStructureElement(structureElement);
                }

                // The text-line operator moves relative to the start of the previous line. pllw
                // holds that line's x offset and pld its vertical step, and both are zero for the
                // first line.
                double pllw = 0.0;
                double pld = 0.0;
                // d tracks each line's vertical position for the decorations. It starts at the
                // widest line width, as passed to the start-point adjustment above.
                double d = maxLineWidth;

                FunctionEditor.ExtractTextFile(this.handler.InternalStream, trm, appearanceOptions.Font.CharacterSpacing, lx, ly, layoutOptions.Rotation);
                FunctionEditor.ConnectDevice(this.handler.InternalStream, fontName, appearanceOptions.Font.Size);

                for (int li = 0; li < ln_cnt; li++)
                {

                    // A trailing carriage return or line feed marks a hard break. Such a line is
                    // never justified.
                    bool newLine = lines[li].EndsWith("\r") || lines[li].EndsWith("\n");

                    // Trailing breaks and spaces are removed before measuring, so alignment
                    // ignores trailing blanks.
                    string line = lines[li].TrimEnd('\r', '\n', ' ');

                    double lineX = 0.0;
                    double lineWidth = appearanceOptions.Font.RebuildPane(line);

                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Left)
                    {
                        lineX = 0.0;
                    }

                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Center)
                    {
                        // Centring splits the leftover width evenly. For example, a 200-wide box
                        // and a 100-wide line give an offset of 50.
                        lineX = (layoutOptions.Width - lineWidth) / 2.0;
                    }

                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Right)
                    {
                        lineX = layoutOptions.Width - lineWidth;
                    }

                    // The move is relative to the previous line start. For example, with centred
                    // lines of width 100 and then 150 in a 200 box, the offsets are 50 and 25, so
                    // the second move is 25 - 50 = -25.
                    FunctionEditor.ExtractRegistry(this.handler.InternalStream, lineX - pllw, pld);

                    byte[] cmdArr = null;
                    // Justification stretches a line to the full width, except on hard-break lines
                    // and on the last line, which stay at their natural width.
                    if (layoutOptions.HorizontalAlign == PdfStringHorizontalAlign.Justified && !newLine && li != ln_cnt - 1)
                    {
                        cmdArr = appearanceOptions.Font.DisposeEmulator(line, layoutOptions.Width, appearanceOptions.Font.UpdateCondition);
                    }
                    else
                    {
                        cmdArr = appearanceOptions.Font.ExitImage(line, appearanceOptions.Font.UpdateCondition);
                    }

                    FunctionEditor.OpenMemory(this.handler.InternalStream, cmdArr);

                    // Each line adds three values to lineBounds: x, y and width. The decoration
                    // loop below steps through them three at a time.
                    lineBounds.Add(x + lineX);
                    lineBounds.Add(y + d);
                    lineBounds.Add(lineWidth);

                    // The step to the next line is the font value EnableToolbox plus the caller's
                    // spacing adjustment. It is stored negative because later lines move down.
                    pld = -(appearanceOptions.Font.EnableToolbox + layoutOptions.LineSpacingAdjustment); // move to next line
                    pllw = lineX;
                    d -= pld;
                }

                // The text object is closed before the structure element, matching the order they
                // were opened.
                FunctionEditor.ExtractCommand(this.handler.InternalStream);

                if (structureElement != null)
                {
                    EndStructureElement();
                }

                if (appearanceOptions.Font.Underline || appearanceOptions.Font.Strikethrough)
                {
                    if (structureElement != null)
                    {
                        BeginArtifactMarkedContent();
                    }

                    double low = appearanceOptions.Font.RebuildPane("i");
                    double lor = appearanceOptions.Font.RebuildPane("m");

                    double lineWidth = (low == lor) ? low / 10.0 : low / 3.0;

                    // Unlike the single-line path, this pen uses the full thickness rather than
                    // 0.75 of it.
                    PdfPen lineStrokePen = new PdfPen(appearanceOptions.Brush.Color, lineWidth);

                    for (int li = 0; li < lineBounds.Count; li += 3)
                    {
                        if (appearanceOptions.Font.Underline)
                        {
                            double startX = lineBounds[li];
                            double startY = lineBounds[li + 1] + lineWidth;
                            double endX = startX + lineBounds[li + 2];
                            double endY = lineBounds[li + 1] + lineWidth;
                            // The rotation is applied about the layout origin, not each line's
                            // start, so all lines turn as one block.
                            FunctionEditor.GenerateEmulator(x, y, startX, startY, layoutOptions.Rotation, out startX, out startY);
                            FunctionEditor.GenerateEmulator(x, y, endX, endY, layoutOptions.Rotation, out endX, out endY);
                            DrawLine(lineStrokePen, startX, startY, endX, endY);
                        }

                        if (appearanceOptions.Font.Strikethrough)
                        {
                            double startX = lineBounds[li];
                            double startY = lineBounds[li + 1] - appearanceOptions.Font.BatchBuildTemplate / 2.0;
                            double endX = startX + lineBounds[li + 2];
                            double endY = lineBounds[li + 1] - appearanceOptions.Font.BatchBuildTemplate / 2.0;
                            FunctionEditor.GenerateEmulator(x, y, startX, startY, layoutOptions.Rotation, out startX, out startY);
                            FunctionEditor.GenerateEmulator(x, y, endX, endY, layoutOptions.Rotation, out endX, out endY);
                            DrawLine(lineStrokePen, startX, startY, endX, endY);
                        }
                    }

                    if (structureElement != null)
                    {
                        EndMarkedContent();
                    }
                }
            }
        }

        /// <summary>
        /// Draws formatted content.
        /// </summary>
        /// <param name="formattedContent">Formatted content.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        public void DrawFormattedContent(Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent formattedContent, double x, double y)
        {
            DrawFormattedContent(formattedContent, x, y, 0.0);
        }

        /// <summary>
        /// Draws formatted content.
        /// </summary>
        /// <param name="formattedContent">Formatted content.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="rotation">Rotation in degrees</param>
        public void DrawFormattedContent(Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent formattedContent, double x, double y, double rotation)
        {
            this.DrawFormattedContent(formattedContent, x, y, 0.0, 0.0, rotation);
        }

        /// <summary>
        /// Draws formatted content.
        /// </summary>
        /// <param name="formattedContent">Formatted content.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Formatted content layout width.</param>
        /// <param name="height">Formatted content layout height.</param>
        public void DrawFormattedContent(Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent formattedContent, double x, double y, double width, double height)
        {
            DrawFormattedContent(formattedContent, x, y, width, height, 0.0);
        }

        /// <summary>
        /// Draws formatted content.
        /// </summary>
        /// <param name="formattedContent">Formatted content.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Formatted content layout width.</param>
        /// <param name="height">Formatted content layout height.</param>
        /// <param name="rotation">Rotation in degrees.</param>
        public void DrawFormattedContent(Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent formattedContent, double x, double y, double width, double height, double rotation)
        {
            if (formattedContent == null)
            {
                throw new ArgumentNullException("formattedContent");
            }

            // Negative sizes are rejected. A width of zero is passed on to the line breaker
            // unchanged.
            if (width < 0.0)
            {
                throw new ArgumentOutOfRangeException("width");
            }

            if (height < 0.0)
            {
                throw new ArgumentOutOfRangeException("height");
            }

            // A height of zero means no height limit, so an effectively unbounded height is used.
            if (height == 0)
            {
                height = 9999999.0;
            }
            
            DrawFormattedContentLines(formattedContent, x, y, width, height, rotation);
        }

        private void DrawFormattedContentLines(Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent content, double x, double y, double width, double height, double rotation)
        {
            // Lays the content out into lines for the given width. With no lines, nothing is
            // written, not even a save or restore.
            ContextSettings dl = content.SplitPackage(width);

            if (dl.Count <= 0)
            {
                return;
            }

            // The first line's value is used to move the origin down from the top edge to the
            // first baseline. The link annotations use the same value, so their boxes match the
            // text.
            double mll = dl[0].AddMethod;

            // The Resources and Font dictionaries are made sure to exist before any font is
            // registered in the loops below.
            PdfCosDictionary res = graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (res == null)
            {
                res = new PdfCosDictionary();
                graphicsContainer.ContentStreamContainer[PdfNames.Resources] = res;
            }

            PdfCosDictionary fontResources = res[PdfNames.Font] as PdfCosDictionary;

            if (fontResources == null)
            {
                fontResources = new PdfCosDictionary();
                res[PdfNames.Font] = fontResources;
            }

            // A copy of the current state is pushed together with the save operator. It is popped
            // after the matching restore, so the stack stays in step with the stream.
            PdfGraphicsState currentState = new PdfGraphicsState(this.DisposePane);
            graphicsState.Push(currentState);

            FunctionEditor.QuoteNode(this.handler.InternalStream);

            // The translate-and-rotate matrix is applied first. The shift to the first baseline
            // follows in the rotated space, so the content rotates about its top-left corner.
            PdfMatrix matrix = new PdfMatrix(1.0, 0.0, 0.0, 1.0, x, y);
            matrix.Rotate(rotation);
            FunctionEditor.BatchBuildTemplate(this.handler.InternalStream, matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
            FunctionEditor.BatchBuildTemplate(this.handler.InternalStream, 1.0, 0.0, 0.0, 1.0, 0.0, mll);

            // Returns how many of the laid-out lines fit in the height. All the passes below draw
            // only that many lines.
            int llor = content.SplitProject(height);

            // Backgrounds are painted before the text so the text appears on top. They are marked
            // as artifacts so they stay out of the tagged structure.
            BeginArtifactMarkedContent();
            this.DrawParagraphBackgrounds(dl, llor, width);
            this.DrawBlockBackgrounds(dl, llor);
            EndMarkedContent();

            if (content.StructureElement != null)
            {
                BeginStructureElement(content.StructureElement);
            }

            this.DrawFormattedText(dl, llor, content.RemoveIcon);

            if (content.StructureElement != null)
            {
                EndStructureElement();
            }

            // Decorations are painted after the text so the lines sit over the glyphs. They are
            // also marked as artifacts.
            BeginArtifactMarkedContent();
            this.DrawTextDecorations(dl, llor);
            EndMarkedContent();

            FunctionEditor.ExitImage(this.handler.InternalStream);

            graphicsState.Pop();

            // Annotations are added after the restore. They are page objects, not stream content,
            // so they use absolute coordinates rather than the transform.
            this.CreateLinkAnnotations(dl, x, y + mll, llor, content.RemoveIcon, content.StructureElement);
        }

        /// <summary>
        /// Fills one rectangle behind each paragraph. The paragraph extent is built up in bd, bh
        /// holds where the current paragraph began, and lbb adds the first line's height when the
        /// content begins with a paragraph.
        /// </summary>
        private void DrawParagraphBackgrounds(Mivoza.Pdf.NetStandard.ContextSettings lines, int lineCount, double width)
        {
            double bh = 0.0;
            double bd = 0.0;
            double lbb = 0.0;

            for (int li = 0; li < lineCount; li++)
            {
                if (lines[li].ShowGroup)
                {
                    bd += lines[li].AddDockingPane.SpacingBefore;
                    // lbb is non-zero only when the very first line starts a paragraph. It widens
                    // that paragraph's box to cover the first line above its baseline.
                    lbb = (li == 0) ? lines[li].RemoveAddin : 0.0;
                }

                if (lines[li].DeleteSolution)
                {
                    // advance after line before background sizing
                    bd += lines[li].AddDockingPane.SpacingAfter;

                    if (lines[li].AddDockingPane.BackgroundColor != null)
                    {
                        if (lines[li].AddDockingPane.BackgroundColor.Color != null)
                        {
                            DisposePane.CopyPciture(this.handler.InternalStream, lines[li].AddDockingPane.BackgroundColor, graphicsContainer);
                            // The rectangle height is negative because the y values grow downward
                            // in this space. The box runs from the paragraph's end back up to
                            // where it began.
                            FunctionEditor.BuildSymbol(this.handler.InternalStream, 0.0, bd - (lines[li].AddDockingPane.BackgroundBaselineOffset), width, -(bd - bh + lbb), 0.0);
                            FunctionEditor.DisconnectMenuItem(this.handler.InternalStream);
                        }
                    }

                    // Once a paragraph has ended, the next paragraph's box starts here.
                    bh = bd;
                }

                // The advance uses the current line's spacing mode. The other passes use the next
                // line's spacing mode when moving between lines.
                if (lines[li].DeleteSolution)
                {
                    bd += lines[li].RemoveAddin;
                }
                else
                {
                    switch (lines[li].AddDockingPane.LineSpacingMode)
                    {
                        case PdfFormattedParagraphLineSpacing.Single:
                            bd += lines[li].RemoveAddin;
                            break;
                        case PdfFormattedParagraphLineSpacing.Exact:
                            bd += lines[li].AddDockingPane.LineSpacing;
                            break;
                        case PdfFormattedParagraphLineSpacing.Multiple:
                            bd += lines[li].RemoveAddin * lines[li].AddDockingPane.LineSpacing;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The four later passes (block backgrounds, text, decorations and links) walk the lines
        /// with the same x and y advance. If the spacing rules change in one of them, they must
        /// change in all four or the layers will drift apart.
        /// </summary>
        private void DrawBlockBackgrounds(Mivoza.Pdf.NetStandard.ContextSettings lines, int lineCount)
        {
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock block = null;
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlockCollection blocks = null;

            double blockX = 0.0;
            double blockY = 0.0;

            int lines_cnt = 0;

            for (int li = 0; li < lineCount; li++)
            {
                blocks = lines[li].ShowControl;
                blockX = lines[li].ReplaceConfig;

                if (lines[li].ShowGroup)
                {
                    blockY += lines[li].AddDockingPane.SpacingBefore;
                }

                lines_cnt = blocks.Count;
                for (int lb = 0; lb < lines_cnt; lb++)
                {

                    block = blocks[lb] as Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock;

                    // Block width is the justified width only on justified lines that are neither
                    // paragraph ends nor flagged by SplitProject. Every other line uses the
                    // natural width. The script overhang is removed from it in the next step.
                    double bw = (lines[li].AddDockingPane.HorizontalAlign != PdfStringHorizontalAlign.Justified || lines[li].DeleteSolution || lines[li].ExtractPciture) ? block.IncreasePath : block.ShowReference;
                    double maxSupEx = Math.Max(block.SuperscriptWidth, block.SubscriptWidth);
                    bw -= maxSupEx;

                    if (block.BackgroundColor != null && block.BackgroundColor.Color != null)
                    {
                        DisposePane.CopyPciture(this.handler.InternalStream, block.BackgroundColor, graphicsContainer);
                        FunctionEditor.BuildSymbol(this.handler.InternalStream, blockX, blockY - (block.BackgroundBaselineOffset), bw, -(lines[li].RemoveAddin), 0.0);
                        FunctionEditor.DisconnectMenuItem(this.handler.InternalStream);
                    }

                    blockX += bw;
                    // Superscripts and subscripts are handled in turn. Each starts at the main
                    // block's end and is shifted vertically by its own offset.
                    for (int si = 0; si < 2; si++)
                    {
                        double vOffset = 0.0;
                        List<Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock> blockScript = null;
                        if (si == 0)
                        {
                            blockScript = block.Superscript;
                            vOffset = block.SuperscriptOffset;
                        }
                        else
                        {
                            blockScript = block.Subscript;
                            vOffset = block.SubscriptOffset;
                        }

                        double llblockX = blockX;
                        foreach (Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock scriptblock in blockScript)
                        {
                            double scriptBlockWidth = scriptblock.IncreasePath;
                            if (scriptblock.BackgroundColor != null)
                            {
                                if (scriptblock.BackgroundColor.Color != null)
                                {
                                    DisposePane.CopyPciture(this.handler.InternalStream, scriptblock.BackgroundColor, graphicsContainer);
                                    FunctionEditor.BuildSymbol(this.handler.InternalStream, llblockX, -vOffset + blockY, scriptBlockWidth, -scriptblock.SplitProject, 0.0);
                                    FunctionEditor.DisconnectMenuItem(this.handler.InternalStream);
                                }
                            }

                            llblockX += scriptBlockWidth;
                        }

                    }

                    // After the scripts, x moves past the larger of the superscript and subscript
                    // overhangs.
                    blockX += maxSupEx;
                }

                // The last line has no following line, so there is no advance after it.
                if (li < lines.Count - 1)
                {
                    // Paragraph ends add the paragraph's after-spacing and then the next line's
                    // height. Other lines use the next line's spacing mode.
                    if (lines[li].DeleteSolution)
                    {
                        blockY += lines[li].AddDockingPane.SpacingAfter;
                        blockY += lines[li + 1].RemoveAddin;
                    }
                    else
                    {
                        switch (lines[li + 1].AddDockingPane.LineSpacingMode)
                        {
                            case PdfFormattedParagraphLineSpacing.Single:
                                blockY += lines[li + 1].RemoveAddin;
                                break;
                            case PdfFormattedParagraphLineSpacing.Exact:
                                blockY += lines[li + 1].AddDockingPane.LineSpacing;
                                break;
                            case PdfFormattedParagraphLineSpacing.Multiple:
                                blockY += lines[li + 1].RemoveAddin * lines[li + 1].AddDockingPane.LineSpacing;
                                break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Writes all the visible lines inside one text object. Every move is relative, so each
        /// block must return the cursor exactly to where the next block expects it.
        /// </summary>
        private void DrawFormattedText(Mivoza.Pdf.NetStandard.ContextSettings lines, int lineCount, double layoutWidth)
        {
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock ftb = null;
            string blockText = "";

            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlockCollection line = null;

            double blockX = 0.0;
            int lb_cnt = 0;
            int trmo = 2; // fill

            FunctionEditor.ExtractTextFile(this.handler.InternalStream, trmo, 0.0, 0.0, 0.0, 0.0);

            for (int li = 0; li < lineCount; li++)
            {
                if (lines[li].ShowGroup)
                {

                    // A paragraph's structure element normally opens at its first line. When the
                    // first block has ShowBitmap set, it opens after that block instead, in the
                    // block loop below.
                    if (!(lines[li].ShowControl.Count > 0 && lines[li].ShowControl[0].ShowBitmap) &&
                        lines[li].AddDockingPane.StructureElement != null &&
                        lines[li].AddDockingPane.StructureElement.GenerateMarkedContentSequence)
                    {
                        BeginStructureElement(lines[li].AddDockingPane.StructureElement);
                    }
                    FunctionEditor.ExtractRegistry(this.handler.InternalStream, 0.0, -(lines[li].AddDockingPane.SpacingBefore));
                }

                line = lines[li].ShowControl;
                blockX = lines[li].ReplaceConfig;
                // The line's starting x is applied as a relative move. It is undone at the next
                // line change, which moves back by the full blockX.
                if (blockX != 0.0)
                {
                    FunctionEditor.ExtractRegistry(this.handler.InternalStream, blockX, 0.0);
                }

                lb_cnt = line.Count;
                for (int lb = 0; lb < lb_cnt; lb++)
                {

                    ftb = line[lb] as Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock;

                    blockText = ftb.Text;
                    // Trailing spaces are removed only from the last block on the line, so the
                    // spaces between blocks are kept.
                    if (lb == lb_cnt - 1)
                    {
                        blockText = blockText.TrimEnd(' ');
                    }

                    if (ftb.TextColor != null)
                    {
                        if (ftb.TextColor.Color != null)
                        {
                            DisposePane.CopyPciture(this.handler.InternalStream, ftb.TextColor, graphicsContainer);
                        }
                    }

                    trmo = (int)ftb.Font.TextRenderingMode;
                    if (trmo == -1)
                    {
                        trmo = FormInfo.CheckActivator(null, ftb.TextColor);
                    }

                    // The rendering mode and character spacing are set for every block, since each
                    // block can use a different font.
                    FunctionEditor.RegisterXmlFile(this.handler.InternalStream, trmo);

                    FunctionEditor.FindVector(this.handler.InternalStream, ftb.Font.CharacterSpacing);

                    string fontres = graphicsContainer.RemoveAspect(ftb.Font);

                    PdfTrueTypeFont ttfont = ftb.Font as PdfTrueTypeFont;
                    if (ttfont != null)
                    {
                        MenuItemResolver msRes = ftb.Font.RegisterComponent[StubQueue.firstName] as MenuItemResolver;
                        if (msRes != null)
                        {
                            ttfont.ToggleDatabase = msRes.BatchBuildWindow as Fonts.Otf.OtfFont;
                        }

                        ttfont.SortComponent(blockText);
                    }

                    FunctionEditor.ConnectDevice(this.handler.InternalStream, fontres, ftb.Font.Size);

                    byte[] cmdArr = null;
                    double itemWidth = 0.0;
                    double maxSupEx = Math.Max(ftb.SubscriptWidth, ftb.SuperscriptWidth);

                    // This justification test matches the one used to size blocks in the
                    // background, decoration and link passes, so the widths stay the same across
                    // passes.
                    if (lines[li].AddDockingPane.HorizontalAlign == PdfStringHorizontalAlign.Justified && !lines[li].DeleteSolution && !lines[li].ExtractPciture)
                    {
                        itemWidth = ftb.ShowReference;
                        cmdArr = ftb.Font.DisposeEmulator(blockText, itemWidth, ftb.Font.UpdateCondition);
                    }
                    else
                    {
                        itemWidth = ftb.IncreasePath;
                        cmdArr = ftb.Font.ExitImage(blockText, ftb.Font.UpdateCondition);
                    }

                    // The script overhang is excluded from the advance here. It is added back
                    // after the scripts are drawn.
                    itemWidth -= maxSupEx;

                    StoreSite tabBlock = ftb as StoreSite;
                    if (tabBlock != null)
                    {
                        // A tab block fills the space up to the layout's right edge, less its own
                        // text. For example, a 300 layout, blockX of 100 and a 50-wide item give a
                        // gap of 150.
                        double tabWidth = layoutWidth - blockX - itemWidth;
                        if (tabBlock.BatchBuildTemplate != '\0')
                        {
                            double charWidth = ftb.Font.RebuildPane(tabBlock.BatchBuildTemplate.ToString());
                            // The gap is filled with whole leader characters. The remainder is
                            // moved over first, so the leaders end flush against the text. For
                            // example, a 150 gap with 4-wide leaders gives 37 leaders and a first
                            // move of 2.
                            int count = (int)(tabWidth / charWidth);
                            if (count > 0)
                            {
                                FunctionEditor.ExtractRegistry(this.handler.InternalStream, tabWidth - (count * charWidth), 0.0);
                                string text = "".PadLeft(count, tabBlock.BatchBuildTemplate);
                                byte[] tabCmdArr = tabBlock.Font.ExitImage(text, false);
                                // Leader characters are marked as an artifact so they stay out of
                                // the tagged text.
                                BeginArtifactMarkedContent();
                                FunctionEditor.OpenMemory(this.handler.InternalStream, tabCmdArr);
                                EndMarkedContent();

                                tabWidth = (count * charWidth);
                            }
                        }

                        FunctionEditor.ExtractRegistry(this.handler.InternalStream, tabWidth, 0.0);

                        // After a tab, x is set to where the item ends against the right edge, so
                        // the rest of the line continues from there.
                        blockX = layoutWidth - itemWidth;
                    }

                    if (ftb.StructureElement != null &&
                        ftb.StructureElement.GenerateMarkedContentSequence)
                    {
                        BeginStructureElement(ftb.StructureElement);
                    }

                    FunctionEditor.OpenMemory(this.handler.InternalStream, cmdArr);

                    if (ftb.StructureElement != null &&
                        ftb.StructureElement.GenerateMarkedContentSequence)
                    {
                        EndStructureElement();
                    }

                    // Moves past the block's text so the scripts start at its end.
                    FunctionEditor.ExtractRegistry(this.handler.InternalStream, itemWidth, 0.0);

                    this.DrawScriptBlocks(ftb);

                    FunctionEditor.ExtractRegistry(this.handler.InternalStream, maxSupEx, 0.0);
                    blockX = blockX + itemWidth + maxSupEx;

                    if (ftb.ShowBitmap &&
                        lines[li].AddDockingPane.StructureElement != null &&
                        lines[li].AddDockingPane.StructureElement.GenerateMarkedContentSequence)
                    {
                        BeginStructureElement(lines[li].AddDockingPane.StructureElement);
                    }
                }

                if (li < lines.Count - 1)
                {
                    if (lines[li].DeleteSolution)
                    {
                        FunctionEditor.ExtractRegistry(this.handler.InternalStream, 0.0, -(lines[li].AddDockingPane.SpacingAfter));
                        // Moving back by blockX returns to the left margin before the next line's
                        // own x offset is applied.
                        FunctionEditor.ExtractRegistry(this.handler.InternalStream, -(blockX), -(lines[li + 1].RemoveAddin));
                    }
                    else
                    {
                        switch (lines[li + 1].AddDockingPane.LineSpacingMode)
                        {
                            case PdfFormattedParagraphLineSpacing.Single:
                                FunctionEditor.ExtractRegistry(this.handler.InternalStream, -(blockX), -(lines[li + 1].RemoveAddin));
                                break;
                            case PdfFormattedParagraphLineSpacing.Exact:
                                FunctionEditor.ExtractRegistry(this.handler.InternalStream, -(blockX), -(lines[li + 1].AddDockingPane.LineSpacing));
                                break;
                            case PdfFormattedParagraphLineSpacing.Multiple:
                                FunctionEditor.ExtractRegistry(this.handler.InternalStream, -(blockX), -(lines[li + 1].RemoveAddin * lines[li + 1].AddDockingPane.LineSpacing));
                                break;
                        }
                    }
                }

                // The paragraph's structure element closes on its last line, so it covers every
                // line of the paragraph.
                if (lines[li].DeleteSolution &&
                    lines[li].AddDockingPane.StructureElement != null &&
                    lines[li].AddDockingPane.StructureElement.GenerateMarkedContentSequence)
                {
                    EndStructureElement();
                }
            }

            FunctionEditor.ExtractCommand(this.handler.InternalStream);
        }

        /// <summary>
        /// Draws superscripts and then subscripts after a main block. Each group moves up or down
        /// by its offset, advances over its items, and then moves back by the same amounts, so the
        /// cursor ends where it started.
        /// </summary>
        private void DrawScriptBlocks(Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock block)
        {
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock item = null;
            int trmo = 2; // fill
            double itemWidth = 0.0;
            double scriptOffset = 0.0;
            double vOffset = 0.0;
            PdfStructureElement itemStructureElement = null;

            for (int si = 0; si < 2; si++)
            {
                List<Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock> blockScript = null;
                if (si == 0)
                {
                    blockScript = block.Superscript;
                    vOffset = block.SuperscriptOffset;
                }
                else
                {
                    blockScript = block.Subscript;
                    vOffset = block.SubscriptOffset;
                }

                scriptOffset = 0.0;
                FunctionEditor.ExtractRegistry(this.handler.InternalStream, scriptOffset, vOffset);
                foreach (Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock scriptblock in blockScript)
                {
                    item = scriptblock;
                    if (item.TextColor != null && item.TextColor.Color != null)
                    {
                        DisposePane.CopyPciture(this.handler.InternalStream, item.TextColor, graphicsContainer);
                    }

                    trmo = (int)item.Font.TextRenderingMode;
                    if (trmo == -1)
                    {
                        trmo = FormInfo.CheckActivator(null, item.TextColor);
                    }

                    FunctionEditor.RegisterXmlFile(this.handler.InternalStream, trmo);

                    FunctionEditor.FindVector(this.handler.InternalStream, item.Font.CharacterSpacing);

                    string fontres = graphicsContainer.RemoveAspect(item.Font);

                    PdfTrueTypeFont ttfont = item.Font as PdfTrueTypeFont;
                    if (ttfont != null)
                    {
                        MenuItemResolver msRes = item.Font.RegisterComponent[StubQueue.firstName] as MenuItemResolver;
                        if (msRes != null)
                        {
                            ttfont.ToggleDatabase = msRes.BatchBuildWindow as Fonts.Otf.OtfFont;
                        }

                        ttfont.SortComponent(item.Text);
                    }

                    FunctionEditor.ConnectDevice(this.handler.InternalStream, fontres, item.Font.Size);

                    byte[] cmdArr = null;
                    double maxSupEx = Math.Max(item.SubscriptWidth, item.SuperscriptWidth);

                    itemWidth = item.IncreasePath;
                    cmdArr = item.Font.ExitImage(item.Text, item.Font.UpdateCondition);

                    itemWidth -= maxSupEx;

                    itemStructureElement = null;

                    // A script item without its own structure element inherits the main block's
                    // element.
                    if (item.StructureElement != null)
                    {
                        itemStructureElement = item.StructureElement;
                    }
                    else
                    {
                        itemStructureElement = block.StructureElement;
                    }

                    if (itemStructureElement != null &&
                        itemStructureElement.GenerateMarkedContentSequence)
                    {
                        BeginStructureElement(itemStructureElement);
                    }

                    FunctionEditor.OpenMemory(this.handler.InternalStream, cmdArr);

                    if (itemStructureElement != null &&
                        itemStructureElement.GenerateMarkedContentSequence)
                    {
                        EndStructureElement();
                    }

                    FunctionEditor.ExtractRegistry(this.handler.InternalStream, itemWidth, 0.0);
                    scriptOffset = scriptOffset + itemWidth + maxSupEx;
                }

                // Undoes both the horizontal advance and the vertical offset so the main line
                // continues from the right place.
                FunctionEditor.ExtractRegistry(this.handler.InternalStream, -(scriptOffset), -(vOffset));
            }
        }

        /// <summary>
        /// Strokes underline and strikethrough for each block in the same layout space as the text.
        /// Blocks without a coloured text colour get no decoration.
        /// </summary>
        private void DrawTextDecorations(Mivoza.Pdf.NetStandard.ContextSettings lines, int lineCount)
        {
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock block = null;
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlockCollection line = null;

            double blockX = 0.0;
            double blockY = 0.0;

            int lines_cnt = 0;

            for (int li = 0; li < lineCount; li++)
            {
                line = lines[li].ShowControl;
                blockX = lines[li].ReplaceConfig;

                if (lines[li].ShowGroup)
                {
                    blockY += lines[li].AddDockingPane.SpacingBefore;
                }

                lines_cnt = line.Count;
                for (int lb = 0; lb < lines_cnt; lb++)
                {

                    block = line[lb] as Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock;

                    double bw = (lines[li].AddDockingPane.HorizontalAlign != PdfStringHorizontalAlign.Justified || lines[li].DeleteSolution || lines[li].ExtractPciture) ? block.IncreasePath : block.ShowReference;
                    double maxSupEx = Math.Max(block.SuperscriptWidth, block.SubscriptWidth);
                    bw -= maxSupEx;

                    if (block.TextColor != null)
                    {
                        if (block.TextColor.Color != null)
                        {
                            if (block.Font.Underline || block.Font.Strikethrough)
                            {
                                double low = block.Font.RebuildPane("i");
                                double lor = block.Font.RebuildPane("m");

                                double lineWidth = (low == lor) ? low / 10.0 : low / 3.0;

                                PdfPen lineStrokePen = new PdfPen(block.TextColor.Color, lineWidth * 0.75);
                                DisposePane.CopyPciture(this.handler.InternalStream, lineStrokePen, graphicsContainer);

                                if (block.Font.Underline)
                                {
                                    // The underline sits one and a half line thicknesses below the
                                    // baseline, since y grows downward in this space.
                                    FunctionEditor.ChangeMenu(this.handler.InternalStream, blockX, blockY + (lineWidth * 1.5));
                                    FunctionEditor.RemoveAspect(this.handler.InternalStream, blockX + bw, blockY + (lineWidth * 1.5));
                                }

                                if (block.Font.Strikethrough)
                                {
                                    // A strikethrough offset of zero means the font's own value is
                                    // used: half of BatchBuildTemplate above the baseline.
                                    double strikethroughOffset = ((block.Font.StrikethroughOffset == 0.0) ? (block.Font.BatchBuildTemplate / 2.0) : block.Font.StrikethroughOffset);
                                    FunctionEditor.ChangeMenu(this.handler.InternalStream, blockX, blockY - strikethroughOffset);
                                    FunctionEditor.RemoveAspect(this.handler.InternalStream, blockX + bw, blockY - strikethroughOffset);
                                }

                                // One stroke covers the underline and the strikethrough together,
                                // because both segments are in the same path.
                                FunctionEditor.DisableDisk(this.handler.InternalStream);
                            }
                        }
                    }

                    blockX += bw;
                    for (int si = 0; si < 2; si++)
                    {
                        double vOffset = 0.0;
                        List<Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock> blockScript = null;
                        if (si == 0)
                        {
                            blockScript = block.Superscript;
                            vOffset = block.SuperscriptOffset;
                        }
                        else
                        {
                            blockScript = block.Subscript;
                            vOffset = block.SubscriptOffset;
                        }

                        double llblockX = blockX;
                        foreach (Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock scriptblock in blockScript)
                        {
                            double scriptBlockWidth = scriptblock.IncreasePath;
                            if (scriptblock.TextColor != null)
                            {
                                if (scriptblock.TextColor.Color != null)
                                {
                                    if (scriptblock.Font.Underline || scriptblock.Font.Strikethrough)
                                    {
                                        double low = scriptblock.Font.RebuildPane("i");
                                        double lor = scriptblock.Font.RebuildPane("m");
                                        double lineWidth = (low == lor) ? low / 10.0 : low / 3.0;

                                        PdfPen lineStrokePen = new PdfPen(scriptblock.TextColor.Color, lineWidth * 0.75);
                                        DisposePane.CopyPciture(this.handler.InternalStream, lineStrokePen, graphicsContainer);

                                        if (scriptblock.Font.Underline)
                                        {
                                            FunctionEditor.ChangeMenu(this.handler.InternalStream, llblockX, -vOffset + blockY + (lineWidth * 1.5));
                                            FunctionEditor.RemoveAspect(this.handler.InternalStream, llblockX + scriptBlockWidth, -vOffset + blockY + (lineWidth * 1.5));
                                        }

                                        if (scriptblock.Font.Strikethrough)
                                        {
                                            FunctionEditor.ChangeMenu(this.handler.InternalStream, llblockX, -vOffset + blockY - scriptblock.Font.BatchBuildTemplate / 2.0);
                                            FunctionEditor.RemoveAspect(this.handler.InternalStream, llblockX + scriptBlockWidth, -vOffset + blockY - scriptblock.Font.BatchBuildTemplate / 2.0);
                                        }

                                        FunctionEditor.DisableDisk(this.handler.InternalStream);
                                    }
                                }
                            }

                            llblockX += scriptBlockWidth;
                        }

                    }

                    blockX += maxSupEx;
                }

                if (li < lines.Count - 1)
                {
                    if (lines[li].DeleteSolution)
                    {
                        blockY += lines[li].AddDockingPane.SpacingAfter;
                        blockY += lines[li + 1].RemoveAddin;
                    }
                    else
                    {
                        switch (lines[li + 1].AddDockingPane.LineSpacingMode)
                        {
                            case PdfFormattedParagraphLineSpacing.Single:
                                blockY += lines[li + 1].RemoveAddin;
                                break;
                            case PdfFormattedParagraphLineSpacing.Exact:
                                blockY += lines[li + 1].AddDockingPane.LineSpacing;
                                break;
                            case PdfFormattedParagraphLineSpacing.Multiple:
                                blockY += lines[li + 1].RemoveAddin * lines[li + 1].AddDockingPane.LineSpacing;
                                break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Adds a link annotation for each block and script item that has an action. Boxes are in
        /// page coordinates, offset from the content origin, and annotations are made only when the
        /// container is a page.
        /// </summary>
        private void CreateLinkAnnotations(Mivoza.Pdf.NetStandard.ContextSettings lines, double x, double y, int lineCount, double layoutWidth, Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock block = null;
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlockCollection line = null;

            double blockX = 0.0;
            double blockY = 0.0;

            int lines_cnt = 0;

            for (int li = 0; li < lineCount; li++)
            {
                line = lines[li].ShowControl;
                blockX = lines[li].ReplaceConfig;

                if (lines[li].ShowGroup)
                {
                    blockY += lines[li].AddDockingPane.SpacingBefore;
                }

                lines_cnt = line.Count;
                for (int lb = 0; lb < lines_cnt; lb++)
                {

                    block = line[lb] as Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock;

                    double bw = (lines[li].AddDockingPane.HorizontalAlign != PdfStringHorizontalAlign.Justified || lines[li].DeleteSolution || lines[li].ExtractPciture) ? block.IncreasePath : block.ShowReference;
                    double maxSupEx = Math.Max(block.SuperscriptWidth, block.SubscriptWidth);
                    bw -= maxSupEx;

                    if (block.Action != null)
                    {
                        if (block is Mivoza.Pdf.NetStandard.StoreSite)
                        {
                            // A tab block's link reaches to the layout's right edge, matching the
                            // leaders drawn for it.
                            bw = layoutWidth - blockX;
                        }

                        PdfPage page = graphicsContainer as PdfPage;
                        if (page != null)
                        {
                            PdfLinkAnnotation annot = new PdfLinkAnnotation();
                            // The annotation is added to the page before it is configured. Its box
                            // spans the line height above the baseline.
                            page.Annotations.Add(annot);
                            annot.BorderWidth = 0.0;
                            annot.BorderColor = null;
                            annot.Action = block.Action;
                            annot.HighlightStyle = PdfLinkAnnotationHighlightStyle.None;
                            annot.VisualRectangle = new Mivoza.Pdf.Graphics.PdfVisualRectangle(x + blockX, y + blockY - lines[li].RemoveAddin, bw, lines[li].RemoveAddin);
                            annot.Contents = block.Text;

                            // The annotation is tagged with the nearest structure element found,
                            // checking the block, then the paragraph, then the whole content. With
                            // none of them set, it is left untagged.
                            PdfStructureElement se = block.StructureElement;

                            if (se == null)
                            {
                                se = lines[li].AddDockingPane.StructureElement;
                                if (se == null)
                                {
                                    se = structureElement;
                                }
                            }

                            if (se != null)
                            {
                                PdfObjectReference objRef = new PdfObjectReference();
                                objRef.Page = page;
                                objRef.Stream = annot.CosDictionary as PdfCosDictionaryContainer;
                                se.AppendChild(objRef);

                                if (page.Document != null)
                                {
                                    if (page.Document.StructureTree != null)
                                    {
                                        // The annotation is also registered with the document's
                                        // structure tree when there is one, so it can be found
                                        // from the structure element.
                                        page.Document.StructureTree.MapObjectReference(annot, se);
                                    }
                                }
                            }
                        }
                    }

                    blockX += bw;
                    for (int si = 0; si < 2; si++)
                    {
                        double vOffset = 0.0;
                        List<Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock> blockScript = null;
                        if (si == 0)
                        {
                            blockScript = block.Superscript;
                            vOffset = block.SuperscriptOffset;
                        }
                        else
                        {
                            blockScript = block.Subscript;
                            vOffset = block.SubscriptOffset;
                        }

                        double llblockX = blockX;
                        foreach (Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock scriptblock in blockScript)
                        {
                            double scriptBlockWidth = scriptblock.IncreasePath;

                            if (scriptblock.Action != null)
                            {
                                PdfPage page = graphicsContainer as PdfPage;
                                if (page != null)
                                {
                                    PdfLinkAnnotation annot = new PdfLinkAnnotation();
                                    page.Annotations.Add(annot);
                                    annot.BorderWidth = 0.0;
                                    annot.BorderColor = null;
                                    annot.Action = scriptblock.Action;
                                    annot.HighlightStyle = PdfLinkAnnotationHighlightStyle.None;
                                    annot.VisualRectangle = new Mivoza.Pdf.Graphics.PdfVisualRectangle(x + llblockX, -vOffset + y + blockY - scriptblock.SplitProject, scriptBlockWidth, scriptblock.SplitProject);
                                    annot.Contents = scriptblock.Text;

                                    PdfStructureElement se = scriptblock.StructureElement;

                                    // Script items first check their own element and then fall
                                    // back through the block, paragraph and content elements.
                                    if (se == null)
                                    {
                                        se = block.StructureElement;
                                        if (se == null)
                                        {
                                            se = lines[li].AddDockingPane.StructureElement;
                                            if (se == null)
                                            {
                                                se = structureElement;
                                            }
                                        }
                                    }

                                    if (se != null)
                                    {
                                        PdfObjectReference objRef = new PdfObjectReference();
                                        objRef.Page = page;
                                        objRef.Stream = annot.CosDictionary as PdfCosDictionaryContainer;
                                        se.AppendChild(objRef);

                                        if (page.Document != null)
                                        {
                                            if (page.Document.StructureTree != null)
                                            {
                                                page.Document.StructureTree.MapObjectReference(annot, se);
                                            }
                                        }
                                    }
                                }
                            }

                            llblockX += scriptBlockWidth;
                        }

                    }

                    blockX += maxSupEx;
                }

                if (li < lines.Count - 1)
                {
                    if (lines[li].DeleteSolution)
                    {
                        blockY += lines[li].AddDockingPane.SpacingAfter;
                        blockY += lines[li + 1].RemoveAddin;
                    }
                    else
                    {
                        switch (lines[li + 1].AddDockingPane.LineSpacingMode)
                        {
                            case PdfFormattedParagraphLineSpacing.Single:
                                blockY += lines[li + 1].RemoveAddin;
                                break;
                            case PdfFormattedParagraphLineSpacing.Exact:
                                blockY += lines[li + 1].AddDockingPane.LineSpacing;
                                break;
                            case PdfFormattedParagraphLineSpacing.Multiple:
                                blockY += lines[li + 1].RemoveAddin * lines[li + 1].AddDockingPane.LineSpacing;
                                break;
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Draws a shading.
        /// </summary>
        /// <param name="shading">Shading.</param>
        public void DrawShading(PdfShading shading)
        {
            if (shading == null)
            {
                throw new ArgumentNullException("shading", "shading cannot be null.");
            }

            // The shading is registered as a page resource, and the returned name is what the
            // painting operator refers to.
            string shadingName = graphicsContainer.RebuildMethod(shading);

            FunctionEditor.ToggleDatabase(handler.InternalStream, shadingName);
        }

        /// <summary>
        /// Sets clip.
        /// </summary>
        /// <param name="path">Path.</param>
        public void SetClip(PdfPath path)
        {
            SetClip(path, PdfFillMode.NonZeroWinding);
        }

        /// <summary>
        /// Sets clip.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="fillMode">Path fill mode.</param>
        public void SetClip(PdfPath path, PdfFillMode fillMode)
        {
            // Only adds to the clip. The clip can be widened again only by restoring a state saved
            // before this call.
            if (path == null)
            {
                throw new System.ArgumentNullException("path", "path cannot be null.");
            }

            // construct path
            path.PathContent.WriteTo(handler.InternalStream);

            if (fillMode == PdfFillMode.NonZeroWinding)
            {
                FunctionEditor.DisposeEmulator(handler.InternalStream);
            }
            else
            {
                FunctionEditor.UpdateCondition(handler.InternalStream);
            }
        }

        /// <summary>
        /// Saves the current state of graphics (transformation matrix, clip, ect.).
        /// </summary>
        public void SaveGraphicsState()
        {
            PdfGraphicsState newState = new PdfGraphicsState(this.DisposePane);
            graphicsState.Push(newState);

            FunctionEditor.QuoteNode(handler.InternalStream);
        }

        /// <summary>
        /// Restores graphics state (transformation matrix, clip, ect.).
        /// </summary>
        public void RestoreGraphicsState()
        {
            // The bottom state has no matching save operator, so popping it would unbalance the
            // stream and leave DisposePane with nothing to return.
            if (graphicsState.Count == 1)
            {
                throw new System.InvalidOperationException("Invalid graphics state restore.");
            }

            // The restore operator is written before the managed stack is popped, keeping the two
            // in the same order as SaveGraphicsState.
            FunctionEditor.ExitImage(handler.InternalStream);

            PdfGraphicsState curState = graphicsState.Pop();
        }

        /// <summary>
        /// Compresses the content stream.
        /// </summary>
        public void CompressAndClose()
        {
            // The filter entry and the stream replacement go together. After this, drawing further
            // would append plain operators to compressed data, so this is meant to be the last
            // step.
            handler[PdfNames.Filter] = PdfNames.FlateDecode; // setup flate compression
            handler.InternalStream = FileTree.ShowControl(handler.InternalStream);
        }

        /// <summary>
        /// Sets extended graphic state.
        /// </summary>
        /// <param name="extendedGraphicState">External graphic state.</param>
        public void SetExtendedGraphicState(PdfExtendedGraphicState extendedGraphicState)
        {
            string extendedGraphicStateName = graphicsContainer.GenerateAssistant(extendedGraphicState);

            FunctionEditor.EnableToolbox(handler.InternalStream, extendedGraphicStateName);
        }

        /// <summary>
        /// Multiplies current transformation matrix by specified transformation matrix.
        /// </summary>
        /// <param name="m11">1st element of first row.</param>
        /// <param name="m12">2nd element of first row.</param>
        /// <param name="m21">1st element of second row.</param>
        /// <param name="m22">2nd element of second row.</param>
        /// <param name="tx">1st element of third row.</param>
        /// <param name="ty">2nd element of third row.</param>
        public void MultiplyTransform(double m11, double m12, double m21, double m22, double tx, double ty)
        {
            // Maps to the PDF transform operator, whose six values are the first two columns of a
            // 3x3 affine matrix.
            FunctionEditor.BatchBuildTemplate(handler.InternalStream, m11, m12, m21, m22, tx, ty);
        }

        /// <summary>
        /// Translates all of the elements in current transformation matrix by specified vector.
        /// </summary>
        /// <param name="tx">x-coordinate of translation vector.</param>
        /// <param name="ty">y-coordinate of translation vector.</param>
        public void TranslateTransform(double tx, double ty)
        {
            this.MultiplyTransform(1.0, 0.0, 0.0, 1.0, tx, ty);
        }

        /// <summary>
        /// Scales all of the elements in current transformation matrix by specified factors.
        /// </summary>
        /// <param name="sx">x-axis scaling factor.</param>
        /// <param name="sy">y-axis scaling factor.</param>
        public void ScaleTransform(double sx, double sy)
        {
            this.MultiplyTransform(sx, 0.0, 0.0, sy, 0.0, 0.0);
        }

        /// <summary>
        /// Rotates current transformation matrix by angle specified in degrees.
        /// </summary>
        /// <param name="rotate">Rotation angle in degrees.</param>
        public void RotateTransform(double rotate)
        {
            // The angle is negated before taking sine and cosine, and the values are narrowed to
            // float. For example, 90 degrees gives the matrix (0, -1, 1, 0, 0, 0).
            float sin = (float)Math.Sin(-rotate * Math.PI / 180);
            float cos = (float)Math.Cos(-rotate * Math.PI / 180);
            this.MultiplyTransform(cos, sin, -sin, cos, 0.0, 0.0);
        }

        /// <summary>
        /// Draws barcode image in a specific location on the page.
        /// </summary>
        /// <param name="barcode">Barcode.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        public void DrawBarcode(PdfBarcode barcode, double x, double y)
        {
            // The barcode draws itself back through this surface at the given position.
            barcode.SortPane = x;
            barcode.SelectControl = y;
            barcode.ChangeDockingPane = this;
            barcode.Render();
        }

        /// <summary>
        /// Draws form XObject.
        /// </summary>
        /// <param name="formXObject">Form XObject.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Form XObject width.</param>
        /// <param name="height">Form XObject height.</param>
        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height)
        {
            DrawFormXObject(formXObject, x, y, width, height, 0.0, PdfFlipDirection.NoFlip);
        }

        /// <summary>
        /// Draws form XObject.
        /// </summary>
        /// <param name="formXObject">Form XObject.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Form XObject width.</param>
        /// <param name="height">Form XObject height.</param>
        /// <param name="rotation">Rotation.</param>
        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height, double rotation)
        {
            DrawFormXObject(formXObject, x, y, width, height, rotation, PdfFlipDirection.NoFlip);
        }

        /// <summary>
        /// Draws form XObject.
        /// </summary>
        /// <param name="formXObject">Form XObject.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Form XObject width.</param>
        /// <param name="height">Form XObject height.</param>
        /// <param name="flipDirection">Direction to flip the form XObject.</param>
        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height, PdfFlipDirection flipDirection)
        {
            DrawFormXObject(formXObject, x, y, width, height, 0.0, flipDirection);
        }

        /// <summary>
        /// Draws form XObject.
        /// </summary>
        /// <param name="formXObject">Form XObject.</param>
        /// <param name="x">X-coordinate of left edge.</param>
        /// <param name="y">Y-coordinate of upper edge.</param>
        /// <param name="width">Form XObject width.</param>
        /// <param name="height">Form XObject height.</param>
        /// <param name="rotation">Rotation.</param>
        /// <param name="flipDirection">Direction to flip the form XObject.</param>
        public void DrawFormXObject(PdfFormXObject formXObject, double x, double y, double width, double height, double rotation, PdfFlipDirection flipDirection)
        {
            if (formXObject == null)
            {
                throw new ArgumentNullException("formXObject", "formXObject cannot be null");
            }

            // Width and height become divisors of the form size below, so a zero value is rejected
            // rather than giving a zero scale.
            if (width == 0)
            {
                throw new ArgumentOutOfRangeException("width", "Form XObject width cannot be zero");
            }

            if (height == 0)
            {
                throw new ArgumentOutOfRangeException("height", "Form XObject height cannot be zero");
            }

            Mivoza.Pdf.Graphics.Svg.PdfSvgDrawing svgDrawing = formXObject as Mivoza.Pdf.Graphics.Svg.PdfSvgDrawing;

            // An SVG drawing is rendered into its form content only once. After that,
            // RegisterXmlFile is set and the stored content is reused.
            if (svgDrawing != null)
            {
                if (!svgDrawing.RegisterXmlFile)
                {
                    svgDrawing.RenderSvgDrawing();
                }
            }

            string formXObjectName = graphicsContainer.AddDomain(formXObject.ContentStreamContainer);

            int xflip = ((flipDirection & PdfFlipDirection.VerticalFlip) == PdfFlipDirection.VerticalFlip) ? -1 : 1;
            int yflip = ((flipDirection & PdfFlipDirection.HorizontalFlip) == PdfFlipDirection.HorizontalFlip) ? -1 : 1;

            bool se = false;
            if (formXObject.StructureElement != null)
            {
                if (formXObject.StructureElement.Children == null)
                {
                    BeginStructureElement(formXObject.StructureElement);
                    se = true;
                }
            }

            // The scale is the requested size over the form's own size. For example, a 100-wide
            // form drawn 200 wide is scaled by 2.
            FunctionEditor.RegisterGroup(handler.InternalStream, formXObjectName, x, y, width, height, rotation, width / formXObject.Width, height / formXObject.Height, xflip, yflip);

            if (se)
            {
                EndStructureElement();
            }
        }

        /// <summary>
        /// Begin marked content sequence with no properties.
        /// </summary>
        /// <param name="tag">Marked content tag.</param>
        public void BeginMarkedContent(string tag)
        {
            FunctionEditor.RebuildMenuItem(this.handler.InternalStream, tag);
        }

        /// <summary>
        /// Begin marked content sequence with property dictionary.
        /// </summary>
        /// <param name="tag">Marked content tag.</param>
        /// <param name="inlineDictionary">Property dictionary.</param>
        public void BeginMarkedContent(string tag, PdfCosDictionary inlineDictionary)
        {
            FunctionEditor.RebuildMenuItem(this.handler.InternalStream, tag, inlineDictionary);
        }

        /// <summary>
        /// Begin artifact marked content sequence.
        /// </summary>
        /// <remarks>Artifacts are graphic elements not related to the meaning and structure logical of document, such as headers, footers, watermarks and images that are not part of the logical contet of displayed page.</remarks>
        public void BeginArtifactMarkedContent()
        {
            // Marks content as a layout artifact so tagged-PDF readers skip it.
            PdfCosDictionary inlineDictionary = new PdfCosDictionary();
            inlineDictionary[PdfNames.Type] = PdfNames.Layout;
            this.BeginMarkedContent("/Artifact", inlineDictionary);
        }

        /// <summary>
        /// End active marked content sequence.
        /// </summary>
        public void EndMarkedContent()
        {
            FunctionEditor.PrintStub(this.handler.InternalStream);
        }

        /// <summary>
        /// Begin logical structure element.
        /// </summary>
        /// <param name="structureElement">Logical structure element.</param>
        public void BeginStructureElement(Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
        {
            if (structureElement == null)
            {
                throw new ArgumentNullException("structureElement cannot be null.");
            }

            if (string.IsNullOrEmpty(structureElement.Type))
            {
                throw new ArgumentException("PdfStructureElement.Type property must be set before calling this method.");
            }

            // When the element belongs to this page or has no page yet, the MCID is added to it
            // directly. An element on another page gets a marked-content reference naming this
            // page instead.
            if (structureElement.Page == null || structureElement.Page == graphicsContainer)
            {
                structureElement.Page = graphicsContainer as PdfPage;
                structureElement.AppendChild(new Mivoza.Pdf.LogicalStructure.PdfMarkedContentSequenceIdentifier(mcidCount));
            }
            else
            {
                Mivoza.Pdf.LogicalStructure.PdfMarkedContentReference mcref = new Mivoza.Pdf.LogicalStructure.PdfMarkedContentReference();
                mcref.Page = graphicsContainer as PdfPage;
                mcref.Identifier = mcidCount;
                structureElement.AppendChild(mcref);
            }

            PdfCosDictionary properties = new PdfCosDictionary();
            properties[PdfNames.MCID] = new PdfCosNumber(mcidCount);

            BeginMarkedContent("/" + structureElement.Type, properties);

            // The MCID is mapped to its element before the counter moves on, so this identifier
            // always refers to this element.
            graphicsContainer.MapMarkedContentIdentifierToStructureElement(mcidCount, structureElement);

            mcidCount++;
        }

        /// <summary>
        /// Begin logical structure element.
        /// </summary>
        /// <param name="structureElementType">Logical structure element type.</param>
        /// <param name="properties">Structure element properties.</param>
        /// <returns>Marked content sequence identifier for the structure element.</returns>
        public Mivoza.Pdf.LogicalStructure.PdfMarkedContentSequenceIdentifier BeginStructureElement(string structureElementType, PdfCosDictionary properties)
        {
            if (string.IsNullOrEmpty(structureElementType))
            {
                throw new ArgumentNullException("structureElementType cannot be null.");
            }

            if (properties == null)
            {
                properties = new PdfCosDictionary();
            }

            // An MCID the caller already set is reused and the counter is not advanced. Only a
            // missing MCID takes the next number, so a caller-chosen value can match one the
            // counter hands out later.
            int mcid = properties.AttachControl(PdfNames.MCID, -1);

            if (mcid == -1)
            {
                mcid = mcidCount++;
                properties[PdfNames.MCID] = new PdfCosNumber(mcid);
            }

            // The type is given a leading slash if it lacks one, because the marked-content tag is
            // written as a PDF name.
            if (!structureElementType.StartsWith("/"))
            {
                structureElementType = "/" + structureElementType;
            }

            BeginMarkedContent(structureElementType, properties);

            return new Mivoza.Pdf.LogicalStructure.PdfMarkedContentSequenceIdentifier(mcid);
        }

        /// <summary>
        /// End logical structure element.
        /// </summary>
        public void EndStructureElement()
        {
            // Closes the innermost open marked-content sequence. Calls must pair with
            // BeginStructureElement in nesting order.
            EndMarkedContent();
        }
    }
}
