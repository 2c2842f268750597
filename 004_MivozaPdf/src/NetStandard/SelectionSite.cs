/*
 * Parses content to collect text as fragments, each holding its glyph boxes and its extracted
 * string. HandleOperator maintains the graphics-state stack and the text state. It decodes shown
 * strings through the per-font registry cached in the TreeNodeHelper context, and builds one
 * fragment for each text-showing operator. ChangeDockingPane then lays the glyphs out along the
 * baseline, advances the text line matrix, can filter glyphs to an extraction rectangle, and
 * inserts space glyphs where gaps are wide. Form XObjects are parsed by a nested ResourceQueue
 * that shares the context and the set of active forms, and its fragments are appended here.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal class SelectionSite : Mivoza.Pdf.Content.PdfContentParser
	{
		/// <summary>
		/// Fragments in the order their text operators were met, including those copied from nested
		/// forms; read through AttachAssembly.
		/// </summary>
		protected List<PdfTextFragment> idLength;
		private PdfContentStreamOperatorType lastOperator;
		// form XObjects currently being parsed on this chain of nested parsers
		private HashSet<PdfCosStream> activeForms = new HashSet<PdfCosStream>();
		public SelectionSite()
		{
			this.idLength = new List<PdfTextFragment>();
			lastOperator = PdfContentStreamOperatorType.Stroke;
		}
		internal SelectionSite(PdfGraphicsState state) : base(state)
		{
			this.idLength = new List<PdfTextFragment>();
			lastOperator = PdfContentStreamOperatorType.Stroke;
		}
		internal List<PdfTextFragment> AttachAssembly
		{
			get
			{
				return this.idLength;
			}
		}

		
		// Handling Operators

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (!IsValidOperator(op, doubleOperands, objectOperands))
				return;

			TreeNodeHelper graph = context as TreeNodeHelper;

			// Text State Operation
			PdfGraphicsState state = graphicsState.Peek();
			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// Pushing a copy means later changes touch only the copy, so the matching restore
				// brings back the earlier state.
				graphicsState.Push(new PdfGraphicsState(state));
			}
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				PdfGraphicsState restored = graphicsState.Pop();
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginText)
			{
				HandleBeginText(state);
			}
			else if (op == PdfContentStreamOperatorType.SetTextMatrix)
			{
				HandleSetTextMatrix(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPosition)
			{
				HandleMoveTextPosition(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				HandleMoveTextPositionSetLeading(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
			{
				HandleMoveStartNextTextLine(state);
			}
			else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
			{
				HandleSetCharacterSpacing(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetWordSpacing)
			{
				HandleSetWordSpacing(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
			{
				HandleSetTextHorizontalScaling(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextLeading)
			{
				HandleSetTextLeading(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextRendering)
			{
				HandleSetTextRendering(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextRise)
			{
				HandleSetTextRise(state, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				// The returned image is not stored, so inline images add no fragments.
				PdfVisualImage image = HandleInlineImage(new PdfContentStreamContainer(graph.ShowReference as PdfCosDictionaryContainer), null, false, null);
			}
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				graph = context as TreeNodeHelper;
				PdfCosDictionary resources = graph.ShowReference;
				PdfCosName objectName = objectOperands[0] as PdfCosName;
				PdfCosStream xObject = FindXObjectInResources(resources, objectName);
				if (xObject != null)
				{
					// Only form XObjects are parsed. Add returns false when this form is already
					// being parsed further up the chain, so a form that draws itself, directly or
					// through other forms, is skipped instead of recursed into.
					if (xObject.ExtractRegistry("/Subtype", "") == "/Form" && activeForms.Add(xObject))
					{
						try
						{
						PdfCosArray matrix = xObject[PdfNames.Matrix] as PdfCosArray;
						PdfMatrix form;
						if (matrix != null)
						{
							form = new PdfMatrix(matrix.ExtractXmlFile());
							// The form matrix goes into a copy, so the caller's state for the rest
							// of this stream is unchanged.
							state = new PdfGraphicsState(state);
							state.CTM.Multiply(form);
						}
						// The nested parser is always a ResourceQueue, so fragments from forms get
						// brushes and pens even when this parser is a plain SelectionSite. It
						// shares the active-form set, so the recursion check covers every level.
						ResourceQueue rasterizing = new ResourceQueue(state);
						((SelectionSite)rasterizing).activeForms = this.activeForms;

						// While the form is parsed, its own dictionary serves as the current
						// resources, with a Parent entry pointing to the outer resources; both are
						// put back afterwards.
						xObject[PdfNames.Parent] = resources;
						graph.ShowReference = xObject;
						rasterizing.Context = graph;
						rasterizing.ParseContent(xObject.DecodedStream, true, true);
						xObject[PdfNames.Parent] = null;
						graph.ShowReference = resources;
						int i = 0;
						// Nested fragments go after those already collected, which keeps document
						// order.
						while (i < rasterizing.AttachAssembly.Count)
						{
							this.idLength.Add(rasterizing.AttachAssembly[i]);
							++i;
						}
						}
						finally
						{
							// Removing the form here lets the same form be drawn again later in
							// the stream.
							activeForms.Remove(xObject);
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				graph = context as TreeNodeHelper;
				// Operands are the font resource name, then the size; a non-name operand leaves
				// the ID empty.
				state.FontSize = doubleOperands[1];
				PdfCosName fontName = objectOperands[0] as PdfCosName;
				state.FontDictionaryID = fontName != null ? fontName.Value : "";
				state.FontDictionary = FindFontInResources(graph.ShowReference, fontName);
				if (state.FontDictionary != null)
				{
					// Both caches are keyed by font dictionary, so each font gets one registry and
					// one metrics object per context, shared with nested forms. A null metrics
					// result is not stored and is tried again at the next font selection.
					if (!graph.SelectMenuItem.ContainsKey(state.FontDictionary))
					{
						graph.SelectMenuItem[state.FontDictionary] = new Mivoza.Pdf.NetStandard.RegistryDictionary(state.FontDictionary, graph.SaveStore);
					}
					if (!graph.CopyResource.ContainsKey(state.FontDictionary))
					{
						PdfFontMetrics font = PdfFontMetrics.SaveStore(state.FontDictionary, graph.SelectMenuItem[state.FontDictionary].CheckActivator);
						if (font != null)
						{
							graph.CopyResource[state.FontDictionary] = font;
						}
					}
				}
			}
			
			else if (op == PdfContentStreamOperatorType.ShowText)
			{
				PdfCosString text = objectOperands[0] as PdfCosString;
				OpenSelection(state, context as TreeNodeHelper, text, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText3)
			{
				// Moves to the start of the next line before showing the string, as this operator
				// requires.
				HandleMoveStartNextTextLine(state);
				PdfCosString text = objectOperands[0] as PdfCosString;
				OpenSelection(state, context as TreeNodeHelper, text, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText4)
			{
				// Operands hold word spacing, then character spacing; both stay in the state for
				// later text.
				state.WordSpacing = doubleOperands[0];
				state.CharacterSpacing = doubleOperands[1];
				HandleMoveStartNextTextLine(state);
				PdfCosString text = objectOperands[0] as PdfCosString;
				OpenSelection(state, context as TreeNodeHelper, text, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText2)
			{
				PdfCosArray textArray = objectOperands[0] as PdfCosArray;
				graph = context as TreeNodeHelper;
				if (state.FontDictionary != null)
				{
					if (graph.SelectMenuItem.ContainsKey(state.FontDictionary))
					{
						List<PdfTextGlyph> glyphs = new List<PdfTextGlyph>();
						RegistryDictionary registry = graph.SelectMenuItem[state.FontDictionary];
						// offset adds up every number seen so far and is stored in each later
						// glyph's first corner X, which ChangeDockingPane subtracts from the glyph
						// position. trailingAdjustment keeps only the numbers after the last
						// string. For [(A) -120 (B) 50], A's glyphs get 0, B's get -120, and the
						// trailing value is 50.
						double offset = 0;
						double trailingAdjustment = 0;
						for (int i = 0; i < textArray.Length; ++i)
						{
							PdfCosString s = textArray[i] as PdfCosString;
							if (s != null)
							{
								List<PdfTextGlyph> glyphBuffer = registry.ReduceTreeNode(s.BinaryValue);
								for (int j = 0; j < glyphBuffer.Count; j++)
								{
									// Only corner 0's X is overwritten; it carries the offset
									// until ChangeDockingPane rewrites all four corners.
									glyphBuffer[j].GlyphCorners[0].X = offset;
								}
								trailingAdjustment = 0;
								glyphs.AddRange(glyphBuffer);
							}
							else
							{
								PdfCosNumber num = textArray[i] as PdfCosNumber;
								if (num != null)
								{
									offset += num.Value;
									trailingAdjustment += num.Value;
								}
							}
						}

						PdfMatrix matrix = new PdfMatrix(state.CTM);
						matrix.Multiply(state.Tm);
						PdfPoint scale = matrix.GetUnitScales();

						PdfTextFragment result = new PdfTextFragment();
						result.FontSize = state.FontSize;
						// Example: size 10 under a combined CTM and text matrix with a vertical
						// unit scale of 2 gives 20.
						result.TransformedFontSize = state.FontSize * scale.Y;
						result.PostScriptFontName = state.BuildSymbol();
						result.SelectReference = state.FontDictionary;
						result.Glyphs = new PdfTextGlyphCollection(glyphs);
						this.idLength.Add(result);
						// check if render
						DeployFunction(result, state);
						if (graph.CopyResource.ContainsKey(state.FontDictionary))
						{
							PdfFontMetrics metrics = graph.CopyResource[state.FontDictionary];
							// Widths come from the metrics, so a font without cached metrics gives
							// a fragment with no text set and no advance of the line matrix.
							ChangeDockingPane(result, state, metrics, graph.DetachDockingPane);
						}
						// apply the adjustments that follow the last string
						if (trailingAdjustment != 0)
						{
							// ChangeDockingPane already advanced past the last glyph, so numbers
							// after it are applied here in thousandths of text space; for example,
							// 50 at size 12 moves left by 0.6.
							state.Tlm.Translate(-trailingAdjustment * state.FontSize / 1000.0, 0);
						}
					}
				}
			}
			lastOperator = op;
		}

		// append new text fragment to the fragment array
		// create the element for new graphic written from the content stream
		protected internal virtual void OpenSelection(PdfGraphicsState state, TreeNodeHelper helper, PdfCosString text, PdfContentStreamOperatorType op)
		{
			// Same fragment construction as the array branch, but with no numeric offsets. Nothing
			// is produced unless the current font dictionary has a registry.
			byte[] bytes = text.BinaryValue;
			if (state.FontDictionary != null)
			{
				if (helper.SelectMenuItem.ContainsKey(state.FontDictionary))
				{
					List<PdfTextGlyph> result = helper.SelectMenuItem[state.FontDictionary].ReduceTreeNode(bytes);
					PdfMatrix matrix = new PdfMatrix(state.CTM);
					matrix.Multiply(state.Tm);
					PdfPoint scale = matrix.GetUnitScales();
					PdfTextFragment result1 = new PdfTextFragment();
					result1.FontSize = state.FontSize;
					result1.TransformedFontSize = state.FontSize * scale.Y;
					result1.PostScriptFontName = state.BuildSymbol();
					result1.SelectReference = state.FontDictionary;
					result1.Glyphs = new PdfTextGlyphCollection(result);
					this.idLength.Add(result1);
					// check if render
					DeployFunction(result1, state);
					if (helper.CopyResource.ContainsKey(state.FontDictionary))
					{
						PdfFontMetrics metrics = helper.CopyResource[state.FontDictionary];
						ChangeDockingPane(result1, state, metrics, helper.DetachDockingPane);
					}
				}
			}
		}

		// Render only text based on color and render mode
		protected virtual void DeployFunction(PdfTextFragment fragment, PdfGraphicsState state)
		{
		}

		// reference glyph's corners' coordinate and font size in the fragment element
		protected void ChangeDockingPane(PdfTextFragment fragment, PdfGraphicsState state, PdfFontMetrics metrics, PdfTextExtractionOptions options)
		{
			PdfTextGlyphCollection collection = fragment.Glyphs;
			double baseX = 0;
			double displacement = 0;
			// Glyph boxes are measured in thousandths of text space. The box top is the font's
			// ascent when it exceeds 1, otherwise 750; at size 12 that gives a height of 9.
			double y1Value = metrics.Ascent > 1 ? metrics.Ascent : 750;
			double fontSizeRatio = state.FontSize / 1000.0;
			// Two slots per glyph, its start position and its advance width, both in thousandths;
			// they feed the line advance and the gap test after the loop.
			double[] px = new double[collection.Count * 2];
			PdfMatrix mat = new PdfMatrix(state.CTM);
			// Corners are computed in text space and then mapped through CTM × line matrix, raised
			// by the text rise.
			mat.Multiply(state.Tlm);
			mat.Translate(0, state.TextRise);
			PdfPoint[] corners = null;
			for (int i = 0; i < collection.Count; i++)
			{
				corners = collection[i].GlyphCorners;
				displacement = metrics.ExtractPciture(collection[i].SearchBuilder);

				// word spacing for the space character
				if (collection[i].SearchBuilder == 32)
				{
					if (collection[i].Text == " ") // check if space
					{
						// Word spacing is in text-space units, so it is rescaled to thousandths:
						// spacing 2 at size 10 adds 200.
						displacement += state.WordSpacing * 1000.0 / state.FontSize;
					}
				}

				px[2 * i] = baseX - corners[0].m_x;
				px[2 * i + 1] = displacement;

				// The start is the running position minus the stored offset. For example, baseX
				// 500 with offset -200 gives 700, which is then scaled by size/1000 and by
				// horizontal scaling.
				corners[0].m_x = (baseX - corners[0].m_x) * fontSizeRatio * state.HorizontalScaling;
				corners[0].m_y = 0;

				corners[1].m_x = corners[0].m_x + displacement * fontSizeRatio * state.HorizontalScaling;
				corners[1].m_y = 0;

				corners[2].m_x = corners[1].m_x;
				corners[2].m_y = y1Value * fontSizeRatio;

				corners[3].m_x = corners[0].m_x;
				corners[3].m_y = y1Value * fontSizeRatio;

				// set char spacing
				baseX = baseX + displacement + state.CharacterSpacing * 1000.0 / state.FontSize;
				// Transforms the four corners in place, so after the loop every corner is in the
				// space the CTM maps to.
				mat.TransformPoints(corners);
			}
			double dis = 0;
			if (collection.Count > 0)
			{
				// The line advance is the end of the last glyph, its start plus its width; an
				// empty run leaves the line matrix where it was.
				dis = px[px.Length - 2] + px[px.Length - 1];
			}

			// This runs before filtering, so the advance counts every glyph even if some are
			// dropped below.
			state.Tlm.Translate(dis * fontSizeRatio, 0);

			if (options != null)
			{
				if (options.StandardExtractionBounds != null)
				{
					// Replaces the positions with a new array matching the glyphs kept inside the
					// bounds.
					px = DeployDialog(collection, options.StandardExtractionBounds, options.IncludePartialMatches, px);
				}
			}

			StringBuilder builder = new StringBuilder();
			List<int> spaceIndex = new List<int>();
			// A space goes before a glyph whose start lies more than 170 thousandths past the
			// previous glyph's end, unless either glyph is already a space. Previous at 0 with
			// width 500 and next at 700 gives a gap of 200, so a space is added.
			for (int i = 0; i < px.Length; i += 2)
			{
				if (i != 0) // not the first element
				{
					if ((px[i] - (px[i - 2] + px[i - 1])) > 170) // set size threshold
					{
						if (collection[i / 2].Text != " ")
						{
							if (collection[(i - 2) / 2].Text != " ")
							{
								builder.Append(" "); // add space here
								spaceIndex.Add(i / 2); // index of the glyph the space goes before
							}
						}
					}
				}
				builder.Append(collection[i / 2].Text);
			}

			// Each earlier insertion shifts later glyphs one place right, so the i-th recorded
			// index is moved by i: recorded 3 and 7 become 3 and 8.
			for (int i = 0; i < spaceIndex.Count; i++)
			{
				AddWindow(collection, spaceIndex[i] + i);
			}

			fragment.Text = builder.ToString();
		}

		/// <summary>
		/// Builds a synthetic space glyph that fills the gap between the previous glyph's right
		/// edge (corners 1 and 2) and the next glyph's left edge (corners 0 and 3), in
		/// already-transformed coordinates. It then passes the glyph to the collection at that
		/// index. At index 0 it spans from X 0 to the first glyph.
		/// </summary>
		private void AddWindow(PdfTextGlyphCollection glyphs, int index)
		{
			PdfTextGlyph glyph = new PdfTextGlyph();
			glyph.Text = " ";
			glyph.SearchBuilder = 0;
			glyph.SplitMenu = 1;
			glyph.GlyphCorners = new PdfPoint[] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };
			if (index == 0)
			{
				glyph.GlyphCorners[0].X = 0;
				glyph.GlyphCorners[0].Y = glyphs[0].GlyphCorners[0].Y;
				glyph.GlyphCorners[1].X = glyphs[0].GlyphCorners[0].X;
				glyph.GlyphCorners[1].Y = glyphs[0].GlyphCorners[0].Y;
				glyph.GlyphCorners[2].X = glyphs[0].GlyphCorners[3].X;
				glyph.GlyphCorners[2].Y = glyphs[0].GlyphCorners[3].Y;
				glyph.GlyphCorners[3].X = 0;
				glyph.GlyphCorners[3].Y = glyphs[0].GlyphCorners[3].Y;
			}
			else
			{
				glyph.GlyphCorners[0].X = glyphs[index - 1].GlyphCorners[1].X;
				glyph.GlyphCorners[0].Y = glyphs[index - 1].GlyphCorners[1].Y;
				glyph.GlyphCorners[1].X = glyphs[index].GlyphCorners[0].X;
				glyph.GlyphCorners[1].Y = glyphs[index].GlyphCorners[0].Y;
				glyph.GlyphCorners[2].X = glyphs[index].GlyphCorners[3].X;
				glyph.GlyphCorners[2].Y = glyphs[index].GlyphCorners[3].Y;
				glyph.GlyphCorners[3].X = glyphs[index - 1].GlyphCorners[2].X;
				glyph.GlyphCorners[3].Y = glyphs[index - 1].GlyphCorners[2].Y;
			}
			glyphs.GenerateEmulator(index, glyph);
		}

		private double[] DeployDialog(PdfTextGlyphCollection glyphs, PdfStandardRectangle area, bool partialMatches, double[] positions)
		{
			int count = 0;
			List<double> psc = new List<double>(positions.Length);
			// Walks backwards and inserts each kept pair at the front, so the result stays in
			// glyph order; each glyph that is not kept is passed to CheckActivator by its index.
			for (int i = glyphs.Count - 1; i >= 0; i--)
			{
				count = 0;
				for (int j = 0; j < glyphs[i].GlyphCorners.Length; ++j)
				{
					if (area.IsPointInRectangle(glyphs[i].GlyphCorners[j]))
					{
						++count;
						if (partialMatches) // checking for partial match whether to break cause we found 1 match in point
							break;
					}
				}
				// Without partial matching, all four corners must lie inside. With it, the loop
				// stops at the first corner inside, so one is enough.
				if (count == 4 || (count > 0 & partialMatches))
				{
					psc.Insert(0, positions[2 * i]);
					psc.Insert(1, positions[2 * i + 1]);
				}
				else
				{
					glyphs.CheckActivator(i);
				}
			}
			positions = psc.ToArray();
			if (positions.Length != 0)
			{
				double firstPos = positions[0];
				// Starts are rebased so the first kept glyph begins at 0; widths stay as they are.
				for (int i = 0; i < positions.Length; i += 2)
				{
					positions[i] = positions[i] - firstPos;
				}
			}
			return positions;
		}
	}
}
