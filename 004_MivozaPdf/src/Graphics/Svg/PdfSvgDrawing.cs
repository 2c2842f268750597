/*
 * Renders an SVG document into this PDF form XObject. The constructor loads the XML and checks it,
 * and a later call to RenderSvgDrawing walks the tree at most once, drawing onto this form's
 * Graphics. RenderRoot sizes the form from the root's width, height and viewBox, and may draw into
 * an inner form scaled to fit. RenderNode then recurses through the elements, calling a Begin,
 * Render and End method for each recognized element name. Begin methods push graphics state
 * (transform, clip) and End methods pop it, so each pair must stay balanced. Path data, whether
 * drawn or used as a clip, goes through ParsePathData and ExecutePathCommand.
 */
namespace Mivoza.Pdf.Graphics.Svg
{
	using System;
	using System.Globalization;
	using System.Collections.Generic;
	using System.IO;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Xml;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.NetStandard;

	/// <summary>
	/// Represents the Svg drawing.
	/// </summary>
	public class PdfSvgDrawing : PdfFormXObject 
	{
		/// <summary>
		/// Parsed SVG tree; LoadDocument checks that its Root is an svg element, so rendering can
		/// assume a root exists.
		/// </summary>
		private XmlDocument xmlDocument;
		/// <summary>
		/// Supplies the attribute name keys used for every attribute lookup in this class.
		/// </summary>
		private XmlNameCache xmlNameCache;
		/// <summary>
		/// Set on the first AttachControl call, before rendering starts, so the tree is drawn at
		/// most once per instance.
		/// </summary>
		private bool isRendered;
		/// <summary>
		/// Shape elements whose SaveShapeState pushed a graphics state; RestoreShapeState pops only
		/// for nodes found here and then removes them, so pushes and pops stay matched.
		/// </summary>
		private Dictionary<XmlNode, bool> xmlNodes;
		/// <summary>
		/// Passed unchanged to SvgUtilities.LoadImage for each image element; the constructor
		/// leaves it null.
		/// </summary>
		private string imageBasePath;
		/// <summary>
		/// Font for text with neither bold nor italic style; RenderTextSpan changes its Size,
		/// Underline and Strikethrough while drawing a span and resets them afterward.
		/// </summary>
		private PdfFont regularFont;
		private PdfFont boldFont;
		private PdfFont italicFont;
		private PdfFont boldItalicFont;

		/// <summary>
		/// Initializes a new instance of the PdfSvgDrawing class from the specified stream.
		/// </summary>
		/// <param name="stream">Stream that contains SVG data.</param>
		public PdfSvgDrawing(Stream stream) : base(1, 1)
		{
			// If the root is not svg, loading throws from the constructor. The form starts at 1×1,
			// and RenderRoot replaces its BBox when the root yields a positive size.
			LoadDocument(stream);
			imageBasePath = null;
		}

		/// <summary>
		/// Reports whether AttachControl has already started rendering the tree into this form.
		/// </summary>
		internal bool RegisterXmlFile
		{
			get
			{
				return isRendered;
			}
		}

