/*
 * Extracts one optional content group from a page content stream. It parses the stream operator by
 * operator, keeps a graphics state stack and text state, and writes to a PdfBlockStream only the
 * operators inside marked content tagged /OC whose property list /Name equals ToggleContext. When
 * such a section opens, it first writes the enclosing graphics states and, inside a text object,
 * the text state, so the copied operators render in the same context; at the matching EMC it
 * closes these again. Named resources the operators use are gathered into the sub-dictionaries of
 * PrintCondition. ToggleContext must be set before operators arrive; FindDrive and PrintCondition
 * hold the result afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NetStandard
{
	internal class BuilderDesigner : PdfContentParser
	{
		/// <summary>
		/// Optional content group name to match against the /Name of an /OC property list; exposed
		/// as ToggleContext.
		/// </summary>
		private string _optionalContentGroup;
		/// <summary>
		/// Marked-content nesting depth inside the matched group: 0 means outside and nothing is
		/// written, 1 means the matched BDC itself, and higher values count nested BDC/BMC
		/// sections.
		/// </summary>
		private int _optionalContentSkip;
		/// <summary>
		/// True between BT and ET, so a group that opens or closes mid-text can restart or end the
		/// text object in the output.
		/// </summary>
		private bool _inText;
		/// <summary>
		/// Built over the writer created in the constructor, so object operands and inline image
		/// dictionaries are serialized into the same output as the operators.
		/// </summary>
		private MenuContext _memoryStream;
		private PdfBlockStream _writer;
		/// <summary>
		/// Root resources dictionary; its seven sub-dictionaries are filled in place as operators
		/// reference named resources.
		/// </summary>
		private PdfCosDictionary _copiedResources;
		private PdfCosDictionary _copiedXObjectResources;
		private PdfCosDictionary _copiedFontResources;
		private PdfCosDictionary _copiedColorSpaceResources;
		private PdfCosDictionary _copiedExtGStateResources;
		private PdfCosDictionary _copiedShadingResources;
		private PdfCosDictionary _copiedPatternResources;
		private PdfCosDictionary _copiedPropertiesResources;

		internal BuilderDesigner()
			: this(new PdfGraphicsState())
		{
		}

		/// <summary>
		/// Starts with an empty output stream, a depth of zero and empty resource sub-dictionaries,
		/// with handler as the initial graphics state for the base parser.
		/// </summary>
		internal BuilderDesigner(PdfGraphicsState handler)
			: base(handler)
		{
			_writer = new PdfBlockStream();
			_memoryStream = new MenuContext(0, _writer, new BookmarkScope(), false);
			_optionalContentSkip = 0;
			_inText = false;
			_copiedXObjectResources = new PdfCosDictionary();
			_copiedFontResources = new PdfCosDictionary();
			_copiedColorSpaceResources = new PdfCosDictionary();
			_copiedExtGStateResources = new PdfCosDictionary();
			_copiedShadingResources = new PdfCosDictionary();
			_copiedPropertiesResources = new PdfCosDictionary();
			_copiedPatternResources = new PdfCosDictionary();
			// The sub-dictionaries are linked under their standard resource keys, so an entry
			// added to a field such as _copiedFontResources also appears in PrintCondition.
			_copiedResources = new PdfCosDictionary();
			_copiedResources[PdfNames.XObject] = _copiedXObjectResources;
			_copiedResources[PdfNames.Font] = _copiedFontResources;
			_copiedResources[PdfNames.ColorSpace] = _copiedColorSpaceResources;
			_copiedResources[PdfNames.ExtGState] = _copiedExtGStateResources;
			_copiedResources[PdfNames.Shading] = _copiedShadingResources;
			_copiedResources[PdfNames.Pattern] = _copiedPatternResources;
			_copiedResources[PdfNames.Properties] = _copiedPropertiesResources;
		}

		internal string ToggleContext
		{
			get
			{
				return _optionalContentGroup;
			}
			set
			{
				_optionalContentGroup = value;
			}
		}

		internal PdfBlockStream FindDrive
		{
			get
			{
				return _writer;
			}
			set
			{
				_writer = value;
			}
		}

		internal PdfCosDictionary PrintCondition
		{
			get
			{
				return _copiedResources;
			}
			set
			{
				_copiedResources = value;
			}
		}

		/// <summary>
		/// Updates the tracked state for op, records any resource it names, and, when the depth is
		/// above zero, writes op and its operands to the output; inline images and the group's EMC
		/// are written inside their own branches.
		/// </summary>
		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// The top of the stack is the state the operator changes; q pushes a copy of it, so
			// changes after q do not affect the saved state.
			PdfGraphicsState currentState = graphicsState.Peek();

			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				graphicsState.Push(new PdfGraphicsState(currentState));
			}
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				PdfGraphicsState state = graphicsState.Pop();
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				// XObjects and shadings are only recorded inside the group, while fonts,
				// ExtGStates, color spaces and patterns are recorded wherever they appear, because
				// the prefix written at group entry may refer to them.
				if (_optionalContentSkip > 0)
				{
					PdfCosName xobject = objectOperands[0] as PdfCosName;
					PdfCosStream xobjectStream = FindXObjectInResources(context as PdfCosDictionary, xobject);

					if (xobjectStream != null)
					{
						_copiedXObjectResources[xobject] = xobjectStream;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BeginText)
			{
				_inText = true;
				// The text matrix starts as a copy of the CTM; it is written with Tm when a group
				// opens inside a text object.
				currentState.Tm = new PdfMatrix(currentState.CTM);
			}
			else if (op == PdfContentStreamOperatorType.EndText)
			{
				_inText = false;
			}
			else if (op == PdfContentStreamOperatorType.SetTextRendering)
			{
				HandleSetTextRendering(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextMatrix)
			{
				HandleSetTextMatrix(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
			{
				HandleMoveStartNextTextLine(currentState);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPosition)
			{
				HandleMoveTextPosition(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				HandleMoveTextPositionSetLeading(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				PdfCosName fontID = objectOperands[0] as PdfCosName;
				PdfCosDictionary font = FindFontInResources(context as PdfCosDictionary, fontID);

				if (font != null)
				{
					_copiedFontResources[fontID] = font;
				}

				// Tf operands are a font name and a size; doubleOperands[0] holds the count of
				// numbers, so the size is at index 1.
				currentState.FontSize = doubleOperands[1];
				currentState.FontDictionaryID = fontID.Value;
			}
			else if (op == PdfContentStreamOperatorType.SetGraphicsState)
			{
				PdfCosName egsID = objectOperands[0] as PdfCosName;
				PdfCosDictionary egs = FindExtGStateInResources(context as PdfCosDictionary, egsID);

				if (egs != null)
				{
					_copiedExtGStateResources[egsID] = egs;
				}
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				HandleSetStrokeColorSpace(currentState, context as PdfCosDictionary, objectOperands[0] as PdfCosName);

				PdfCosName colorSpaceID = objectOperands[0] as PdfCosName;

				currentState.StrokeColorSpaceID = colorSpaceID.Value;

				// The device color spaces are not looked up in the resources dictionary, so only
				// other color space names are copied.
				if (colorSpaceID.Value != "/DeviceRGB" && colorSpaceID.Value != "/DeviceCMYK" && colorSpaceID.Value != "/DeviceGray")
				{
					PdfCosObject colorSpace = FindColorSpaceInResources(context as PdfCosDictionary, colorSpaceID);

					if (colorSpace != null)
					{
						_copiedColorSpaceResources[colorSpaceID] = colorSpace;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(currentState, context as PdfCosDictionary, objectOperands[0] as PdfCosName);

				PdfCosName colorSpaceID = objectOperands[0] as PdfCosName;

				currentState.FillColorSpaceID = colorSpaceID.Value;

				if (colorSpaceID.Value != "/DeviceRGB" && colorSpaceID.Value != "/DeviceCMYK" && colorSpaceID.Value != "/DeviceGray")
				{
					PdfCosObject colorSpace = FindColorSpaceInResources(context as PdfCosDictionary, colorSpaceID);

					if (colorSpace != null)
					{
						_copiedColorSpaceResources[colorSpaceID] = colorSpace;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.SetShading)
			{
				if (_optionalContentSkip > 0)
				{
					PdfCosName shadingID = objectOperands[0] as PdfCosName;
					PdfCosDictionary shading = FindShadingInResources(context as PdfCosDictionary, shadingID);

					if (shading != null)
					{
						_copiedShadingResources[shadingID] = shading;
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				// The inline image dictionary is parsed first; its bytes are echoed only inside
				// the group, while the image data is always read so the parser ends up after EI.
				PdfCosDictionary imageDictionary = categoryMap.DisposePane(workBuffer, 0L, 0);

				if (_optionalContentSkip > 0)
				{
					StreamSite.CheckActivator(_writer, "\nBI\n");

					// The dictionary is serialized with the content memory so references resolve
					// correctly; PrintStub writes it between BI and ID.
					imageDictionary.PrintStub(_memoryStream, 0L); // use content memory to properly resolve references

					StreamSite.CheckActivator(_writer, "\nID");
				}

				// The single byte after ID is a separator; a CR LF pair is read as one separator,
				// so image data starts after the LF.
				int b = categoryMap.BatchBuildConnection.ReadByte();

				if (_optionalContentSkip > 0)
				{
					_writer.WriteByte((byte)b);
				}

				if (b == '\r' && categoryMap.BatchBuildConnection.Peek() == '\n')
				{
					b = categoryMap.BatchBuildConnection.ReadByte();

					if (_optionalContentSkip > 0)
					{
						_writer.WriteByte((byte)b);
					}
				}

				// The data length is only predicted for uncompressed layouts: width, height and
				// BPC must be non-zero, BPC must be 8 with /RGB, /CMYK or /Gray, or BPC 1 with
				// /Gray or /Mask; /CS defaults to /Mask when absent.
				long imagedatalen = 0;
				int w = imageDictionary.AttachControl(PdfNames.W, 0);
				int h = imageDictionary.AttachControl(PdfNames.H, 0);
				int bpc = imageDictionary.AttachControl("/BPC", 0);
				string colorSpace = imageDictionary.ExtractRegistry("/CS", "/Mask");

				if (w != 0 && h != 0 && bpc != 0)
				{
					if (bpc == 8)
					{
						switch (colorSpace)
						{
							case "/RGB":
								// Example: W 10, H 5, BPC 8, /RGB gives 10 * 5 * 3 = 150 bytes.
								// The long cast keeps large sizes from overflowing int.
								imagedatalen = (long)w * h * 3;
								break;

							case "/CMYK":
								imagedatalen = (long)w * h * 4;
								break;

							case "/Gray":
								imagedatalen = (long)w * h;
								break;
						}
					}
					else if (bpc == 1)
					{
						if (colorSpace == "/Gray" || colorSpace == "/Mask")
						{
							// At one bit per pixel each row is rounded up to whole bytes: W 10, H
							// 5 gives ((10 + 7) / 8) * 5 = 2 * 5 = 10 bytes.
							imagedatalen = (((long)w + 7) / 8) * h;
						}
					}
				}

				if (imagedatalen > 0)
				{
					// Data is read in chunks of at most 4096 bytes; a read returning zero or less
					// ends the copy early.
					byte[] data = new byte[(int)Math.Min(imagedatalen, 4096L)];
					long remaining = imagedatalen;

					while (remaining > 0)
					{
						int datalen = categoryMap.BatchBuildConnection.Read(data, 0, (int)Math.Min(remaining, (long)data.Length));

						if (datalen <= 0)
						{
							break;
						}

						if (_optionalContentSkip > 0)
						{
							_writer.Write(data, 0, datalen);
						}

						remaining -= datalen;
					}
				}
				else
				{
					// With no predicted length, one byte is read so the EI scan below starts
					// inside the data.
					b = categoryMap.BatchBuildConnection.ReadByte();

					if (_optionalContentSkip > 0)
					{
						_writer.WriteByte((byte)b);
					}
				}

				int c = 0;

				while (b != -1)
				{
					if (b == 'E')
					{
						b = categoryMap.BatchBuildConnection.ReadByte();

						if (_optionalContentSkip > 0)
						{
							_writer.WriteByte((byte)b);
						}

						if (b == 'I')
						{
							if (OutlineResolver.ReduceTreeNode(categoryMap.BatchBuildConnection.Peek()) && (OutlineResolver.ReduceTreeNode(c) || c == '>' || c == '~'))
							{
								if (_optionalContentSkip > 0)
								{
									// A newline is written after EI so the next copied operator is
									// separated from it.
									_writer.WriteByte((byte)'\n');
								}

								break;
							}
						}
					}

					c = b;
					b = categoryMap.BatchBuildConnection.ReadByte();

					if (_optionalContentSkip > 0)
					{
						_writer.WriteByte((byte)b);
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColor)
			{
				HandleSetStrokeColor(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				HandleSetStrokeColor(currentState, doubleOperands);

				if (objectOperands.Count > 0)
				{
					PdfCosName patternID = objectOperands[0] as PdfCosName;
					PdfCosDictionary pattern = FindPatternInResources(context as PdfCosDictionary, patternID);

					if (pattern != null)
					{
						_copiedPatternResources[patternID] = pattern;
					}

					currentState.StrokePatternColorID = patternID.Value;
				}
			}
			else if (op == PdfContentStreamOperatorType.SetFillColor)
			{
				HandleSetFillColor(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetFillColorN)
			{
				HandleSetFillColor(currentState, doubleOperands);

				if (objectOperands.Count > 0)
				{
					PdfCosName patternID = objectOperands[0] as PdfCosName;
					PdfCosDictionary pattern = FindPatternInResources(context as PdfCosDictionary, patternID);

					if (pattern != null)
					{
						_copiedPatternResources[patternID] = pattern;
					}

					currentState.FillPatternColorID = patternID.Value;
				}
			}
			else if (op == PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(currentState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
			{
				// Inside the group every BDC raises the depth, whatever its tag.
				bool actualText = (_optionalContentSkip > 0);
				PdfCosDictionary propertyList = null;

				PdfCosName markedContentName = objectOperands[0] as PdfCosName;
				PdfCosName propertyListID = objectOperands[1] as PdfCosName;

				if (propertyListID != null)
				{
					propertyList = FindPropertyInResources(context as PdfCosDictionary, propertyListID);
				}

				// Only an /OC marked-content section with a property list found in the resources
				// can start the group.
				if (markedContentName.Value == "/OC" && propertyList != null)
				{
					string optionalContentGroup = propertyList.ExtractRegistry("/Name", String.Empty);

					if (optionalContentGroup == _optionalContentGroup)
					{
						actualText = true;

						// The prefix is written only at the outermost matching BDC; a nested
						// matching BDC only raises the depth.
						if (_optionalContentSkip == 0)
						{
							StreamSite.CheckActivator(_writer, "\n");

							// The stack is emptied into a list ordered bottom to top, read, then
							// pushed back in the same order, so the tracked state is unchanged.
							int graphicsStateCount = graphicsState.Count;

							// Save original graphics states
							List<PdfGraphicsState> originalGraphicsStates = new List<PdfGraphicsState>();
							while (graphicsState.Count > 0)
							{
								originalGraphicsStates.Insert(0, graphicsState.Pop());
							}

							// Build new graphics states concatenation
							for (int i = 0; i < (graphicsStateCount - 1); i++)
							{
								// Each state below the current one is written followed by q, so
								// the output has the same nesting depth; the EMC branch writes one
								// Q for each of these.
								BuildGraphicsStateConcatenation(_writer, originalGraphicsStates[i]);

								StreamSite.CheckActivator(_writer, "q\n");
							}

							// Restore original graphics states
							for (int i = 0; i < originalGraphicsStates.Count; i++)
							{
								graphicsState.Push(originalGraphicsStates[i]);
							}

							// The current state is written last, without q, so the copied
							// operators start from it.
							BuildGraphicsStateConcatenation(_writer, currentState);

							// A group opening inside BT would otherwise lose its text object, so
							// BT, the font, rendering mode and text matrix are written again.
							if (_inText)
							{
								StreamSite.CheckActivator(_writer, "BT\n");

								if (String.IsNullOrEmpty(currentState.FontDictionaryID) == false)
								{
									StreamSite.CheckActivator(_writer, currentState.FontDictionaryID + " ");
									StreamSite.BatchBuildConnection((Stream)_writer, new double[] { currentState.FontSize });
									StreamSite.CheckActivator(_writer, "Tf\n");
								}

								StreamSite.SearchBuilder(_writer, new long[] { (int)currentState.TextRenderingMode });
								StreamSite.CheckActivator(_writer, "Tr\n");

								StreamSite.BatchBuildConnection((Stream)_writer, new double[] { currentState.Tm.M11, currentState.Tm.M12, currentState.Tm.M21, currentState.Tm.M22, currentState.Tm.TX, currentState.Tm.TY });
								StreamSite.CheckActivator(_writer, "Tm\n");
							}
						}
					}
				}

				// The depth is raised before the common writing step below, so the matching BDC
				// itself is copied to the output.
				if (actualText)
				{
					_optionalContentSkip++;
				}

				// The property list is copied so the written BDC operator can still find its named
				// properties.
				if (_optionalContentSkip > 0 && propertyList != null)
				{
					_copiedPropertiesResources[propertyListID] = propertyList;
				}
			}
			else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
			{
				// BMC only counts nesting when inside the group, so its EMC does not end the group
				// early.
				if (_optionalContentSkip > 0)
				{
					_optionalContentSkip++;
				}
			}
			else if (op == PdfContentStreamOperatorType.EndMarkedContent)
			{
				// Depth 1 means this EMC closes the matched group: the text object and the q
				// levels opened by the prefix are closed.
				if (_optionalContentSkip == 1)
				{
					if (_inText)
					{
						StreamSite.CheckActivator(_writer, "ET\n");
					}

					// EMC is written here because the depth falls to 0 below and the common
					// writing step would skip it.
					StreamSite.CheckActivator(_writer, "\nEMC\n");

					// One Q per state below the top, matching the q operators written when the
					// group opened, as long as the stack depth is back to what it was then.
					for (int i = 0; i < (graphicsState.Count - 1); i++)
					{
						StreamSite.CheckActivator(_writer, "Q\n");
					}
				}

				if (_optionalContentSkip > 0)
				{
					_optionalContentSkip--;
				}
			}

			// Inline images were already written in their own branch, so they are excluded here.
			if (_optionalContentSkip > 0 && op != PdfContentStreamOperatorType.BeginImage)
			{
				// For SCN and scn the numbers come before the optional pattern name; for other
				// operators names come first, as in Tf, BDC and d.
				if (op == PdfContentStreamOperatorType.SetStrokeColorN || op == PdfContentStreamOperatorType.SetFillColorN)
				{
					// doubleOperands[0] is read as the count of numeric operands, which are stored
					// from index 1.
					if (doubleOperands[0] > 0)
					{
						StreamSite.BatchBuildConnection((Stream)_writer, doubleOperands, 1, (int)doubleOperands[0]);
					}

					for (int i = 0; i < objectOperands.Count; i++)
					{
						objectOperands[i].Save(_memoryStream, 0L);

						_writer.WriteByte((byte)' ');
					}
				}
				else
				{
					for (int i = 0; i < objectOperands.Count; i++)
					{
						objectOperands[i].Save(_memoryStream, 0L);

						_writer.WriteByte((byte)' ');
					}

					if (doubleOperands[0] > 0)
					{
						StreamSite.BatchBuildConnection((Stream)_writer, doubleOperands, 1, (int)doubleOperands[0]);
					}
				}

				// The operator is written by name on its own line after its operands.
				string operatorName = PdfContentStreamOperator.CopyMethod(op);
				StreamSite.CheckActivator(_writer, operatorName + "\n");
			}
		}

		/// <summary>
		/// Writes a full graphics state to handler: the CTM values, line cap, line join, line
		/// width, miter limit, stroke and fill color spaces and colors, and dash pattern, each
		/// passed to a FunctionEditor helper, then a BT ... ET block with the font, rendering mode
		/// and text matrix.
		/// </summary>
		private static void BuildGraphicsStateConcatenation(Stream handler, PdfGraphicsState graphicsState)
		{
			FunctionEditor.BatchBuildTemplate(handler, graphicsState.CTM.M11, graphicsState.CTM.M12, graphicsState.CTM.M21, graphicsState.CTM.M22, graphicsState.CTM.TX, graphicsState.CTM.TY);
			FunctionEditor.DetachDockingPane(handler, (int)graphicsState.LineCap);
			FunctionEditor.BatchBuildEmulator(handler, (int)graphicsState.LineJoin);
			FunctionEditor.CopyResource(handler, graphicsState.LineWidth);
			FunctionEditor.SaveStore(handler, graphicsState.MiterLimit);
			FunctionEditor.ResolvePciture(handler, graphicsState.StrokeColorSpaceID);

			// A pattern stroke color space, known from its name or its parsed type, also needs the
			// pattern resource name, so a different helper is used; fill uses the same rule below.
			if (graphicsState.StrokeColorSpaceID == "/Pattern" || (graphicsState.StrokeColorSpace != null && graphicsState.StrokeColorSpace.Type == PdfColorSpaceType.Pattern))
			{
				FunctionEditor.ListDialog(handler, graphicsState.StrokeColorSpace, graphicsState.StrokePatternColorID, graphicsState.StrokeColor, 0, graphicsState.StrokeColor.Length);
			}
			else
			{
				FunctionEditor.RebuildPane(handler, graphicsState.StrokeColorSpace, graphicsState.StrokeColor, 0, graphicsState.StrokeColor.Length);
			}

			FunctionEditor.SortComponent(handler, graphicsState.FillColorSpaceID);

			if (graphicsState.FillColorSpaceID == "/Pattern" || (graphicsState.FillColorSpace != null && graphicsState.FillColorSpace.Type == PdfColorSpaceType.Pattern))
			{
				FunctionEditor.RemoveForm(handler, graphicsState.FillColorSpace, graphicsState.FillPatternColorID, graphicsState.FillColor, 0, graphicsState.FillColor.Length);
			}
			else
			{
				FunctionEditor.TestDialog(handler, graphicsState.FillColorSpace, graphicsState.FillColor, 0, graphicsState.FillColor.Length);
			}

			FunctionEditor.ShowBitmap(handler, graphicsState.DashPattern, graphicsState.DashPhase);
			// The text state is written inside its own BT ... ET pair, so it is set without
			// leaving a text object open.
			StreamSite.CheckActivator(handler, "BT\n");

			if (String.IsNullOrEmpty(graphicsState.FontDictionaryID) == false)
			{
				StreamSite.CheckActivator(handler, graphicsState.FontDictionaryID + " ");
				StreamSite.BatchBuildConnection(handler, new double[] { graphicsState.FontSize });
				StreamSite.CheckActivator(handler, "Tf\n");
			}

			StreamSite.SearchBuilder(handler, new long[] { (int)graphicsState.TextRenderingMode });
			StreamSite.CheckActivator(handler, "Tr\n");

			StreamSite.BatchBuildConnection(handler, new double[] { graphicsState.Tm.M11, graphicsState.Tm.M12, graphicsState.Tm.M21, graphicsState.Tm.M22, graphicsState.Tm.TX, graphicsState.Tm.TY });
			StreamSite.CheckActivator(handler, "Tm\n");

			StreamSite.CheckActivator(handler, "ET\n");
		}
	}
}
