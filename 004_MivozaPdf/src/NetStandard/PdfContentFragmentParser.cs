/*
 * Walks a content stream's operators and turns text-showing operators into PdfTextFragment objects
 * with positioned glyph boxes and extracted text. HandleOperator keeps a stack of graphics states:
 * it updates the top state for text and matrix operators, and parses form XObjects with a nested
 * PdfContentFormParser whose fragments are appended to this one's. For each text string or array,
 * the font's cached EmulatorInfo decodes the bytes into glyphs. ComputeGlyphLayout then uses the
 * cached font metrics to place each glyph, advance the line matrix, optionally keep only glyphs
 * inside an area, and insert spaces where gaps are wide. Fonts, metrics and the current resources
 * all live in the shared PdfContentParserContext.
 */
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// A <b>content stream parser</b> that is used to extract text segments from PDF content streams.
    /// </summary>
    internal class PdfContentFragmentParser : PdfContentParser
    {
        /// <summary>
        /// Fragments in the order they are produced, including those from nested forms, which are
        /// appended once each form has been fully parsed.
        /// </summary>
        protected List<PdfTextFragment> fragments;

        /// <summary>
        /// Set to the operator at the end of each HandleOperator call that reaches the end; starts
        /// as Stroke.
        /// </summary>
        private PdfContentStreamOperatorType lastOperator;

        /// <summary>
        /// Form streams currently being parsed. The same set is handed to each nested form parser,
        /// so the recursion guard covers the whole chain of nested forms.
        /// </summary>
        private HashSet<PdfCosStream> activeForms;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentFragmentParser"/> class.
        /// </summary>
        public PdfContentFragmentParser()
        {
            fragments = new List<PdfTextFragment>();
            lastOperator = PdfContentStreamOperatorType.Stroke;
            activeForms = new HashSet<PdfCosStream>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentFragmentParser"/> class using base instance.
        /// </summary>
        internal PdfContentFragmentParser(PdfGraphicsState initialState)
            : base(initialState)
        {
            fragments = new List<PdfTextFragment>();
            lastOperator = PdfContentStreamOperatorType.Stroke;
            activeForms = new HashSet<PdfCosStream>();
        }

        /// <summary>
        /// Returns the live list rather than a copy; the parent parser reads a nested parser's list
        /// through this property.
        /// </summary>
        internal List<PdfTextFragment> Fragments
        {
            get { return fragments; }
        }

		/// <summary>
		/// Handles the operator.
		/// </summary>
		/// <param name="op">The op.</param>
		/// <param name="doubleOperands">The double operands.</param>
		/// <param name="objectOperands">The object operands.</param>
		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Invalid operators are ignored and do not update lastOperator.
			if (!IsValidOperator(op, doubleOperands, objectOperands))
				return;

			PdfContentParserContext parserContext = context as PdfContentParserContext;
			PdfGraphicsState currentState = graphicsState.Peek();
			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// Save pushes a new state built from the current one. Restore pops it, so every
				// change made in between is undone.
				graphicsState.Push(new PdfGraphicsState(currentState));
			}
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				PdfGraphicsState g = graphicsState.Pop();
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginText)
			{
				HandleBeginText(currentState);
			}
			else if (op == PdfContentStreamOperatorType.SetTextMatrix)
			{
				HandleSetTextMatrix(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPosition)
			{
				HandleMoveTextPosition(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				HandleMoveTextPositionSetLeading(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
			{
				HandleMoveStartNextTextLine(currentState);
			}
			else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
			{
				HandleSetCharacterSpacing(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetWordSpacing)
			{
				HandleSetWordSpacing(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
			{
				HandleSetTextHorizontalScaling(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextLeading)
			{
				HandleSetTextLeading(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextRendering)
			{
				HandleSetTextRendering(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextRise)
			{
				HandleSetTextRise(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				// The inline image is passed to HandleInlineImage with the current resources; no
				// fragment is produced from it.
				PdfVisualImage inlineImage = HandleInlineImage(new PdfContentStreamContainer(parserContext.Resources as PdfCosDictionaryContainer), null, false);
			}
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				parserContext = context as PdfContentParserContext;
				PdfCosDictionary activeResources = parserContext.Resources;
				PdfCosName xObjectName = objectOperands[0] as PdfCosName;
				PdfCosStream xObjectStream = FindXObjectInResources(activeResources, xObjectName);

				if (xObjectStream != null)
				{
					// Only streams whose /Subtype entry is /Form are parsed. activeForms.Add
					// returns false when the same stream is already being parsed further up the
					// chain, so a form that draws itself, directly or through other forms, is
					// skipped rather than recursed into without end.
					if (xObjectStream.ExtractRegistry("/Subtype", "") == "/Form" && activeForms.Add(xObjectStream))
					{
						PdfCosArray matrix = xObjectStream[PdfNames.Matrix] as PdfCosArray;
						if (matrix != null)
						{
							// With a /Matrix present, the form matrix is multiplied into the CTM
							// of a new state built from the current one, not into the state on the
							// stack.
							PdfMatrix formTransform = new PdfMatrix(matrix.ExtractXmlFile());
							currentState = new PdfGraphicsState(currentState);
							currentState.CTM.Multiply(formTransform);
						}
						// The cast to the declaring class is needed to reach the private
						// activeForms field on the nested parser, which then shares this parser's
						// set.
						PdfContentFormParser formContentParser = new PdfContentFormParser(currentState);
						((PdfContentFragmentParser)formContentParser).activeForms = activeForms;
						// While the form is parsed, the shared context's Resources point at the
						// form stream, and the form's /Parent entry points at the enclosing
						// resources. Both are reset afterwards.
						xObjectStream[PdfNames.Parent] = activeResources;
						parserContext.Resources = xObjectStream;
						formContentParser.Context = parserContext;
						try
						{
							formContentParser.ParseContent(xObjectStream.DecodedStream, true, true);
						}
						finally
						{
							// The form is removed from activeForms even if parsing throws, so a
							// later Do of the same form is not mistaken for recursion.
							activeForms.Remove(xObjectStream);
						}
						xObjectStream[PdfNames.Parent] = null;
						parserContext.Resources = activeResources;

						// Nested fragments are appended in order, at the position of the Do
						// operator relative to this stream's other text.
						for (int fragmentIndex = 0; fragmentIndex < formContentParser.Fragments.Count; fragmentIndex++)
							fragments.Add(formContentParser.Fragments[fragmentIndex]);
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				parserContext = context as PdfContentParserContext;
				// Font size comes from double operand 1 and the font name from object operand 0. A
				// name that is missing or not a name stores an empty FontDictionaryID.
				currentState.FontSize = doubleOperands[1];
				PdfCosName fontName = objectOperands[0] as PdfCosName;
				currentState.FontDictionaryID = fontName != null ? fontName.Value : "";
				currentState.FontDictionary = FindFontInResources(parserContext.Resources, fontName);
				if (currentState.FontDictionary != null)
				{
					// The extractor is cached per font dictionary in the shared context, so a font
					// is set up once for the stream and all its forms.
					if (!parserContext.FontExtractors.ContainsKey(currentState.FontDictionary))
					{
						parserContext.FontExtractors[currentState.FontDictionary] = new EmulatorInfo(currentState.FontDictionary, parserContext.Encodings);
					}
					// Metrics are stored only when AddDockingPane returns non-null, so a failed
					// lookup is retried at the next Tf for that font. Without metrics, text in
					// that font gets no layout.
					if (!parserContext.FontMetrics.ContainsKey(currentState.FontDictionary))
					{
						PdfFontMetrics fm = PdfFontMetrics.AddDockingPane(currentState.FontDictionary, parserContext.FontExtractors[currentState.FontDictionary].LoadAction);
						if (fm != null)
						{
							parserContext.FontMetrics[currentState.FontDictionary] = fm;
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.ShowText)
			{
				PdfCosString textData = objectOperands[0] as PdfCosString;
				HandleShowText(currentState, context as PdfContentParserContext, textData, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText3) // new line
			{
				// Moves to the start of the next line first, then shows the string exactly as
				// ShowText does.
				HandleMoveStartNextTextLine(currentState);

				PdfCosString textData = objectOperands[0] as PdfCosString;
				HandleShowText(currentState, context as PdfContentParserContext, textData, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText4) // new line
			{
				// Word spacing comes from double operand 0 and character spacing from operand 1.
				// They are stored on the state before the line move, so they stay in effect for
				// later text.
				currentState.WordSpacing = doubleOperands[0];
				currentState.CharacterSpacing = doubleOperands[1];

				HandleMoveStartNextTextLine(currentState);

				PdfCosString textData = objectOperands[0] as PdfCosString;
				HandleShowText(currentState, context as PdfContentParserContext, textData, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText2)
			{
				PdfCosArray textDataArray = objectOperands[0] as PdfCosArray;
				parserContext = context as PdfContentParserContext;
				if (currentState.FontDictionary != null)
				{
					if (parserContext.FontExtractors.ContainsKey(currentState.FontDictionary))
					{
						List<PdfTextGlyph> glyphList = new List<PdfTextGlyph>();

						EmulatorInfo extractor = parserContext.FontExtractors[currentState.FontDictionary];

						double totalXAdvance = 0;
						double textAdvance = 0;

						// Each string's glyphs have corner 0 X set to the sum of the adjustment
						// numbers seen so far; ComputeGlyphLayout later subtracts that offset. For
						// [(AB) 120 (C)], A and B get 0 and C gets 120, so with widths of 500, C
						// starts at 1000 - 120 = 880.
						for (int itemIndex = 0; itemIndex < textDataArray.Length; itemIndex++)
						{
							PdfCosString textItem = textDataArray[itemIndex] as PdfCosString;
							if (textItem != null)
							{
								List<PdfTextGlyph> glyphs = extractor.DeleteQueue(textItem.BinaryValue);
								for (int glyphIndex = 0; glyphIndex < glyphs.Count; glyphIndex++)
									glyphs[glyphIndex].GlyphCorners[0].X = totalXAdvance;

								// textAdvance restarts after each string, so after the loop it
								// holds only the numbers that follow the last string, which layout
								// never sees.
								textAdvance = 0;
								glyphList.AddRange(glyphs);
							
							}
							else
							{
								PdfCosNumber adjust = textDataArray[itemIndex] as PdfCosNumber;
								if (adjust != null)
								{
									totalXAdvance += adjust.Value;
									textAdvance += adjust.Value;
								}
							}
						}
						
						// TransformedFontSize scales FontSize by the Y of the point that
						// DeployFunction returns for CTM multiplied by Tm.
						PdfMatrix m = new PdfMatrix(currentState.CTM);
						m.Multiply(currentState.Tm);
						PdfPoint p = m.DeployFunction();

						PdfTextFragment text = new PdfTextFragment();
						text.FontSize = currentState.FontSize;
						text.TransformedFontSize = currentState.FontSize * p.Y;
						text.PostScriptFontName = currentState.DetachImage();
						text.AddMethod = currentState.FontDictionary;
						text.Glyphs = new PdfTextGlyphCollection(glyphList);
						
						// The fragment is added before styling and layout. If no metrics are
						// cached for the font, it keeps its glyphs, but this code sets no Text and
						// does not advance Tlm.
						fragments.Add(text);

						ApplyTextStyle(text, currentState);

						if (parserContext.FontMetrics.ContainsKey(currentState.FontDictionary))
						{
							PdfFontMetrics fm = parserContext.FontMetrics[currentState.FontDictionary];
							ComputeGlyphLayout(text, currentState, fm, parserContext.ExtractionOptions);
						}


						// Trailing adjustments move Tlm after layout, in thousandths of the font
						// size: 250 at size 12 translates by -3.
						if (textAdvance != 0)
						{
							currentState.Tlm.Translate(-textAdvance * currentState.FontSize / 1000, 0);
						}
					}
				}
			}
			// Not reached by operators that a subclass handles and returns from.
			lastOperator = op;
		} // HandleOperator

		/// <summary>
		/// Builds one fragment for a single string: its bytes are decoded by the font's cached
		/// EmulatorInfo, then styled and laid out. Nothing is produced when no font is set or no
		/// extractor is cached for it, for example when Tf named a font that FindFontInResources
		/// did not find.
		/// </summary>
		protected internal virtual void HandleShowText(PdfGraphicsState state, PdfContentParserContext parserContext, PdfCosString text, PdfContentStreamOperatorType op)
		{
			byte[] textData = text.BinaryValue;

			if (state.FontDictionary != null)
			{
				if (parserContext.FontExtractors.ContainsKey(state.FontDictionary))
				{
					List<PdfTextGlyph> glyphs = parserContext.FontExtractors[state.FontDictionary].DeleteQueue(textData);

					PdfMatrix m = new PdfMatrix(state.CTM);
					m.Multiply(state.Tm);
					PdfPoint p = m.DeployFunction();

					PdfTextFragment fragment = new PdfTextFragment();
					fragment.FontSize = state.FontSize;
					fragment.TransformedFontSize = state.FontSize * p.Y;
					fragment.PostScriptFontName = state.DetachImage(); 
					fragment.AddMethod = state.FontDictionary;
					fragment.Glyphs = new PdfTextGlyphCollection(glyphs);
					fragments.Add(fragment);

					ApplyTextStyle(fragment, state);

					if (parserContext.FontMetrics.ContainsKey(state.FontDictionary))
					{
						PdfFontMetrics fm = parserContext.FontMetrics[state.FontDictionary];
						ComputeGlyphLayout(fragment, state, fm, parserContext.ExtractionOptions);
					}
				}
			}
		} // HandleShowText

		/// <summary>
		/// Does nothing here; PdfContentFormParser overrides it to attach a brush and pen.
		/// </summary>
		protected virtual void ApplyTextStyle(PdfTextFragment fragment, PdfGraphicsState state)
		{
		}

		/// <summary>
		/// Computes the glyph positions and the text of a fragment.
		/// </summary>
		/// <param name="fragment">The fragment.</param>
		/// <param name="state">The state.</param>
		/// <param name="fontMetrics">The font metrics.</param>
		/// <param name="extractionOptions">The extraction options.</param>
		protected void ComputeGlyphLayout(PdfTextFragment fragment, PdfGraphicsState state, PdfFontMetrics fontMetrics, PdfTextExtractionOptions extractionOptions)
		{
			// Positions run in thousandths of a text unit: vector holds one (start, advance) pair
			// per glyph. The corner boxes, the Tlm advance, the optional area filter and the
			// spaced text are all derived from those pairs.
			PdfTextGlyphCollection glyphs = fragment.Glyphs;
			double x = 0;
			double adv = 0;
			// Box height in glyph units is the font's Ascent when it is above 1, otherwise 750.
			double vertOffset = fontMetrics.Ascent > 1 ? fontMetrics.Ascent : 750;
			// Converts thousandths to text space at this size; size 12 gives 0.012.
			double m11 = state.FontSize / 1000d;
			double[] vector = new double[glyphs.Count * 2];
			PdfMatrix ctm = new PdfMatrix(state.CTM);
			ctm.Multiply(state.Tlm);
			ctm.Translate(0, state.TextRise);
			PdfPoint[] corners = null;
			for (int glyphIndex = 0; glyphIndex < glyphs.Count; glyphIndex++)
			{
				corners = glyphs[glyphIndex].GlyphCorners;
				// Advance is the width from ExtractPciture for the glyph's OpenPane, plus
				// character spacing converted to thousandths: Tc 0.5 at size 10 adds 50. Word
				// spacing is added the same way, only for OpenPane 32 whose Text is a single
				// space.
				adv = fontMetrics.ExtractPciture(glyphs[glyphIndex].OpenPane) + (state.CharacterSpacing * 1000) / state.FontSize;
				if (glyphs[glyphIndex].OpenPane == 32)
				{
					if (glyphs[glyphIndex].Text == " ")
					{
						adv += (state.WordSpacing * 1000) / state.FontSize;
					}
				}

				// corners[0].m_x still holds the array adjustment offset at this point and is read
				// before it is overwritten.
				vector[glyphIndex * 2] = x - corners[0].m_x;
				vector[glyphIndex * 2 + 1] = adv;

				// The box is built in text space from start to start plus advance, scaled by
				// HorizontalScaling as a plain factor, and spans 0 to vertOffset*m11 in height.
				// For width 500, size 12, scaling 1 and Ascent 750, that gives X 0 to 6 and height
				// 9.
				corners[0].m_x = (x - corners[0].m_x) * m11 * state.HorizontalScaling;
				corners[0].m_y = 0;
		
				corners[1].m_x = corners[0].m_x + adv * m11 * state.HorizontalScaling;
				corners[1].m_y = 0; 
				
				corners[2].m_x = corners[1].m_x; 
				corners[2].m_y = vertOffset * m11;
				
				corners[3].m_x = corners[0].m_x;
				corners[3].m_y = vertOffset * m11;
				 
				x += adv;

				// Each box is mapped by CTM times Tlm, shifted up by TextRise.
				ctm.TransformPoints(corners);

			}

			// The total is the last glyph's start plus its advance, taken before filtering, so
			// hidden glyphs still move the text position. Starts 0, 500 and 880 with widths of 500
			// give 1380, or 16.56 at size 12.
			double totalAdv = 0;
			if (glyphs.Count > 0)
			{
				totalAdv = vector[vector.Length - 2] + vector[vector.Length - 1];
			}
			state.Tlm.Translate(totalAdv * m11, 0);

			// Filtering runs only when options exist and HideStream is set. It returns a shorter
			// vector and drops the matching glyphs from the collection.
			if (extractionOptions != null)
			{
				if (extractionOptions.HideStream != null)
				{
					vector = FilterGlyphsInArea(glyphs, extractionOptions.HideStream, extractionOptions.IncludePartialMatches, vector);
				}
			}

			StringBuilder sb = new StringBuilder();
			List<int> wordsPlace = new List<int>();
			// A space is inserted when a glyph starts more than 170 thousandths past the end of
			// the previous one and neither glyph is a space. A previous glyph ending at 500
			// followed by one starting at 700 gives a gap of 200, so a space goes in.
			for (int glyphIndex = 0; glyphIndex < vector.Length; glyphIndex += 2)
			{
				if (glyphIndex != 0 && vector[glyphIndex] - (vector[glyphIndex - 2] + vector[glyphIndex - 1]) > 170)
				{
					if (glyphs[glyphIndex / 2].Text != " ")
					{
						if (glyphs[(glyphIndex - 2) / 2].Text != " ")
						{
							sb.Append(" ");
							wordsPlace.Add(glyphIndex / 2);
						}
					}
				}

				sb.Append(glyphs[glyphIndex / 2].Text);
			}

			// The offset assumes each earlier insertion adds one glyph ahead of the later
			// positions, so recorded indices 2 and 5 become insert positions 2 and 6.
			for (int placeIndex = 0; placeIndex < wordsPlace.Count; placeIndex++)
			{
				InsertSpaceGlyph(glyphs, wordsPlace[placeIndex] + placeIndex);
			}

			fragment.Text = sb.ToString();
		}
		/// <summary>
		/// The space glyph has OpenPane 0 and ExtractDomain 1. Its box spans the gap, from the
		/// previous glyph's right edge (corners 1 and 2) to the next glyph's left edge (corners 0
		/// and 3). The glyph is placed at index through SaveReference.
		/// </summary>
		private void InsertSpaceGlyph(PdfTextGlyphCollection glyphs, int index)
		{
			PdfTextGlyph addtitionalSpace = new PdfTextGlyph();
			addtitionalSpace.Text = " ";
			addtitionalSpace.OpenPane = 0;
			addtitionalSpace.ExtractDomain = 1;
			addtitionalSpace.GlyphCorners = new PdfPoint[] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };

			if (index == 0)
			{
				// At position 0, the box runs from X 0 to the left edge of the first glyph, at
				// that glyph's heights.
				addtitionalSpace.GlyphCorners[0].X = 0;
				addtitionalSpace.GlyphCorners[0].Y = glyphs[0].GlyphCorners[0].Y;

				addtitionalSpace.GlyphCorners[1].X = glyphs[0].GlyphCorners[0].X;
				addtitionalSpace.GlyphCorners[1].Y = glyphs[0].GlyphCorners[0].Y;

				addtitionalSpace.GlyphCorners[2].X = glyphs[0].GlyphCorners[3].X;
				addtitionalSpace.GlyphCorners[2].Y = glyphs[0].GlyphCorners[3].Y;

				addtitionalSpace.GlyphCorners[3].X = 0;
				addtitionalSpace.GlyphCorners[3].Y = glyphs[0].GlyphCorners[3].Y;
			}
			else
			{
				addtitionalSpace.GlyphCorners[0].X = glyphs[index - 1].GlyphCorners[1].X;
				addtitionalSpace.GlyphCorners[0].Y = glyphs[index - 1].GlyphCorners[1].Y;

				addtitionalSpace.GlyphCorners[1].X = glyphs[index].GlyphCorners[0].X;
				addtitionalSpace.GlyphCorners[1].Y = glyphs[index].GlyphCorners[0].Y;

				addtitionalSpace.GlyphCorners[2].X = glyphs[index].GlyphCorners[3].X;
				addtitionalSpace.GlyphCorners[2].Y = glyphs[index].GlyphCorners[3].Y;

				addtitionalSpace.GlyphCorners[3].X = glyphs[index - 1].GlyphCorners[2].X;
				addtitionalSpace.GlyphCorners[3].Y = glyphs[index - 1].GlyphCorners[2].Y;
			}

			glyphs.SaveReference(index, addtitionalSpace);
		}

		/// <summary>
		/// Keeps a glyph when all four corners lie inside the area, or, with includePartialMatches,
		/// when any corner does. Other glyphs are passed to LoadAction by index. The glyphs and the
		/// returned vector must stay aligned, because the space pass indexes glyphs by vector pair.
		/// </summary>
		private double[] FilterGlyphsInArea(PdfTextGlyphCollection glyphs, PdfStandardRectangle area, bool includePartialMatches, double[] vector)
		{
			int vectorIndex;
			int glyphEntryCount = 0;

			List<double> newVector = new List<double>(vector.Length);
			// Walks from the last glyph down, and each kept pair is inserted at the front, so the
			// new vector keeps the original order.
			for (vectorIndex = glyphs.Count - 1; vectorIndex >= 0; vectorIndex--)
			{
				glyphEntryCount = 0;
				for (int cornerIndex = 0; cornerIndex < glyphs[vectorIndex].GlyphCorners.Length; cornerIndex++)
				{
					if (area.IsPointInRectangle(glyphs[vectorIndex].GlyphCorners[cornerIndex]))
					{
						glyphEntryCount++;
						if (includePartialMatches)
							break; 
					}
				}

				if (glyphEntryCount == 4 || (glyphEntryCount > 0 & includePartialMatches))
				{
					newVector.Insert(0, vector[2 * vectorIndex]); 
					newVector.Insert(1, vector[2 * vectorIndex + 1]);
				}
				else
				{
					glyphs.LoadAction(vectorIndex);
				}
			}

			// Starts are rebased so the first kept glyph starts at 0: starts 500 and 1000 become 0
			// and 500. An empty result stays empty.
			vector = newVector.ToArray();

			if (vector.Length != 0)
			{
				double x = vector[0];
				for (vectorIndex = 0; vectorIndex < vector.Length; vectorIndex += 2)
				{
					vector[vectorIndex] = vector[vectorIndex] - x;
				}
			}

			return vector;
		}
    } // class PdfContentFragmentParser
}
