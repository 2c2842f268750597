/*
 * Models a PDF ink annotation whose strokes are stored in the InkList entry, one flat array of x y
 * numbers per stroke. The Points, InkColor and InkWidth setters write the annotation dictionary
 * through NavigateConfig and then call ConnectDevice. ConnectDevice rebuilds the normal appearance
 * stream from InkList, C, BS and Rect. Points can only be set once the annotation has a Page,
 * because each point is passed with that page to MenuInvoker and Rect is recomputed around the
 * results. DeleteSymbol grows Rect around the stored points when they fall outside it.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents an ink annotation.
	/// </summary>
	public class PdfInkAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of PdfInkAnnotation class.
		/// </summary>
		public PdfInkAnnotation()
		{
			// A new dictionary starts with an empty stroke list, a 0 0 1 1 Rect and red C; no
			// appearance stream exists until a setter calls ConnectDevice.
			this.NavigateConfig[PdfNames.Subtype] = PdfNames.Ink;
			this.NavigateConfig[PdfNames.InkList] = new PdfCosArray();
			this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 }); //avoids the case when Rect is absent
			this.NavigateConfig[PdfNames.C] = new PdfCosArray(new double[3] { 1, 0, 0 }); //default is red

			this.annotationType = PdfAnnotationType.Ink;
		}

		/// <summary>
		/// Initializes a new instance of PdfInkAnnotation class with the specified dictionary.
		/// </summary>

		internal PdfInkAnnotation(PdfCosDictionary handler) : base(handler)
		{
			// Wraps an existing dictionary and leaves its entries untouched; only the annotation
			// type is recorded.
			this.annotationType = PdfAnnotationType.Ink;
		}

		/// <summary>
		/// Gets or sets annotation ink path points. Each point may represent control point(turn) or something in the middle of the path.
		/// </summary>
		public PdfPoint[][] Points
		{
			get
			{
				// Returns null when InkList is missing, is not an array, or is empty; a stroke
				// entry that is not an array leaves a null row. Each stroke yields Length / 2
				// points, so a trailing odd number is dropped: 5 numbers give 2 points.
				PdfPoint[][] points = null;

				PdfCosArray inkList = this.NavigateConfig[PdfNames.InkList] as PdfCosArray;
				if (inkList != null)
				{
					if (inkList.Length > 0)
					{
						points = new PdfPoint[inkList.Length][];
						for (int i = 0; i < points.Length; i++)
						{
							PdfCosArray linePointsArray = inkList[i] as PdfCosArray;
							if (linePointsArray != null)
							{
								points[i] = new PdfPoint[linePointsArray.Length / 2];
								for (int j = 0; j < points[i].Length; j++)
								{
									double x = linePointsArray.GetElementAsNumber(2 * j);
									double y = linePointsArray.GetElementAsNumber(2 * j + 1);
									// With a page, the stored numbers are passed with it to
									// MenuInvoker.GenerateEmulator; without a page they are
									// returned as stored.
									if (this.Page != null)
									{
										points[i][j] = MenuInvoker.GenerateEmulator(new PdfPoint(x, y), this.Page);
									}
									else
									{
										points[i][j] = new PdfPoint(x, y);
									}
								}
							}
						}
					}
				}

				return points;
			}
			set
			{
				// The page is checked before anything else because every point goes through
				// MenuInvoker.CheckActivator with it.
				if (this.Page == null)
				{
					throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
				}

				// A null value removes InkList and returns early, so neither Rect nor the
				// appearance stream is updated.
				if (value == null)
				{
					this.NavigateConfig[PdfNames.InkList] = null;
					return;
				}

				// These are sentinels for a running minimum and maximum; onPageInk records whether
				// any point replaced them.
				double left = 999999;
				double bottom = 999999;
				double right = -999999;
				double top = -999999;
				bool onPageInk = false;

				PdfCosArray inkList = new PdfCosArray();
				this.NavigateConfig[PdfNames.InkList] = inkList;

				for (int i = 0; i < value.Length; i++)
				{
					// Null or empty strokes are skipped and add no entry, so InkList indices can
					// differ from those in value; null points inside a stroke are skipped as well.
					if (value[i] != null && value[i].Length > 0)
					{
						PdfCosArray line = new PdfCosArray();
						for (int j = 0; j < value[i].Length; j++)
						{
							if (value[i][j] != null)
							{
								PdfPoint deviceInk = MenuInvoker.CheckActivator(value[i][j], this.Page);
								line.Add(new PdfCosNumber(deviceInk.X));
								line.Add(new PdfCosNumber(deviceInk.Y));

								if (deviceInk.X < left)
								{
									left = deviceInk.X;
								}
								if (deviceInk.X > right)
								{
									right = deviceInk.X;
								}
								if (deviceInk.Y < bottom)
								{
									bottom = deviceInk.Y;
								}
								if (deviceInk.Y > top)
								{
									top = deviceInk.Y;
								}

								onPageInk = true;
							}
						}

						inkList.Add(line);
					}
				}

				if (onPageInk)
				{
					// Rect is the points' bounding box padded by 25 on every side: points (10,20)
					// and (50,80) give [-15, -5, 75, 105]. With no points, Rect keeps its old
					// value.
					this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { left - 25, bottom - 25, right + 25, top + 25 });
				}

				this.ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets the color of ink.
		/// Returns null in case the ink color is transparent.
		/// The ink is transparent if PDF file does not contain C entry in annotation properties dictionary.
		/// </summary>
		public PdfColor InkColor
		{
			get
			{
				PdfColor color = null;

				// A missing C entry yields null, which ConnectDevice treats as nothing to draw.
				PdfCosArray colorSpaceArray = this.NavigateConfig[PdfNames.C] as PdfCosArray;
				if (colorSpaceArray != null)
				{
					double[] colorArray = colorSpaceArray.ExtractXmlFile();

					switch (colorArray.Length)
					{
						// The array length picks the color space: 1 is gray, 3 is RGB and 4 is
						// CMYK; any other length returns null.
						case 1:
							color = new PdfGrayColor(colorArray[0]);
							break;
						case 3:
							// RGB components are scaled to 0..255 and rounded, so 0.5 becomes 128.
							color = new PdfRgbColor((byte)(255 * colorArray[0] + 0.5), (byte)(255 * colorArray[1] + 0.5), (byte)(255 * colorArray[2] + 0.5));
							break;
						case 4:
							color = new PdfCmykColor(colorArray[0], colorArray[1], colorArray[2], colorArray[3]);
							break;
					}
				}

				return color;
			}
			set
			{
				if (value != null)
				{
					// Only gray, RGB and CMYK are accepted, matching the array lengths the getter
					// can read back.
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
						value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
						value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("InkColor", "InkColor must be Gray, RGB or CMYK.");
					}
				}

				if (value != null)
				{
					double[] c = value.BatchBuildEmulator;
					this.NavigateConfig[PdfNames.C] = new PdfCosArray(c);
				}
				else
				{
					// Null removes C, and the rebuilt appearance then contains no strokes.
					this.NavigateConfig[PdfNames.C] = null;
				}

				this.ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets the width of the lines that the ink comprises, in device pixels.
		/// Default value is 1 device pixel.
		/// </summary>
		public double InkWidth
		{
			get
			{
				// Without a BS dictionary the width is 1.
				double result = 1;

				PdfCosDictionary borderStyleDictionary = this.NavigateConfig[PdfNames.BS] as PdfCosDictionary;
				if (borderStyleDictionary != null)
				{
					result = borderStyleDictionary.OpenMemory("/W", 1);
				}

				return result;
			}
			set
			{
				// Zero is allowed; ConnectDevice then emits no strokes.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				// Assigning the current value changes nothing and does not rebuild the appearance.
				if (value != this.InkWidth)
				{
					PdfCosDictionary borderStyleDictionary = this.NavigateConfig[PdfNames.BS] as PdfCosDictionary;
					if (borderStyleDictionary == null)
					{
						borderStyleDictionary = new PdfCosDictionary();
						this.NavigateConfig[PdfNames.BS] = borderStyleDictionary;
						borderStyleDictionary[PdfNames.S] = PdfNames.S;
					}

					borderStyleDictionary[PdfNames.W] = new PdfCosNumber(value);

					this.ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets annotation visual rectangle.
		/// </summary>
		public override PdfVisualRectangle VisualRectangle
		{
			get
			{
				return base.VisualRectangle;
			}
			set
			{
				// Rect is derived in the Points setter, so assigning the rectangle directly is
				// refused.
				throw new InvalidOperationException("VisualRectangle property cannot be set for ink annotations, use the Points property instead.");
			}
		}

		//enlarges Rect when the ink points do not fit into it
		internal void DeleteSymbol()
		{
			// Unlike the Points setter, this uses the stored numbers as they are, with no
			// MenuInvoker call.
			double left = 999999;
			double bottom = 999999;
			double right = -999999;
			double top = -999999;
			bool onPageInk = false;

			PdfCosArray inkList = this.NavigateConfig[PdfNames.InkList] as PdfCosArray;
			if (inkList != null)
			{
				if (inkList.Length > 0)
				{
					for (int i = 0; i < inkList.Length; i++)
					{
						PdfCosArray linePointsArray = inkList[i] as PdfCosArray;

						if (linePointsArray != null)
						{
							for (int j = 0; j < linePointsArray.Length; j += 2)
							{
								double x = linePointsArray.GetElementAsNumber(j);
								double y = linePointsArray.GetElementAsNumber(j + 1);

								if (x < left)
								{
									left = x;
								}
								if (x > right)
								{
									right = x;
								}
								if (y < bottom)
								{
									bottom = y;
								}
								if (y > top)
								{
									top = y;
								}
								onPageInk = true;
							}
						}
					}
				}
			}

			// Rect is replaced, using the same 25 padding as the Points setter, only when the
			// lower-left or upper-right corner of the points' box lies outside the current
			// rectangle.
			PdfStandardRectangle rect = this.CloneNode;
			if (onPageInk && (!rect.IsPointInRectangle(left, bottom) || !rect.IsPointInRectangle(right, top)))
			{
				this.NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { left - 25, bottom - 25, right + 25, top + 25 });
			}
		}

		internal override void ConnectDevice()
		{
			// Builds a Form XObject in the Rect's own coordinates and installs it as the normal
			// appearance, replacing any earlier AP dictionary.
			PdfCosStream ap = new PdfCosStream();

			//generate XObject

			ap[PdfNames.Type] = PdfNames.XObject;
			ap[PdfNames.Subtype] = PdfNames.Form;
			ap[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);

			PdfCosDictionary _resources = new PdfCosDictionary();
			_resources[PdfNames.ProcSet] = procSet;

			string opacityMark = "";
			// An opacity in [0, 1) adds an ExtGState named /Opacity that sets both stroke (CA) and
			// fill (ca) alpha, and the content begins by selecting it with gs; an opacity of 1
			// adds nothing.
			if (Opacity < 1 && Opacity >= 0)
			{
				PdfCosDictionaryContainer gsContainer = new PdfCosDictionaryContainer();
				gsContainer[PdfNames.Type] = PdfNames.ExtGState;
				gsContainer[PdfNames.CA] = new PdfCosNumber(Opacity);
				gsContainer[PdfNames.ca] = new PdfCosNumber(Opacity);
				PdfCosDictionary extGState = new PdfCosDictionary();
				extGState["/Opacity"] = gsContainer;
				_resources[PdfNames.ExtGState] = extGState;

				opacityMark = "/Opacity gs\n";
			}

			ap[PdfNames.Resources] = _resources;

			ap.InternalStream = new PdfBlockStream();
			StreamSite.CheckActivator(ap.InternalStream, opacityMark);

			PdfStandardRectangle rect = this.CloneNode;
			double width = rect.Width;
			double height = rect.Height;

			int rotation = Rotation;
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				// For a quarter turn the box sides swap. For a 200 by 100 Rect, width becomes 100
				// and height 200, X is 2 and Y is 0.5, and the numbers written before cm are 0.5 0
				// 0 2.
				width = rect.Height;
				height = rect.Width;

				double X = rect.Width / width;
				double Y = rect.Height / height;

				StreamSite.BatchBuildConnection((Stream)ap.InternalStream, new double[] { Y, 0, 0, X });
				StreamSite.CheckActivator(ap.InternalStream, "0 0 cm\n");
			}

			double[] bbox = { 0, 0, width, height };
			ap[PdfNames.BBox] = new PdfCosArray(bbox);

			// The Matrix comes from FunctionEditor.ReduceTreeNode, given the box and the rotation.
			double[] matrix = FunctionEditor.ReduceTreeNode(bbox, rotation);
			ap[PdfNames.Matrix] = new PdfCosArray(matrix);

			//ink 
			double inkWidth = this.InkWidth;
			// Strokes are emitted only when a color exists and the width is positive.
			if (this.InkColor != null && inkWidth > 0)
			{
				int ncolors = this.InkColor.DetachDockingPane(this.doubleBuffer, 0);
				StreamSite.GenerateEmulator(ap.InternalStream, this.doubleBuffer, 0, ncolors, true);

				StreamSite.BatchBuildConnection((Stream)ap.InternalStream, new double[] { inkWidth });
				StreamSite.CheckActivator(ap.InternalStream, "w\n");
				// In PDF content syntax, 1 j selects round line joins and 1 J selects round line
				// caps.
				StreamSite.CheckActivator(ap.InternalStream, "1 j 1 J\n");

				PdfCosArray inkList = this.NavigateConfig[PdfNames.InkList] as PdfCosArray;
				if (inkList != null)
				{
					for (int i = 0; i < inkList.Length; i++)
					{
						PdfCosArray linePointsArray = inkList[i] as PdfCosArray;
						if (linePointsArray != null)
						{
							if (linePointsArray.Length > 0)
							{
								double[] p = linePointsArray.ExtractXmlFile();

								if (p.Length > 1)
								{
									// Points are shifted by the Rect's lower-left corner so they
									// sit relative to the BBox origin: with LLX 100, an x of 130
									// becomes 30.
									double qx = p[0] - rect.LLX;
									double qy = p[1] - rect.LLY;
									StreamSite.BatchBuildConnection((Stream)ap.InternalStream, new double[] { qx, qy });
									StreamSite.CheckActivator(ap.InternalStream, "m\n");
								}

								for (int j = 2; j < p.Length; j += 2)
								{
									double qx = p[j] - rect.LLX;
									double qy = p[j + 1] - rect.LLY;
									StreamSite.BatchBuildConnection((Stream)ap.InternalStream, new double[] { qx, qy });
									StreamSite.CheckActivator(ap.InternalStream, "l\n");
								}

								// A stroke is painted with S only when it has at least two points;
								// a single point leaves only an unpainted move.
								if (p.Length > 3)
								{
									StreamSite.CheckActivator(ap.InternalStream, "S\n");
								}
							}
						}
					}
				}
			}

			// The stream returned by FileTree.ShowControl replaces the content, and /Filter
			// declares FlateDecode for it.
			ap.InternalStream = FileTree.ShowControl((Stream)ap.InternalStream);
			ap[PdfNames.Filter] = PdfNames.FlateDecode;

			// set /AP
			PdfCosDictionary apDictionary = new PdfCosDictionary();
			apDictionary[PdfNames.N] = ap;
			this.NavigateConfig[PdfNames.AP] = apDictionary;

			// Keeps the cached appearance object in step with the AP entry just written.
			this.appearance = new PdfAnnotationAppearance(ap);
		}
	}
}