		/// <summary>
		/// Creates the default Helvetica fonts at size 10, parses the stream, resets the node
		/// bookkeeping and verifies that the root element is named svg.
		/// </summary>
		private void LoadDocument(Stream stream)
		{		
			regularFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			boldFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, 10);
			italicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaItalic, 10);
			boldItalicFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBoldItalic, 10);

			isRendered = false;

			xmlDocument = new XmlDocument();
			xmlDocument.Load(stream);
			xmlNameCache = new XmlNameCache();
			xmlNodes = new Dictionary<XmlNode, bool>();

			// Root is tested for null first, so the short-circuit keeps Name from being read on a
			// document without a root.
			if(xmlDocument.Root == null || xmlDocument.Root.Name.LocalName != "svg")
			{
				throw new ArgumentException("<svg> root node is missing.");
			}
		}

		/// <summary>
		/// A replaced default font only affects text drawn afterwards, so the setters must run
		/// before RenderSvgDrawing; the assigned object is modified temporarily while each span
		/// draws.
		/// </summary>
		public PdfFont DefaultRegularFont 
		{
			get 
			{
				return regularFont;
			}

			set 
			{
				regularFont = value;
			}
		}

		/// <summary>
		/// Used for spans whose font-weight counts as bold and whose font-style is not italic or
		/// oblique.
		/// </summary>
		public PdfFont DefaultBoldFont 
		{
			get 
			{
				return boldFont;
			}

			set 
			{
				boldFont = value;
			}
		}

		/// <summary>
		/// Used for spans styled italic or oblique whose weight does not count as bold.
		/// </summary>
		public PdfFont DefaultItalicFont 
		{
			get 
			{
				return italicFont;
			}

			set 
			{
				italicFont = value;
			}
		}

		/// <summary>
		/// Used when a span is both bold and italic or oblique.
		/// </summary>
		public PdfFont DefaultBoldItalicFont 
		{
			get 
			{
				return boldItalicFont;
			}

			set 
			{
				boldItalicFont = value;
			}
		}

		/// <summary>
		/// Public entry point; passes -1, so RenderRoot draws only when it can derive a positive
		/// width and height.
		/// </summary>
		public void RenderSvgDrawing()
		{
			AttachControl(-1);
		}

		/// <summary>
		/// Guarded by isRendered, so repeated calls do nothing. A renderMode above zero makes
		/// RenderRoot render the children even when the derived size is not positive.
		/// </summary>
		internal void AttachControl(int renderMode)
		{
			if(!isRendered)
			{
				// The flag is set before RenderRoot runs, so an exception during rendering still
				// leaves the drawing marked as rendered.
				isRendered = true;
				RenderRoot(xmlDocument.Root, renderMode);
			}
		}
		
		/// <summary>
		/// Derives the form size from the root's width, height and viewBox, sets the BBox, and
		/// renders every child. When the viewBox has positive extents, children draw into an inner
		/// form of viewBox size placed under a uniform scale, so their coordinates are in viewBox
		/// units.
		/// </summary>
		private void RenderRoot(XmlNode root, int renderMode)
		{
			bool widthIsPercentage;
			double width = SvgUtilities.ParseLengthAttribute(root, xmlNameCache.GetName("width"), 0, out widthIsPercentage);

			bool heightIsPercentage;
			double height = SvgUtilities.ParseLengthAttribute(root, xmlNameCache.GetName("height"), 0, out heightIsPercentage);

			string viewBox = "";

			root.Attributes.TryGetValue(xmlNameCache.GetName("viewBox"), out viewBox);

			double minX = 0;
			double maxX = 0;

			double minY = 0;
			double maxY = 0;

			if(viewBox != null)
			{
				// Separators are spaces and commas with empty entries dropped, so "0,0 200 100"
				// and "0 0  200 100" both give four values. Fewer than four values leave all four
				// at zero, and a value that cannot be parsed stays 0 because TryParse yields 0 on
				// failure.
				string[] strValues = viewBox.Split(new char[]{' ', ','}, StringSplitOptions.RemoveEmptyEntries);
				if(strValues.Length >= 4)
				{
					double.TryParse(strValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out minX);
					double.TryParse(strValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out minY);
					// The third and fourth numbers go into maxX and maxY, and every extent below
					// is computed as maxX - minX and maxY - minY.
					double.TryParse(strValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out maxX);
					double.TryParse(strValues[3], NumberStyles.Float, CultureInfo.InvariantCulture, out maxY);
				}
			}

			// A missing or non-positive width falls back to the viewBox extent, and a percentage
			// is taken of that extent. Example: width "50%" with viewBox "0 0 200 100" gives
			// 50*(200-0)/100 = 100, and an absent height gives 100 - 0 = 100.
			if(width <= 0)
			{
				width = maxX - minX;
			}
			else if(widthIsPercentage)
			{
				width = (width * (maxX - minX))/100.0;
			}

			if(height <= 0)
			{
				height = maxY - minY;
			}
			else if(heightIsPercentage)
			{
				height = (height * (maxY - minY))/100.0;
			}

			// Nothing is drawn when no positive size can be derived, unless renderMode is
			// positive.
			if((width > 0 && height > 0) || renderMode > 0)
			{	
				if(width > 0 && height > 0)
				{
					// The BBox becomes [0 0 width height], replacing the 1×1 size given by the
					// constructor.
					PdfCosArray cosArray = new PdfCosArray(new double[]{0, 0, width, height});

					this.contentStreamContainer[PdfNames.BBox] = cosArray;
					this.Graphics.RemoveIcon.InternalStream = new PdfBlockStream();
					FunctionEditor.SelectMenuItem(this.Graphics.RemoveIcon.InternalStream, 0, 0, width, height, 0);
				}

				PdfGraphics controlGraphics = this.Graphics;

				PdfSize availableSize = new PdfSize(width, height);

				double scale;

				// Uniform scale chosen so the whole viewBox fits: width 100, height 50 and a
				// 200×200 viewBox give Math.Min(0.5, 0.25) = 0.25. Without a usable viewBox,
				// children draw directly on this form and the derived size is their viewport.
				if(maxX - minX > 0 && maxY - minY > 0)
				{
					scale = Math.Min(width / (maxX - minX), height / (maxY - minY));
					this.Graphics.ScaleTransform(scale, scale);

					PdfFormXObject internalForm = new PdfFormXObject(maxX - minX, maxY - minY);
					this.Graphics.DrawFormXObject(internalForm, 0, 0, internalForm.Width, internalForm.Height);

					controlGraphics = internalForm.Graphics;
					availableSize = new PdfSize(internalForm.Width, internalForm.Height);
				}

				// availableSize is the viewport used to resolve percentage lengths in the
				// children.
				int childIndex = 0;
				while(childIndex < root.ChildNodes.Count)
				{
					RenderNode(controlGraphics, root.ChildNodes[childIndex], availableSize);
					childIndex++;
				}
			}
		}

		/// <summary>
		/// Recursive walk. Text nodes and the subtrees of defs and clipPath are skipped; clip paths
		/// are read only through ApplyClipPath. Every other element gets Begin, Render, its
		/// children, then End. A nested svg returns a new viewport size that only its own children
		/// receive, because viewportSize is a local.
		/// </summary>
		private void RenderNode(PdfGraphics graphics, XmlNode node, PdfSize viewportSize)
		{
			if(node.Type == XmlNodeType.Text)
			{
				return;
			}

			if(node.Name.Value == "defs" || node.Name.Value == "clipPath")
			{
				return;
			}

			if(node.Name.Value == "use")
			{
				// node is replaced by the result of FindUseTarget; a null result skips the element
				// and its children entirely.
				node = SvgUtilities.FindUseTarget(node, xmlNameCache.GetName("xlink:href"));
			}

			if(node != null)
			{
				// Begin must be matched by End after the children, because Begin methods push
				// graphics state that End pops.
				BeginElement(graphics, node);
				viewportSize = RenderElement(graphics, node, viewportSize);

				int childIndex = 0;
				while(childIndex < node.ChildNodes.Count)
				{
					RenderNode(graphics, node.ChildNodes[childIndex], viewportSize);
					childIndex++;
				}

				EndElement(graphics, node);
			}
		}

		/// <summary>
		/// Pushes state for recognized elements. Names not listed, such as tspan, get no Begin,
		/// Render or End work, although RenderNode still visits their children.
		/// </summary>
		private void BeginElement(PdfGraphics graphics, XmlNode node)
		{
			string name = node.Name.LocalName;
			switch(name)
			{
				case "svg":
					BeginSvg(graphics, node);
				break;

				case "g":
					BeginGroup(graphics, node);
				break;

				case "rect":
					BeginRect(graphics, node);
				break;

				case "circle":
					BeginCircle(graphics, node);
				break;

				case "ellipse":
					BeginEllipse(graphics, node);
				break;

				case "line":
					BeginLine(graphics, node);
				break;

				case "polyline":
				case "polygon":
					BeginPolyline(graphics, node);
				break;

				case "path":
					BeginPath(graphics, node);
				break;

				case "image":
					BeginImage(graphics, node);
				break;

				case "text":
					BeginText(graphics, node);
				break;
			}
		}

		/// <summary>
		/// Draws the element itself and returns the viewport size its children should use. Only svg
		/// changes that size, to its own width and height; g has no case because a group draws
		/// nothing itself.
		/// </summary>
		private PdfSize RenderElement(PdfGraphics graphics, XmlNode node, PdfSize viewportSize)
		{	
			string name = node.Name.LocalName;
		
			switch(name)
			{
				case "svg":
					viewportSize = RenderSvg(graphics, node);
				break;

				case "rect":
					RenderRect(graphics, node, viewportSize);
				break;

				case "circle":
					RenderCircle(graphics, node);
				break;

				case "ellipse":
					RenderEllipse(graphics, node);
				break;

				case "line":
					RenderLine(graphics, node);
				break;

				case "polyline":
					RenderPolyline(graphics, node, false);
				break;

				case "polygon":
					RenderPolyline(graphics, node, true);
				break;

				case "path":
					RenderPath(graphics, node);
				break;
					
				case "image":
					RenderImage(graphics, node);
				break;
					
				case "text":
					RenderText(graphics, node, viewportSize);
				break;
			}

			return viewportSize;
		}

		/// <summary>
		/// Mirrors BeginElement name for name, so every pushed state is popped.
		/// </summary>
		private void EndElement(PdfGraphics graphics, XmlNode node)
		{
			string name = node.Name.LocalName;
			switch(name)
			{
				case "svg":
					EndSvg(graphics, node);
				break;

				case "g":
					EndGroup(graphics, node);
				break;

				case "rect":
					EndRect(graphics, node);
				break;

				case "circle":
					EndCircle(graphics, node);
				break;

				case "ellipse":
					EndEllipse(graphics, node);
				break;

				case "line":
					EndLine(graphics, node);
				break;

				case "polyline":
				case "polygon":
					EndPolyline(graphics, node);
				break;

				case "path":
					EndPath(graphics, node);
				break;
					
				case "image":
					EndImage(graphics, node);
				break;
					
				case "text":
					EndText(graphics, node);
				break;
			}
		}

		/// <summary>
		/// Always saves state, unlike the shapes, so EndGroup can always restore. The transform is
		/// applied before the clip, so clip path coordinates are in the group's transformed space.
		/// </summary>
		private void BeginGroup(PdfGraphics graphics, XmlNode node)
		{
			graphics.SaveGraphicsState();

			PdfMatrix matrix = SvgUtilities.ParseTransform(node, xmlNameCache.GetName("transform"));

			if(matrix != null)
			{
				graphics.MultiplyTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
			}
	
			XmlNode clipPathNode = SvgUtilities.FindClipPath(node, xmlNameCache.GetName("clip-path"));

			if(clipPathNode != null)
			{
				ApplyClipPath(graphics, node, clipPathNode);
			}
		}

		private void EndGroup(PdfGraphics graphics, XmlNode node)
		{
			graphics.RestoreGraphicsState();
		}

		/// <summary>
		/// Always saves state, so the clip and viewBox scale set later in RenderSvg are undone by
		/// EndSvg.
		/// </summary>
		private void BeginSvg(PdfGraphics graphics, XmlNode node)
		{
			graphics.SaveGraphicsState();

			XmlNode clipPathNode = SvgUtilities.FindClipPath(node, xmlNameCache.GetName("clip-path"));

			if(clipPathNode != null)
			{
				ApplyClipPath(graphics, node, clipPathNode);
			}
		}

		/// <summary>
		/// Clips to the nested viewport, maps its viewBox onto that viewport, and returns (width,
		/// height) as the children's viewport.
		/// </summary>
		private PdfSize RenderSvg(PdfGraphics graphics, XmlNode node)
		{
			double width = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("width"), 0.0);
			double height = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("height"), 0.0);

			PdfPath path = new PdfPath();
			path.AddRectangle(0, 0, width, height);

			// The clip is set in the current coordinates, before any viewBox scale, so it bounds
			// the viewport itself.
			graphics.SetClip(path);

			string viewBox = "";

			node.Attributes.TryGetValue(xmlNameCache.GetName("viewBox"), out viewBox);

			if(viewBox != null)
			{
				string[] strValues = viewBox.Split(new char[]{' ', ','}, StringSplitOptions.RemoveEmptyEntries);

				double valueMinX = 0;
				double valueMinY = 0;
				double valueMaxX = 0;
				double valueMaxY = 0;

				if(strValues.Length >= 4)
				{
					double.TryParse(strValues[0], NumberStyles.Float, CultureInfo.InvariantCulture, out valueMinX);
					double.TryParse(strValues[1], NumberStyles.Float, CultureInfo.InvariantCulture, out valueMinY);
					double.TryParse(strValues[2], NumberStyles.Float, CultureInfo.InvariantCulture, out valueMaxX);
					double.TryParse(strValues[3], NumberStyles.Float, CultureInfo.InvariantCulture, out valueMaxY);
				}

				// A viewBox with non-positive extents, or with fewer than four numbers, leaves the
				// coordinates unscaled.
				if(valueMaxX - valueMinX > 0 && valueMaxY - valueMinY > 0)
				{
					double viewBoxWidth = valueMaxX - valueMinX;
					double viewBoxHeight = valueMaxY - valueMinY;

					bool applyScaling = true;

					string preserverAspectRatioInput = "";

					node.Attributes.TryGetValue(xmlNameCache.GetName("preserveAspectRatio"), out preserverAspectRatioInput);

					if(preserverAspectRatioInput != null)
					{
						// The attribute is split on single spaces without dropping empty tokens.
						// Three tokens are read as defer, alignment, meetOrSlice; two as either
						// defer plus alignment or alignment plus meetOrSlice; one as the alignment
						// alone.
						string[] preserveAspectRatioValues = preserverAspectRatioInput.Split(new char[]{' '});

						string aligmentStrategy = "none";
						string meetOrSlice = "meet";

						if(preserveAspectRatioValues.Length >= 3)
						{
							aligmentStrategy = preserveAspectRatioValues[1].Trim();
							meetOrSlice = preserveAspectRatioValues[2].Trim();
						}
						else if(preserveAspectRatioValues.Length == 2)
						{
							if(preserveAspectRatioValues[0].Trim() == "defer")
							{
								aligmentStrategy = preserveAspectRatioValues[1].Trim();
							}
							else
							{
								aligmentStrategy = preserveAspectRatioValues[0].Trim();
								meetOrSlice = preserveAspectRatioValues[1].Trim();	
							}
						}
						else if(preserveAspectRatioValues.Length == 1)
						{
							aligmentStrategy = preserveAspectRatioValues[0].Trim();
						}

						// An alignment of "none" or an empty one keeps applyScaling, which
						// stretches each axis independently. Any other alignment scales uniformly
						// and shifts the content into the leftover space.
						if(aligmentStrategy != "none" && aligmentStrategy != "")
						{
							applyScaling = false;

							double viewPortAspectRatio = width/height;
							double viewBoxAspectRatio = viewBoxWidth/viewBoxHeight;

							double scaleX = width/viewBoxWidth;
							double scaleY = height/viewBoxHeight;

							// viewBox wider than the viewport: meet takes scaleX and leaves
							// vertical space, so only the Y part of the alignment matters; slice
							// takes scaleY and overflows horizontally, so only the X part matters.
							// Example: a 100×100 viewport with a 200×100 viewBox under xMidYMid
							// meet gives scale 0.5, content height 50 and a shift of (100-50)*0.5
							// = 25; under slice it gives scale 1 and a shift of (100-200)*0.5 =
							// -50.
							if(viewBoxAspectRatio > viewPortAspectRatio)
							{
								if(meetOrSlice == "meet")
								{
									double scale = Math.Min(scaleX, scaleY);

									switch(aligmentStrategy)
									{
										case "xMinYMid":
										case "xMidYMid":
										case "xMaxYMid":

											// The translation is applied before ScaleTransform, so
											// the offset is in viewport units.
											graphics.TranslateTransform(0, (height - scale*viewBoxHeight)*0.5);

										break;
					
										case "xMinYMax":
										case "xMidYMax":
										case "xMaxYMax":

											graphics.TranslateTransform(0, height - scale*viewBoxHeight);

										break;
									}

									graphics.ScaleTransform(scale, scale);
								}
								else // if meetOrSlice == "slice"
								{
									// Any meetOrSlice value other than "meet" is handled as slice.
									double scale = Math.Max(scaleX, scaleY);

									switch(aligmentStrategy)
									{
										case "xMidYMin":
										case "xMidYMid":
										case "xMidYMax":

											graphics.TranslateTransform((width - scale*viewBoxWidth)*0.5, 0);

										break;
					
										case "xMaxYMin":
										case "xMaxYMid":
										case "xMaxYMax":

											graphics.TranslateTransform(width - scale*viewBoxWidth, 0);

										break;
									}

									graphics.ScaleTransform(scale, scale);
								}
							}
							else
							{
								// viewBox as wide as or narrower than the viewport: meet takes
								// scaleY and leaves horizontal space, so only the X part aligns;
								// slice takes scaleX and overflows vertically, so only the Y part
								// aligns.
								if(meetOrSlice == "meet")
								{
									double scale = Math.Min(scaleX, scaleY);

									switch(aligmentStrategy)
									{
										case "xMidYMin":
										case "xMidYMid":
										case "xMidYMax":

											graphics.TranslateTransform((width - scale*viewBoxWidth)*0.5, 0);

										break;

										case "xMaxYMin":
										case "xMaxYMid":
										case "xMaxYMax":

											graphics.TranslateTransform(width - scale*viewBoxWidth, 0);

										break;
									}

									graphics.ScaleTransform(scale, scale);
								}
								else // if meetOrSlice == "slice"
								{
									double scale = Math.Max(scaleX, scaleY);

									switch(aligmentStrategy)
									{
										case "xMinYMid":
										case "xMidYMid":
										case "xMaxYMid":

											graphics.TranslateTransform(0, (height - scale*viewBoxHeight)*0.5);

										break;

										case "xMinYMax":
										case "xMidYMax":
										case "xMaxYMax":

											graphics.TranslateTransform(0, height - scale*viewBoxHeight);

										break;
									}

									graphics.ScaleTransform(scale, scale);
								}
							}
						}
					}

					// Non-uniform fit: a 200×100 viewBox in a 100×100 viewport scales by 0.5
					// horizontally and by 1 vertically.
					if(applyScaling)
					{
						graphics.ScaleTransform(width/(valueMaxX - valueMinX), height/(valueMaxY - valueMinY));
					}
				}
			}

			return new PdfSize(width, height);
		}

		private void EndSvg(PdfGraphics graphics, XmlNode node)
		{
			graphics.RestoreGraphicsState();
		}

		/// <summary>
		/// Pushes state only when the rect has a transform or a clip-path; EndRect pops only in
		/// that case.
		/// </summary>
		private void BeginRect(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// Percentages in x, y, width and height resolve against the viewport passed down by
		/// RenderNode, so x="10%" in a 300-wide viewport gives 30. rx and ry are read without
		/// percentage handling.
		/// </summary>
		private void RenderRect(PdfGraphics graphics, XmlNode node, PdfSize viewportSize)
		{
			bool xIsPercentage = false;
			double x = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("x"), 0, out xIsPercentage);
			if(xIsPercentage)
			{
				x = (x * viewportSize.Width)/100.0;
			}

			bool yIsPercentage = false;
			double y = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("y"), 0, out yIsPercentage);
			if(yIsPercentage)
			{
				y = (y * viewportSize.Height)/100.0;
			}

			bool widthIsPercentage = false;
			double width = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("width"), 0, out widthIsPercentage);
			if(widthIsPercentage)
			{
				width = (width * viewportSize.Width)/100.0;
			}

			bool heightIsPercentage = false;
			double height = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("height"), 0, out heightIsPercentage);
			if(heightIsPercentage)
			{
				height = (height * viewportSize.Height)/100.0;
			}

			double radiusX = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("rx"), 0.0);
			double radiusY = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("ry"), 0.0);

			PdfPen strokePen = null;
			PdfBrush fillBrush = null;

			// Pen and brush are built from the element's bounds before the size test, so a rect of
			// zero size still creates them but draws nothing.
			SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), new PdfVisualRectangle(x, y, width, height), out strokePen, out fillBrush);

			if(width > 0 && height > 0)
			{
				// A missing radius copies the other, then each radius is clamped to half its side.
				// Example: a 40×20 rect with rx=15 and no ry gives ry=15, clamped to 10;
				// DrawRoundRectangle receives 30 and 20, since it is given diameters.
				if(radiusX > 0 || radiusY > 0)
				{
					if(radiusX <= 0)
					{
						radiusX = radiusY;
					}

					if(radiusY <= 0)
					{
						radiusY = radiusX;
					}

					if(radiusX > width*0.5)
					{
						radiusX = width*0.5;
					}

					if(radiusY > height*0.5)
					{
						radiusY = height*0.5;
					}

					graphics.DrawRoundRectangle(strokePen, fillBrush, x, y, width, height, radiusX*2, radiusY*2);
				}
				else
				{
					graphics.DrawRectangle(strokePen, fillBrush, x, y, width, height);
				}
			}
		}

		private void EndRect(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		private void BeginCircle(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// The circle is drawn as an ellipse in its bounding square: cx=50, cy=40, r=10 draws at
		/// (40, 30) with size 20×20. A non-positive r draws nothing.
		/// </summary>
		private void RenderCircle(PdfGraphics graphics, XmlNode node)
		{
			double centerX = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("cx"), 0.0);
			double centerY = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("cy"), 0.0);
			double radius = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("r"), 0.0);

			PdfPen strokePen = null;
			PdfBrush fillBrush = null;

			SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), new PdfVisualRectangle(centerX - radius, centerY - radius, 2.0*radius, 2.0*radius), out strokePen, out fillBrush);

			if(radius > 0)
			{
				graphics.DrawEllipse(strokePen, fillBrush, centerX - radius, centerY - radius, 2.0*radius, 2.0*radius);
			}
		}

		private void EndCircle(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		private void BeginEllipse(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// Drawn only when rx is positive; the bounding box is placed at (cx - rx, cy - ry) with
		/// size 2rx × 2ry.
		/// </summary>
		private void RenderEllipse(PdfGraphics graphics, XmlNode node)
		{
			double centerX = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("cx"), 0.0);
			double centerY = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("cy"), 0.0);
			double radiusX = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("rx"), 0.0);
			double radiusY = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("ry"), 0.0);

			PdfPen strokePen = null;
			PdfBrush fillBrush = null;

			SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), new PdfVisualRectangle(centerX - radiusX, centerY - radiusY, 2.0*radiusX, 2.0*radiusY), out strokePen, out fillBrush);

			if(radiusX > 0)
			{
				graphics.DrawEllipse(strokePen, fillBrush, centerX - radiusX, centerY - radiusY, 2.0*radiusX, 2.0*radiusY);
			}
		}

		private void EndEllipse(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		private void BeginLine(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// The bounds given to CreatePenAndBrush are the box spanned by both endpoints, ordered
		/// with min and max so its size is never negative. DrawLine takes only the pen.
		/// </summary>
		private void RenderLine(PdfGraphics graphics, XmlNode node)
		{
			double nodeX1 = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("x1"), 0.0);
			double nodeY1 = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("y1"), 0.0);

			double nodeX2 = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("x2"), 0.0);
			double nodeY2 = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("y2"), 0.0);

			double minX = Math.Min(nodeX1, nodeX2);
			double maxX = Math.Max(nodeX1, nodeX2);

			double minY = Math.Min(nodeY1, nodeY2);
			double maxY = Math.Max(nodeY1, nodeY2);

			PdfPen strokePen = null;
			PdfBrush fillBrush = null;

			SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), new PdfVisualRectangle(minX, minY, maxX - minX, maxY - minY), out strokePen, out fillBrush);

			graphics.DrawLine(strokePen, nodeX1, nodeY1, nodeX2, nodeY2);
		}

		private void EndLine(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		private void BeginPolyline(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// Builds one subpath from the points attribute, closing it for polygon, then draws it with
		/// a stroke and fill built from the path's own bounds.
		/// </summary>
		private void RenderPolyline(PdfGraphics graphics, XmlNode node, bool closePath)
		{
			PdfPath polygonPath = new PdfPath();

			string strPoints = "";

			if(node.Attributes.ContainsKey(xmlNameCache.GetName("points")))
			{
				strPoints = node.Attributes[xmlNameCache.GetName("points")];
			}

			// Points are split on whitespace and each token on commas, so "10,20 30,40" gives
			// (10,20) and (30,40). A token without a comma gives that x with y 0, so "10 20 30 40"
			// gives four points on y = 0. Numbers that cannot be parsed become 0.
			string[] strPointsSegments = strPoints.Split(new char[]{' ', '\t', '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);

			bool firstScan = true;

			for(int index = 0; index < strPointsSegments.Length; index++)
			{
				string[] coordinates = strPointsSegments[index].Split(new char[]{','});

				double x = 0;
				double.TryParse(coordinates[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);

				double y = 0;
				if(coordinates.Length > 1)
				{
					double.TryParse(coordinates[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
				}

				// The first point starts the subpath and every later point adds a line. With no
				// points the path stays empty, but DrawPath is still called.
				if(firstScan)
				{
					polygonPath.StartSubpath(x, y);
					firstScan = false;
				}
				else
				{
					polygonPath.AddLineTo(x, y);
				}
			}

			if(closePath)
			{
				polygonPath.CloseSubpath();
			}

			PdfPen strokePen = null;
			PdfBrush fillBrush = null;

			SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), polygonPath.PathBoundaries, out strokePen, out fillBrush);

			graphics.DrawPath(strokePen, fillBrush, polygonPath);
		}

		private void EndPolyline(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		private void BeginPath(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// Reads stroke and fill opacity, parses the d attribute into a path and draws it. Opacity
		/// below 1 on either channel is applied through an extended graphics state that is pushed
		/// only around this one DrawPath call.
		/// </summary>
		private void RenderPath(PdfGraphics graphics, XmlNode node)
		{
			string strokeOpacityData = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("stroke-opacity"));

			double strokeAlpha = 1;
			bool strokeIsPercentage;

			if(strokeOpacityData.Length > 0)
			{
				strokeIsPercentage = false;
				// When ParseLength flags a percentage the value is divided by 100, so "50%" gives
				// 0.5; a plain 0.5 is used as it is.
				strokeAlpha = SvgUtilities.ParseLength(strokeOpacityData, strokeAlpha, out strokeIsPercentage);
				if(strokeIsPercentage)
				{
					strokeAlpha /= 100.0;
				}
			}

			string fillOpacityData = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("fill-opacity"));

			double fillAlpha = 1;
			bool fillIsPercentage;

			if(fillOpacityData.Length > 0)
			{
				fillIsPercentage = false;
				fillAlpha = SvgUtilities.ParseLength(fillOpacityData, fillAlpha, out fillIsPercentage);
				if(fillIsPercentage)
				{
					fillAlpha /= 100.0;
				}
			}

			PdfExtendedGraphicState resource = null;

			// Both alphas are written when either one is below 1; the other keeps its value of 1.
			if(strokeAlpha < 1 || fillAlpha < 1)
			{
				resource = new PdfExtendedGraphicState();
				resource.StrokeAlpha = strokeAlpha; 
				resource.FillAlpha = fillAlpha;
			}

			string pathData = "";

			if(node.Attributes.ContainsKey(xmlNameCache.GetName("d")))
			{
				pathData = node.Attributes[xmlNameCache.GetName("d")];
			}

			// An element without d draws nothing, and the opacity state built above is not used.
			if(pathData.Length == 0)
			{
				return;
			}

			PdfPath resultPath = new PdfPath();

			ParsePathData(resultPath, pathData);

			PdfPen strokePen = null;
			PdfBrush fillBrush = null;

			SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), resultPath.PathBoundaries, out strokePen, out fillBrush);

			if(resource != null)
			{
				graphics.SaveGraphicsState();
				graphics.SetExtendedGraphicState(resource);
			}

			graphics.DrawPath(strokePen, fillBrush, resultPath);

			if(resource != null)
			{
				graphics.RestoreGraphicsState();
			}
		}

		private void EndPath(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		/// <summary>
		/// Scanner over the d string. Digits accumulate in value, with divisor counting decimal
		/// places. A number ends at a separator, a command letter, Z, a "-" or a second ".", and is
		/// then stored in batch. When a command letter or Z arrives, the numbers gathered so far
		/// run under the previous command. Example: "M10-5.5" stores 10 at the "-", stores -55/10 =
		/// -5.5 at the end, and runs M with (10, -5.5).
		/// </summary>
		private void ParsePathData(PdfPath path, string pathData)
		{
			// "\0" has no case in ExecutePathCommand, so numbers that appear before the first
			// command are discarded.
			char instruction = '\0';
			// Grown by doubling when full. Each character adds at most one number, so the check at
			// the top of each pass keeps every write in range.
			double[] batch = new double[65536];

			int index = 0;
			bool scanNumber = false;
			// scanE marks an exponent after a lowercase "e"; mantissa then holds the value before
			// the "e", and value collects the exponent.
			bool scanE = false;
			double mantissa = 0;
			double value = 0;
			int sign = 1;
			double divisor = 1;
			// scanP is true once a "." has been seen in the current number, so each later digit
			// also multiplies divisor.
			bool scanP = false;

			for(int offset = 0; offset < pathData.Length; offset++)
			{
				if(index >= batch.Length)
				{
					Array.Resize(ref batch, batch.Length * 2);
				}
				if(pathData[offset] == 'M' || pathData[offset] == 'm' || pathData[offset] == 'L' || pathData[offset] == 'l' ||
					pathData[offset] == 'H' || pathData[offset] == 'h' || pathData[offset] == 'V' || pathData[offset] == 'v' ||
					pathData[offset] == 'C' || pathData[offset] == 'c' || pathData[offset] == 'S' || pathData[offset] == 's' ||
					pathData[offset] == 'Q' || pathData[offset] == 'q' || pathData[offset] == 'T' || pathData[offset] == 't' ||
					pathData[offset] == 'A' || pathData[offset] == 'a')
				{
					if(scanNumber)
					{
						// Finishing a number: "12.5" has value 125 and divisor 10, giving 12.5.
						// With an exponent, "1e-5" gives mantissa 1 and exponent -5, so 1 × 10^-5.
						value = (sign * value)/divisor;

						if(scanE)
						{
							value = mantissa*Math.Pow(10, value);
						}

						batch[index] = value;

						index++;

						value = 0;
						sign = 1;
						divisor = 1;
						scanP = false;
					}

					scanNumber = false;
					scanE = false;

					ExecutePathCommand(path, instruction, batch, index);

					instruction = pathData[offset];
					index = 0;		
				}

				// Z flushes the pending number and the pending command, resets instruction to "\0"
				// so that numbers before the next command letter are ignored, and closes the
				// subpath.
				if(pathData[offset] == 'Z' || pathData[offset] == 'z')
				{
					if(scanNumber)
					{
						value = (sign*value)/divisor;

						if(scanE)
						{
							value = mantissa*Math.Pow(10, value);
						}

						batch[index] = value;

						index++;

						value = 0;
						sign = 1;
						divisor = 1;
						scanP = false;
					}

					scanNumber = false;
					scanE = false;

					ExecutePathCommand(path, instruction, batch, index);

					index = 0;
					instruction = '\0';

					path.CloseSubpath();
				}

				// Whitespace and commas only end the current number; they never run a command.
				if(pathData[offset] == ' ' || pathData[offset] == ',' || pathData[offset] == '\t' || pathData[offset] == '\n' || pathData[offset] == '\r')
				{			
					if(scanNumber)
					{
						value = (sign*value)/divisor;

						if(scanE)
						{
							value = mantissa*Math.Pow(10, value);
						}

						batch[index] = value;

						index++;

						value = 0;
						sign = 1;
						divisor = 1;
						scanP = false;
					}

					scanNumber = false;
					scanE = false;
				}
					
				if(pathData[offset] >= '0' && pathData[offset] <= '9')
				{
					scanNumber = true;

					value = 10*value + (pathData[offset] - '0');

					// After a ".", each digit adds a decimal place: ".25" ends with value 25 and
					// divisor 100.
					if(scanP)
					{
						divisor *= 10;
					}
				}

				// A "-" starts a new number unless it follows an "e", where it is the exponent's
				// sign. Either way, the sign applies to the digits that follow.
				if(pathData[offset] == '-')
				{
					if(scanNumber && !scanE)
					{
						batch[index] = (sign*value)/divisor;

						index++;

						value = 0;
						sign = 1;
						divisor = 1;
						scanP = false;
					}
					
					scanNumber = false;

					sign = -1;
				}

				// The digits so far become the mantissa, and the digits that follow, with any
				// sign, become the exponent.
				if(pathData[offset] == 'e')
				{
					if(scanNumber)
					{
						mantissa = (sign*value)/divisor;

						value = 0;
						sign = 1;
						divisor = 1;
						scanP = false;
					}

					scanNumber = false;

					scanE = true;
				}

				if(pathData[offset] == '.')
				{
					// A second "." in the same number ends that number, so ".5.5" yields 0.5 and
					// 0.5.
					if(scanNumber && !scanE && scanP)
					{
						batch[index] = (sign*value)/divisor;
						index++;

						value = 0;
						sign = 1;
						divisor = 1;
					}

					scanP = true;

					scanNumber = false;
				}
			}

			// The last number is flushed after the loop, because the string can end without a
			// separator.
			if(scanNumber)
			{
				if(index >= batch.Length)
				{
					Array.Resize(ref batch, batch.Length * 2);
				}

				value = (sign*value)/divisor;

				if(scanE)
				{
					value = mantissa*Math.Pow(10, value);
				}

				batch[index] = value;

				index++;

				value = 0;
				sign = 1;
				divisor = 1;
				scanP = false;
			}

			// The final command runs only if it gathered numbers.
			if(index > 0)
			{
				ExecutePathCommand(path, instruction, batch, index);
			}
		}

		/// <summary>
		/// Applies one command letter to its collected numbers, repeating it for each complete
		/// group of arguments; a trailing incomplete group is ignored. Uppercase letters use
		/// absolute coordinates, and lowercase letters use the path's relative methods.
		/// </summary>
		private void ExecutePathCommand(PdfPath path, char instruction, double[] batch, int count)
		{
			switch(instruction)
			{
				case 'M':
					// Pairs after the first become lines: "M 0 0 10 10 20 0" starts at (0,0), then
					// draws lines to (10,10) and (20,0). With 5 numbers the loop adds one line and
					// drops the fifth number.
					if(count > 1)
					{
						path.StartSubpath(batch[0], batch[1]);
					}
					for(int index = 2; index < count - 1; index += 2)
					{
						path.AddLineTo(batch[index], batch[index + 1]);
					}
				break;

				case 'm':
					if(count > 1)
					{
						path.StartRelativeSubpath(batch[0], batch[1]);
					}
					for(int index = 2; index < count - 1; index += 2)
					{
						path.AddRelativeLineTo(batch[index], batch[index + 1]);
					}
				break;

				case 'L':
					for(int index = 0; index < count - 1; index += 2)
					{
						path.AddLineTo(batch[index], batch[index + 1]);
					}
				break;

				case 'l':
					for(int index = 0; index < count - 1; index += 2)
					{
						path.AddRelativeLineTo(batch[index], batch[index + 1]);
					}
				break;

				case 'H':
					for(int index = 0; index < count; index++)
					{
						// H keeps the current y, and V keeps the current x, each read from the
						// path after every added line.
						path.AddLineTo(batch[index], path.CurrentPoint.Y);
					}
				break;

				case 'h':
					for(int index = 0; index < count; index++)
					{
						path.AddRelativeLineTo(batch[index], 0);
					}
				break;

				case 'V':
					for(int index = 0; index < count; index++)
					{
						path.AddLineTo(path.CurrentPoint.X, batch[index]);
					}
				break;

				case 'v':
					for(int index = 0; index < count; index++)
					{
						path.AddRelativeLineTo(0, batch[index]);
					}
				break;

				case 'C':
					for(int index = 0; index < count - 5; index += 6)
					{
						path.AddBezierTo(batch[index], batch[index + 1], batch[index + 2], batch[index + 3], batch[index + 4], batch[index + 5]);
					}
				break;

				case 'c':
					for(int index = 0; index < count - 5; index += 6)
					{
						path.AddRelativeBezierTo(batch[index], batch[index + 1], batch[index + 2], batch[index + 3], batch[index + 4], batch[index + 5]);
					}
				break;

				case 'S':
					for(int index = 0; index < count - 3; index += 4)
					{
						path.AddSmoothBezierTo(batch[index], batch[index + 1], batch[index + 2], batch[index + 3]);
					}
				break;

				case 's':
					for(int index = 0; index < count - 3; index += 4)
					{
						path.AddRelativeSmoothBezierTo(batch[index], batch[index + 1], batch[index + 2], batch[index + 3]);
					}
				break;

				case 'Q':
					for(int index = 0; index < count - 3; index += 4)
					{
						path.AddQuadraticBezierTo(batch[index], batch[index + 1], batch[index + 2], batch[index + 3]);
					}
				break;

				case 'q':
					for(int index = 0; index < count - 3; index += 4)
					{
						path.AddRelativeQuadraticBezierTo(batch[index], batch[index + 1], batch[index + 2], batch[index + 3]);
					}
				break;

				case 'T':
					for(int index = 0; index < count - 1; index += 2)
					{
						path.AddSmoothQuadraticBezierTo(batch[index], batch[index + 1]);
					}
				break;

				case 't':
					for(int index = 0; index < count - 1; index += 2)
					{
						path.AddRelativeSmoothQuadraticBezierTo(batch[index], batch[index + 1]);
					}
				break;

				case 'A':
				case 'a':
					// Each arc takes seven numbers: rx, ry, rotation, large-arc flag, sweep flag,
					// x and y. A flag is true for any non-zero value. Nine numbers give one arc
					// and two leftover numbers.
					int arcCount = count / 7;

					for(int index = 0; index < arcCount; index++)
					{
						double radiusX = batch[7*index + 0];
						double radiusY = batch[7*index + 1];
						double xAxisRotationValue = batch[7*index + 2];
						bool largeArcFlag = batch[7*index + 3] == 0?false : true;
						bool sweepFlag = batch[7*index + 4] == 0?false : true;
						double x = batch[7*index + 5];
						double y = batch[7*index + 6];

						// A zero radius draws a straight line to (x, y) instead of an arc.
						if(radiusX == 0 || radiusY == 0)
						{
							path.AddLineTo(x, y);
							continue;
						}

						PdfPoint lastPoint = new PdfPoint(x, y);

						// A relative end point is made absolute before ComputeArc, which also
						// receives the path's current point.
						if(instruction == 'a')
						{
							lastPoint.X = path.CurrentPoint.X + lastPoint.X;
							lastPoint.Y = path.CurrentPoint.Y + lastPoint.Y;
						}

						double[] values = SvgUtilities.ComputeArc(path.CurrentPoint, lastPoint, radiusX, radiusY, xAxisRotationValue, largeArcFlag, sweepFlag);

						double width = values[2] - values[0];
						double height = values[3] - values[1];

						// The values from ComputeArc are passed to FunctionEditor.ShowReference
						// with both angles negated; startX and startY are twice the first two
						// values.
						double startX = values[0]*2;
						double startY = values[1]*2;

						double phi = -values[4];
						double phi2 = -values[5];

						double[] arcData = FunctionEditor.ShowReference(width, height, startX, startY, phi, phi2);

						// The returned coordinates are translated by -(values[2], values[3]),
						// rotated by the x-axis rotation and translated back, so the rotation is
						// about the point (values[2], values[3]).
						PdfMatrix translateMatrix = new PdfMatrix();
						translateMatrix.Translate(-values[2], -values[3]);
						translateMatrix.TransformPoints(arcData);

						PdfMatrix rotateMatrix = new PdfMatrix();
						rotateMatrix.Rotate(xAxisRotationValue);
						rotateMatrix.TransformPoints(arcData);
					
						PdfMatrix restoreMatrix = new PdfMatrix();
						restoreMatrix.Translate(values[2], values[3]);
						restoreMatrix.TransformPoints(arcData);

						// The array is read in groups of eight: a line to the first pair, then a
						// cubic Bezier whose control points and end point are the next three
						// pairs.
						for(int offset = 0; offset < arcData.Length; offset+=8)
						{
							path.AddLineTo(arcData[offset], arcData[offset + 1]);
							path.AddBezierTo(arcData[offset + 2], arcData[offset + 3], arcData[offset + 4], arcData[offset + 5], arcData[offset + 6], arcData[offset + 7]);
						}
					}
				break;
			}
		}

		private void BeginImage(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// Draws the referenced image in a width × height box at the current origin, clipped to
		/// that box, inside its own save and restore so the clip and any alignment shift end here.
		/// width and height default to 1. Without preserveAspectRatio the image is stretched to
		/// fill the box; with it, the image keeps its proportions and is shifted by the alignment.
		/// </summary>
		private void RenderImage(PdfGraphics graphics, XmlNode node)
		{
			double width = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("width"), 1);
			double height = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("height"), 1);

			double imageWidth = width;
			double imageHeight = height;

			graphics.SaveGraphicsState();

			PdfPath clipPath = new PdfPath();
			clipPath.AddRectangle(0, 0, width, height);
			graphics.SetClip(clipPath);

			// A null image draws nothing, but the clip state is still restored below.
			PdfImage image = SvgUtilities.LoadImage(node, xmlNameCache.GetName("xlink:href"), imageBasePath);

			if(image != null)
			{
				double widthImageX = image.Width;
				double heightImageY = image.Height;

				string preserverAspectRatioInput = null;

				node.Attributes.TryGetValue(xmlNameCache.GetName("preserveAspectRatio"), out preserverAspectRatioInput);

				if(preserverAspectRatioInput != null)
				{
					string[] strPreserveAspectRatio = preserverAspectRatioInput.Split(new char[]{' '});

					string alignmentStrategy = "none";
					string meetOrSlice = "meet";

					if(strPreserveAspectRatio.Length >= 3)
					{
						alignmentStrategy = strPreserveAspectRatio[1].Trim();
						meetOrSlice = strPreserveAspectRatio[2].Trim();
					}
					else if(strPreserveAspectRatio.Length == 2)
					{
						if(strPreserveAspectRatio[0].Trim() == "defer")
						{
							alignmentStrategy = strPreserveAspectRatio[1].Trim();
						}
						else
						{
							alignmentStrategy = strPreserveAspectRatio[0].Trim();
							meetOrSlice = strPreserveAspectRatio[1].Trim();	
						}
					}
					else if(strPreserveAspectRatio.Length == 1)
					{
						alignmentStrategy = strPreserveAspectRatio[0].Trim();
					}

					// An alignment of "none" or an empty one leaves the image stretched to the
					// box.
					if(alignmentStrategy != "none")
					{
						if(alignmentStrategy != "")
						{
							double aspecRatioImage = widthImageX/heightImageY;
							double aspecRatioPort = width/height;

							if(meetOrSlice == "meet")
							{
								// meet fits the whole image. A box wider than the image fills the
								// height and leaves horizontal space. Example: a 200×100 box with
								// a 100×100 image gives imageHeight 100 and imageWidth 100, and
								// xMid shifts it by (200-100)/2 = 50.
								if(aspecRatioPort > aspecRatioImage)
								{
									imageHeight = height;
									imageWidth = imageHeight*aspecRatioImage;

									switch(alignmentStrategy)
									{
										case "xMinYMin":
										case "xMinYMid":
										case "xMinYMax":

										break;

										case "xMidYMin":
										case "xMidYMid":
										case "xMidYMax":

											graphics.TranslateTransform((width - imageWidth)/2.0, 0);

										break;

										case "xMaxYMin":
										case "xMaxYMid":
										case "xMaxYMax":

											graphics.TranslateTransform(width - imageWidth, 0);

										break;
									}
								}
								else
								{
									// Box as wide as the image or narrower: fill the width and
									// align vertically in the leftover space.
									imageWidth = width;
									imageHeight = imageWidth/aspecRatioImage;

									switch(alignmentStrategy)
									{
										case "xMinYMin":
										case "xMidYMin":
										case "xMaxYMin":

										break;

										case "xMinYMid":
										case "xMidYMid":
										case "xMaxYMid":

											graphics.TranslateTransform(0, (height - imageHeight)/2.0);

										break;

										case "xMinYMax":
										case "xMidYMax":
										case "xMaxYMax":

											graphics.TranslateTransform(0, height - imageHeight);

										break;
									}
								}
							}
							else
							{
								// slice covers the box. A box narrower than the image fills the
								// height, so the width overflows and the xMid and xMax shifts
								// become negative; the clip cuts off the excess.
								if(aspecRatioPort < aspecRatioImage)
								{
									imageHeight = height;
									imageWidth = imageHeight*aspecRatioImage;

									switch(alignmentStrategy)
									{
										case "xMinYMin":
										case "xMinYMid":
										case "xMinYMax":

										break;

										case "xMidYMin":
										case "xMidYMid":
										case "xMidYMax":

											graphics.TranslateTransform((width - imageWidth)/2.0, 0);

										break;

										case "xMaxYMin":
										case "xMaxYMid":
										case "xMaxYMax":

											graphics.TranslateTransform(width - imageWidth, 0);

										break;
									}
								}
								else
								{
									// Otherwise the width is filled and the height overflows, so
									// vertical shifts are zero or negative.
									imageWidth = width;
									imageHeight = imageWidth/aspecRatioImage;

									switch(alignmentStrategy)
									{
										case "xMinYMin":
										case "xMidYMin":
										case "xMaxYMin":

										break;

										case "xMinYMid":
										case "xMidYMid":
										case "xMaxYMid":

											graphics.TranslateTransform(0, (height - imageHeight)/2.0);

										break;

										case "xMinYMax":
										case "xMidYMax":
										case "xMaxYMax":

											graphics.TranslateTransform(0, height - imageHeight);

										break;
									}
								}
							}
						}
					}
				}

				// Drawn at 0,0 in the coordinates, which may have been translated above.
				graphics.DrawImage(image, 0, 0, imageWidth, imageHeight);
			}

			graphics.RestoreGraphicsState();
		}

		private void EndImage(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		private void BeginText(PdfGraphics graphics, XmlNode node)
		{
			SaveShapeState(graphics, node);
		}

		/// <summary>
		/// Resolves x and y, with percentages taken of the viewport, and draws each child with
		/// RenderTextSpan, advancing a running position by the size each span returns. Example: a
		/// span with dx 5 and an advance of 20 returns width 25, so the next span starts 25 to the
		/// right of the running x.
		/// </summary>
		private void RenderText(PdfGraphics graphics, XmlNode node, PdfSize viewportSize)
		{
			bool xIsPercentage = false;
			double x = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("x"), 0, out xIsPercentage);
			if(xIsPercentage)
			{
				x = (x * viewportSize.Width)/100.0;
			}

			bool yIsPercentage = false;
			double y = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("y"), 0, out yIsPercentage);
			if(yIsPercentage)
			{
				y = (y * viewportSize.Height)/100.0;
			}

			PdfSize spanSize = new PdfSize(0, 0);

			int childIndex = 0;
			while(childIndex < node.ChildNodes.Count)
			{
				// The returned size is added to this running x and y, not to any x or y the span
				// set on itself, so an explicit position on one span does not move the next.
				spanSize = RenderTextSpan(graphics, node.ChildNodes[childIndex], x, y);
				x += spanSize.Width;
				y += spanSize.Height;
				childIndex++;
			}
		}

		private void EndText(PdfGraphics graphics, XmlNode node)
		{
			RestoreShapeState(graphics, node);
		}

		/// <summary>
		/// Draws one child of a text element at (x, y), replaced by the span's own x and y and
		/// offset by dx and dy, and returns the advance for the next span. Nothing is drawn, and
		/// (0, 0) is returned, when font-size is missing or not positive.
		/// </summary>
		private PdfSize RenderTextSpan(PdfGraphics graphics, XmlNode node, double x, double y)
		{
			PdfMatrix matrix = SvgUtilities.ParseTransform(node, xmlNameCache.GetName("transform"));

			if(matrix != null)
			{
				graphics.SaveGraphicsState();
				graphics.MultiplyTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
			}

			PdfSize actualSize = new PdfSize(0, 0);

			x = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("x"), x);
			y = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("y"), y);

			double deltaX = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("dx"), 0.0);
			double deltaY = SvgUtilities.ParseLengthAttribute(node, xmlNameCache.GetName("dy"), 0.0);

			x += deltaX;
			y += deltaY;

			string source = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("font-size"));

			double fontSize = 0;

			// fontSize starts at 0, so a missing font-size style skips drawing.
			if(source.Length > 0)
			{
				fontSize = SvgUtilities.ParseLength(source, fontSize);
			}

			if(fontSize > 0)
			{
				PdfStringHorizontalAlign strHoriAlign = PdfStringHorizontalAlign.Left;

				//text-anchor="start|middle|end" default="start"

				string text_anchorInput = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("text-anchor"));

				// A missing or unlisted text-anchor keeps Left.
				switch(text_anchorInput)
				{
					case "start":
						strHoriAlign = PdfStringHorizontalAlign.Left;
					break;

					case "middle":
						strHoriAlign = PdfStringHorizontalAlign.Center;
					break;

					case "end":
						strHoriAlign = PdfStringHorizontalAlign.Right;
					break;
				}

				PdfStringVerticalAlign strVertAlign = PdfStringVerticalAlign.Bottom;

				string baselineInput = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("dominant-baseline"));

				// dominant-baseline is preferred; alignment-baseline is read only when the first
				// is empty. Unlisted values keep Bottom, the same as baseline.
				if(baselineInput == "")
				{
					baselineInput = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("alignment-baseline"));
				}

				switch(baselineInput)
				{
					case "baseline":
						strVertAlign = PdfStringVerticalAlign.Bottom;
					break;

					case "middle":
					case "central":
						strVertAlign = PdfStringVerticalAlign.Middle;
					break;
					
					case "hanging":
						strVertAlign = PdfStringVerticalAlign.Top;
					break;
				}

				PdfFont workingFont = regularFont;

				string fontInputStyle = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("font-style"));

				bool italic = fontInputStyle == "italic" || fontInputStyle == "oblique"; 

				string fontInputWeight = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("font-weight"));

				// Only the listed strings count as bold, so a weight such as 500 or "lighter"
				// selects a non-bold font.
				bool bold = fontInputWeight == "bold" || fontInputWeight == "bolder" ||
					fontInputWeight == "600" || fontInputWeight == "700" || fontInputWeight == "800" || fontInputWeight == "900";

				if(bold && italic)
				{
					workingFont = boldItalicFont;
				}
				else if(bold)
				{
					workingFont = boldFont;
				}
				else if(italic)
				{
					workingFont = italicFont;
				}

				// The shared default font is resized for this span and restored after drawing.
				// Underline and Strikethrough are then set to false, whatever they were before.
				double fontSizeTemp = workingFont.Size;
				workingFont.Size = fontSize;

				string textDecorationInput = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("text-decoration"));

				switch(textDecorationInput)
				{
					case "underline":
						workingFont.Underline = true;
					break;

					case "line-through":
						workingFont.Strikethrough = true;
					break;
				}

				PdfPen strokePen = null;
				PdfBrush fillBrush = null;

				// Bounds for the pen and brush: the width is the RebuildPane value for the
				// content, and the height is the font size.
				SvgUtilities.CreatePenAndBrush(node, xmlNameCache.GetName("stroke"), xmlNameCache.GetName("fill"), new PdfVisualRectangle(x, y, workingFont.RebuildPane(node.Content), fontSize), out strokePen, out fillBrush);

				PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
				layoutOptions.X = x;
				layoutOptions.Y = y;
				layoutOptions.HorizontalAlign = strHoriAlign;
				layoutOptions.VerticalAlign = strVertAlign;

				PdfStringAppearanceOptions appearanceOptions = new PdfStringAppearanceOptions();
				appearanceOptions.Font = workingFont;
				appearanceOptions.Brush = fillBrush;
				appearanceOptions.Pen = strokePen;
	
				// A trailing space is appended, and RebuildPane over the same string gives the
				// advance, so consecutive spans stay separated by a space.
				graphics.DrawString(node.Content + " ", appearanceOptions, layoutOptions);

				double textWidth = workingFont.RebuildPane(node.Content + " ");

				// Width is dx plus the advance, and height is dy, so a span's dy also shifts every
				// later span.
				actualSize.Width = deltaX + textWidth;
				actualSize.Height = deltaY;

				workingFont.Size = fontSizeTemp;
				workingFont.Underline = false;
				workingFont.Strikethrough = false;
			}

			if(node.Attributes.ContainsKey(xmlNameCache.GetName("transform")))
			{
				graphics.RestoreGraphicsState();
			}

			return actualSize;
		}

		/// <summary>
		/// Pushes state only when the element has a transform or a clip-path, and records the node
		/// so RestoreShapeState pops exactly once. The record is removed on restore, so a node
		/// reached again, for example through use, is tracked afresh.
		/// </summary>
		private void SaveShapeState(PdfGraphics graphics, XmlNode node)
		{
			PdfMatrix matrix = SvgUtilities.ParseTransform(node, xmlNameCache.GetName("transform"));
			XmlNode clipPathNode = SvgUtilities.FindClipPath(node, xmlNameCache.GetName("clip-path"));
			if(matrix != null || clipPathNode != null)
			{
				graphics.SaveGraphicsState();
				xmlNodes[node] = true;
			}

			if(matrix != null)
			{
				// The transform is applied before the clip, so the clip path is read in the
				// element's transformed coordinates.
				graphics.MultiplyTransform(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.TX, matrix.TY);
			}

			if(clipPathNode != null)
			{
				ApplyClipPath(graphics, node, clipPathNode);
			}
		}

		/// <summary>
		/// Pops only for nodes that SaveShapeState recorded, so shapes without a transform or clip
		/// leave the state stack untouched.
		/// </summary>
		private void RestoreShapeState(PdfGraphics graphics, XmlNode node)
		{
			if(xmlNodes.ContainsKey(node))
			{
				graphics.RestoreGraphicsState();
				xmlNodes.Remove(node);
			}
		}

		/// <summary>
		/// Collects every path and rect child of the clipPath element into one PdfPath and sets it
		/// as the clip; other children are ignored. Each path's d data is appended through
		/// ParsePathData, so several children form one combined clip.
		/// </summary>
		private void ApplyClipPath(PdfGraphics graphics, XmlNode node, XmlNode clipPathNode)
		{
			XmlNode childNode = null;

			PdfPath path = new PdfPath();

			int childIndex = 0;
			while(childIndex < clipPathNode.ChildNodes.Count)
			{
				childNode = clipPathNode.ChildNodes[childIndex];

				if(childNode.Name.Value == "path")
				{
					string strPathData = null;

					childNode.Attributes.TryGetValue(xmlNameCache.GetName("d"), out strPathData);

					if(strPathData != null)
					{
						ParsePathData(path, strPathData);
					}
				}

				if(childNode.Name.Value == "rect")
				{
					double x = SvgUtilities.ParseLengthAttribute(childNode, xmlNameCache.GetName("x"), 0.0);
					double y = SvgUtilities.ParseLengthAttribute(childNode, xmlNameCache.GetName("y"), 0.0);

					double width = SvgUtilities.ParseLengthAttribute(childNode, xmlNameCache.GetName("width"), 0.0);
					double height = SvgUtilities.ParseLengthAttribute(childNode, xmlNameCache.GetName("height"), 0.0);

					double rx = SvgUtilities.ParseLengthAttribute(childNode, xmlNameCache.GetName("rx"), 0.0);
					double ry = SvgUtilities.ParseLengthAttribute(childNode, xmlNameCache.GetName("ry"), 0.0);

					// Rounded corners follow the rules in RenderRect: a missing radius copies the
					// other, each radius is clamped to half its side, and diameters are passed.
					if(width > 0 && height > 0)
					{
						if(rx > 0 || ry > 0)
						{
							if(rx <= 0)
							{
								rx = ry;
							}
							if(ry <= 0)
							{
								ry = rx;
							}

							if(rx > width/2)
							{
								rx = width/2;
							}

							if(ry > height/2)
							{
								ry = height/2;
							}
							path.AddRoundRectangle(x, y, width, height, rx*2, ry*2);
						}
						else
						{
							path.AddRectangle(x, y, width, height);
						}
					}
				}

				childIndex++;
			}

			string clipRule = null;

			// A clip-rule on the clipPath element wins; otherwise the clipped element's style is
			// read. Only "evenodd" selects even-odd, and every other value, including an empty
			// one, uses nonzero.
			clipPathNode.Attributes.TryGetValue(xmlNameCache.GetName("clip-rule"), out clipRule);

			if(clipRule == null)
			{
				clipRule = SvgUtilities.GetStyleValue(node, xmlNameCache.GetName("clip-rule"));
			}

			graphics.SetClip(path, (clipRule == "evenodd")?PdfFillMode.EvenOdd : PdfFillMode.NonZero);
		}
	}
}
