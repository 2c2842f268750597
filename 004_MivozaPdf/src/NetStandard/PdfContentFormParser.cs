/*
 * Extends the fragment parser so that text fragments also carry fill and stroke styling.
 * HandleOperator handles the color space, color, matrix, line width, line cap and line join
 * operators itself, updating the graphics state on top of the stack, and returns without calling
 * the base class. Every other operator goes to the base class, which handles state saving, text
 * positioning, fonts, text showing and XObjects. After the base class builds each text fragment,
 * it calls ApplyTextStyle, which turns the current color space, color and line settings into a
 * brush or pen. The base class creates one of these parsers for each form XObject it draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// A <b>content stream form parser</b> that is used to extract graphics and text segments from PDF content stream.
	/// </summary>
	internal class PdfContentFormParser : PdfContentFragmentParser
	{
		public PdfContentFormParser()
			: base()
		{ }
		/// <summary>
		/// Used for form XObjects, where the base class passes the caller's current graphics state
		/// (with the form matrix applied when the form has one) as the starting state.
		/// </summary>
		internal PdfContentFormParser(PdfGraphicsState initialState)
			: base(initialState)
		{ }

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Operators rejected by IsValidOperator are dropped here, so they never reach the base
			// class either.
			if (!IsValidOperator(op, doubleOperands, objectOperands))
				return;

			// parserContext is null when context is not a PdfContentParserContext. Only the two
			// color space branches read it, passing its Resources with operand 0 as a name, which
			// is null when that operand is not a name.
			PdfContentParserContext parserContext = context as PdfContentParserContext;

			// Changes go to the state on top of the stack, so a later restore in the base class
			// discards them along with the rest of that state.
			PdfGraphicsState currentginstate = graphicsState.Peek();
			if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				HandleSetStrokeColorSpace(currentginstate, parserContext.Resources, objectOperands[0] as PdfCosName);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(currentginstate, parserContext.Resources, objectOperands[0] as PdfCosName);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColor ||
				op == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				HandleSetStrokeColor(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetFillColor ||
				op == PdfContentStreamOperatorType.SetFillColorN)
			{
				HandleSetFillColor(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(currentginstate, doubleOperands);
				return;
			}
			else if (op == PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(currentginstate, doubleOperands);
				return;
			}


			// Operators handled above return early, so they also skip the base class's bookkeeping
			// of the last operator.
			base.HandleOperator(op, doubleOperands, objectOperands);
		}

		protected override void ApplyTextStyle(PdfTextFragment fragment, PdfGraphicsState state)
		{
			// A brush is set only for render modes that fill, and only when both a fill color
			// space and a fill color are present; otherwise the fragment's Brush is left as it
			// was.
			if (state.TextRenderingMode == PdfTextRenderingMode.FillText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillAndClipText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText
				)
			{
				if (state.FillColorSpace != null)
				{
					if (state.FillColor != null)
					{
						if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
						{
							// Pattern color spaces produce a PdfPatternBrush from the CopyResource
							// result cast to PdfPatternColor; every other space produces a plain
							// PdfBrush.
							fragment.Brush = new PdfPatternBrush(state.FillColorSpace.CopyResource(state.FillColor) as PdfPatternColor);
						}
						else
						{
							fragment.Brush = new PdfBrush(state.FillColorSpace.CopyResource(state.FillColor));
						}
					}
				}
			}

			// Both fill-and-stroke modes pass this test and the one above, so such fragments get
			// both a brush and a pen.
			if (state.TextRenderingMode == PdfTextRenderingMode.StrokeText ||
				state.TextRenderingMode == PdfTextRenderingMode.StrokeAndClipText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
				state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText
				)
			{
				if (state.StrokeColorSpace != null && state.StrokeColor != null)
				{
					if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						fragment.Pen = new PdfPatternPen(state.StrokeColorSpace.CopyResource(state.StrokeColor) as PdfPatternColor, state.LineWidth);
					}
					else
					{
						fragment.Pen = new PdfPen(state.StrokeColorSpace.CopyResource(state.StrokeColor), state.LineWidth);
					}

					// Cap and join are copied from the state onto whichever pen type was just
					// created, along with the current line width.
					fragment.Pen.LineCap = state.LineCap;
					fragment.Pen.LineJoin = state.LineJoin;
				}
			}
		}
	}
}
