/*
 * Tracks the color, transformation and line-style operators of a content stream in the current
 * graphics state, and hands every other operator to the text-collecting base parser. Handlers
 * change the top of the shared graphics-state stack, so each text-showing operator sees whatever
 * was set last. When the base parser creates a text fragment, the DeployFunction override reads
 * that state and gives the fragment a fill brush, a stroke pen, or both. The base parser also uses
 * this class to parse nested form XObjects, so text inside forms gets brushes and pens the same
 * way.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.NetStandard
{
	// Process all operands for rendering
	internal class ResourceQueue : SelectionSite
	{
		public ResourceQueue() : base()
		{
		}
		internal ResourceQueue(PdfGraphicsState state) : base(state)
		{
		}
		#region Override Parser

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (!IsValidOperator(op, doubleOperands, objectOperands))
				return;
			// The color-space branches below read the resource dictionary from this context, so
			// Context must be a TreeNodeHelper before parsing starts.
			TreeNodeHelper graph = context as TreeNodeHelper;

			// Changes go into this top state in place; the base class pushes a copy on save, so
			// restore undoes them.
			PdfGraphicsState state = graphicsState.Peek();
			// Color Operators
			if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				HandleSetStrokeColorSpace(state, graph.ShowReference, objectOperands[0] as PdfCosName);
			}
			else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(state, graph.ShowReference, objectOperands[0] as PdfCosName);
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColor || op == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				HandleSetStrokeColor(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetFillColor || op == PdfContentStreamOperatorType.SetFillColorN)
			{
				HandleSetFillColor(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(state, doubleOperands);
			}
			// Graphics State Operator (For rendering purpose only)
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				// Because this branch handles it, the base class's own ConcatenateMatrix branch is
				// never reached for this parser.
				HandleConcatenateMatrix(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(state, doubleOperands);
			}
			else
			{
				// Save/restore, text state, XObjects, font selection and text showing are all
				// handled by the base class.
				base.HandleOperator(op, doubleOperands, objectOperands);
			}
		}
		#endregion

		#region Override Method

		/// <summary>
		/// Fill modes get a brush and stroke modes get a pen, and the two fill-stroke modes get
		/// both; any other mode leaves the fragment with neither. Nothing is set while the relevant
		/// color space or color is still null.
		/// </summary>
		protected override void DeployFunction(PdfTextFragment fragment, PdfGraphicsState state)
		{
			if (state.TextRenderingMode == PdfTextRenderingMode.FillText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillAndClipText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
			{
				if (state.FillColorSpace != null)
				{
					if (state.FillColor != null)
					{
						if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
						{
							// Pattern color spaces need a pattern brush; the copied color is cast
							// with as, which yields null if the copy is not a PdfPatternColor.
							fragment.Brush = new PdfPatternBrush(state.FillColorSpace.CopyResource(state.FillColor) as PdfPatternColor);
						}
						else
						{
							fragment.Brush = new PdfBrush(state.FillColorSpace.CopyResource(state.FillColor));
						}
					}
				}
			}
			if (state.TextRenderingMode == PdfTextRenderingMode.StrokeText ||
				state.TextRenderingMode == PdfTextRenderingMode.StrokeAndClipText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
			{
				if (state.StrokeColorSpace != null)
				{
					if (state.StrokeColor != null)
					{
						if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
						{
							// Both pen kinds take the line width that is current when the text is
							// shown.
							fragment.Pen = new PdfPatternPen(state.StrokeColorSpace.CopyResource(state.StrokeColor) as PdfPatternColor, state.LineWidth);
						}
						else
						{
							fragment.Pen = new PdfPen(state.StrokeColorSpace.CopyResource(state.StrokeColor), state.LineWidth);
						}
						// Cap and join apply to either pen kind, so they are set after the branch.
						fragment.Pen.LineCap = state.LineCap;
						fragment.Pen.LineJoin = state.LineJoin;
					}
				}
			}
		}
		#endregion
	}
}
