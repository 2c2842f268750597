/*
 * Walks a page or form content stream, keeping a stack of graphics states and the current
 * transform, and records a PdfVisualImage for each image it meets. Image XObjects drawn with Do
 * are either fully decoded or described from their dictionary, depending on QuoteStream. Form
 * XObjects are parsed by a child parser whose images are appended in drawing order. Inline images
 * are read from the BI dictionary. Each image's corners come from mapping the unit square through
 * the current CTM, and the DPI comes from pixel size over display size.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NetStandard
{
	internal class ReferenceSite : PdfContentParser
	{
		private bool decodeImages;
		private List<PdfVisualImage> images;

		internal ReferenceSite()
		{
			this.images = new List<PdfVisualImage>();
		}

		internal ReferenceSite(PdfGraphicsState initialGraphicsState) : base(initialGraphicsState)
		{
			this.images = new List<PdfVisualImage>();
		}

		internal bool QuoteStream
		{
			get { return this.decodeImages; }
			set { this.decodeImages = value; }
		}

		internal List<PdfVisualImage> FormatView
		{
			get { return this.images; }
		}

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				PdfGraphicsState currentCgs = this.graphicsState.Peek();
				// q pushes a copy of the current state, so later cm operators change only the copy
				// and Q can pop back to the earlier transform.
				graphicsState.Push(new PdfGraphicsState(currentCgs));
			}
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				PdfGraphicsState state = graphicsState.Pop();
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				// The matrix is built from operands 1 through 6 and multiplied into the CTM on top
				// of the stack.
				var matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
				graphicsState.Peek().CTM.Multiply(matrix);
			}
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				PdfCosName objName = objectOperands[0] as PdfCosName;
				PdfCosStream s = this.FindXObjectInResources(this.context as PdfCosDictionary, objName);
				if (s != null)
				{

					PdfGraphicsState cgs = graphicsState.Peek();
					string subtype = s.ExtractRegistry("/Subtype", "");
					if (subtype == "/Image")
					{

						PdfVisualImage vi = null;

						if (this.decodeImages)
						{
							// Decoding fills in the stream, color space and possibly a mask;
							// without it, only bits per component, color space, the mask flag and
							// the COS stream are taken from the dictionary.
							vi = PdfImageDecoder.Decode(s, true, false, null);
						}
						else
						{
							vi = new PdfVisualImage();
							vi.BitsPerComponent = s.AttachControl(PdfNames.BitsPerComponent, 0);

							PdfCosObject cs = s[PdfNames.ColorSpace];
							if (cs != null)
							{
								vi.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(cs);
							}

							vi.IsImageMask = s.GetKeyValueAsBool(PdfNames.ImageMask, false);

							vi.DetachDockingPane = s;
						}

						vi.ImageID = objName.Value;
						// Image space is the unit square, so mapping its four corners through the
						// CTM gives where the image lands on the page.
						var corners = new PdfPoint[]
						{
								new PdfPoint(0, 0),
								new PdfPoint(1, 0),
								new PdfPoint(1, 1),
								new PdfPoint(0, 1)
						};
						cgs.CTM.TransformPoints(corners);
						vi.ImageCorners = corners;
						vi.Width = s.AttachControl("/Width", 0);
						vi.Height = s.AttachControl("/Height", 0);
						if (vi.DisplayWidth != 0)
						{
							// PDF user space is 72 units per inch: 400 pixels drawn 200 units wide
							// give 144 DPI. A zero display size leaves the DPI at 0 rather than
							// dividing by zero.
							vi.DpiX = vi.Width * 72 / vi.DisplayWidth;
						}

						if (vi.DisplayHeight != 0)
						{
							vi.DpiY = vi.Height * 72 / vi.DisplayHeight;
						}

						if (vi.Mask != null)
						{
							// The mask covers the same area as its image, so it takes the same
							// corners, and its DPI is computed from its own pixel size.
							vi.Mask.DisplayWidth = vi.DisplayWidth;
							vi.Mask.DisplayHeight = vi.DisplayHeight;
							vi.Mask.ImageCorners = corners;
							if (vi.Mask.DisplayWidth != 0)
							{
								vi.Mask.DpiX = vi.Mask.Width * 72 / vi.Mask.DisplayWidth;
							}

							if (vi.Mask.DisplayHeight != 0)
							{
								vi.Mask.DpiY = vi.Mask.Height * 72 / vi.Mask.DisplayHeight;
							}
						}

						this.images.Add(vi);
					}
					else if (subtype == "/Form")
					{
						PdfCosArray matrix = s[PdfNames.Matrix] as PdfCosArray;
						if (matrix != null)
						{
							var fm = new PdfMatrix(matrix.ExtractXmlFile());
							// A form's /Matrix is applied to a copy of the state so the caller's
							// CTM is not changed.
							cgs = new PdfGraphicsState(cgs);
							cgs.CTM.Multiply(fm);
						}

						ReferenceSite parser = new ReferenceSite(cgs);
						// /Parent is set only while the child parses, so resource lookup can reach
						// the enclosing resources, and it is cleared afterwards.
						s[PdfNames.Parent] = (this.context as PdfCosDictionary); // so the resources can be found if none are present for current form
						parser.Context = s;
						parser.QuoteStream = this.decodeImages;
						parser.ParseContent(s.DecodedStream, false, true);
						s[PdfNames.Parent] = null;// remove it so we don't leave/create circular reference
						for (int i = 0; i < parser.FormatView.Count; ++i)
						{
							this.images.Add(parser.FormatView[i]);
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				// Reads the inline image dictionary that follows BI from the parser's buffer.
				PdfCosDictionary dict = this.categoryMap.DisposePane(this.workBuffer, 0L, 0);

				var vi = new PdfVisualImage();

				vi.ImageID = null;

				var corners = new PdfPoint[]
						{
								new PdfPoint(0, 0),
								new PdfPoint(1, 0),
								new PdfPoint(1, 1),
								new PdfPoint(0, 1)
						};
				this.graphicsState.Peek().CTM.TransformPoints(corners);
				vi.ImageCorners = corners;
				// Inline images may use the abbreviated keys /W, /H, /CS and /BPC, which are tried
				// when the full key gives 0 or is absent.
				vi.Width = dict.AttachControl("/Width", 0);
				if (vi.Width == 0)
				{
					vi.Width = dict.AttachControl("/W", 0);
				}

				vi.Height = dict.AttachControl("/Height", 0);
				if (vi.Height == 0)
				{
					vi.Height = dict.AttachControl("/H", 0);
				}

				if (vi.DisplayWidth != 0)
				{
					vi.DpiX = vi.Width * 72 / vi.DisplayWidth;
				}

				if (vi.DisplayHeight != 0)
				{
					vi.DpiY = vi.Height * 72 / vi.DisplayHeight;
				}

				// One whitespace byte after ID is consumed; when it is CR followed by LF, the LF
				// is consumed as well so the data begins at its first byte.
				if (this.categoryMap.BatchBuildConnection.ReadByte() == '\r')
				{
					if (this.categoryMap.BatchBuildConnection.Peek() == '\n')
					{
						int dummy = this.categoryMap.BatchBuildConnection.ReadByte();
					}
				}

				PdfVisualImage ii = this.HandleInlineImage(new PdfContentStreamContainer(this.context as PdfCosDictionaryContainer), dict, this.decodeImages, null);
				if (ii != null)
				{
					// When the inline data is handled, its stream, color space and bits per
					// component are used; otherwise they are read straight from the dictionary.
					vi.ImageStream = ii.ImageStream;
					vi.ColorSpace = ii.ColorSpace;
					vi.BitsPerComponent = ii.BitsPerComponent;
				}
				else
				{
					PdfCosObject cs = dict[PdfNames.ColorSpace];
					if (cs == null)
					{
						cs = dict["/CS"];
					}

					if (cs != null)
					{
						vi.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(cs);
					}

					vi.BitsPerComponent = dict.AttachControl(PdfNames.BitsPerComponent, 0);
					if (vi.BitsPerComponent == 0)
					{
						vi.BitsPerComponent = dict.AttachControl("/BPC", 0);
					}
				}

				this.images.Add(vi);
			}
		}
	}
}
