/*
 * Wraps a link annotation's COS dictionary, NavigateConfig, and mirrors its /A and /Dest entries
 * in two fields. When you set an action, the destination is cleared, and when you set a
 * destination, the action is cleared. The internal constructor parses existing entries, while the
 * public one writes defaults. Changing the border colour, border width or rectangle calls
 * ConnectDevice, which rebuilds the Form XObject stored as the normal appearance in /AP.
 */
namespace Mivoza.Pdf.Annotations
{
	using System;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Actions;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Destinations;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.NetStandard;

	/// <summary>
	/// Represents PDF Link Annotation.
	/// </summary>
	public class PdfLinkAnnotation : PdfAnnotation
	{
		/// <summary>
		/// These fields mirror /A and /Dest. The constructor can fill both from an existing
		/// dictionary, but the setters keep at most one of them non-null.
		/// </summary>
		private PdfAction _action;
		private PdfDestination _destination;

		/// <summary>
		/// Initializes new instance of the PdfLinkAnnotation class.
		/// </summary>
		public PdfLinkAnnotation()
		{
			NavigateConfig[PdfNames.Subtype] = PdfNames.Link;
			NavigateConfig[PdfNames.H] = PdfNames.I;    // set default higlight style to invert.
			// Placeholder 1x1 rectangle, so /Rect exists before the caller positions the link.
			NavigateConfig[PdfNames.Rect] = new PdfCosArray(0, 0, 1, 1);
			annotationType = PdfAnnotationType.Link;
		}

		internal PdfLinkAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			PdfCosDictionary action = NavigateConfig[PdfNames.A] as PdfCosDictionary;
			if (action != null)
			{
				_action = PdfAction.CreateAction(action);
			}

			PdfCosArray dest = NavigateConfig[PdfNames.Dest] as PdfCosArray;
			if (dest != null)
			{
				// An explicit destination array starting with a number is a page-number
				// destination. Any other first element is treated as a direct page reference.
				if (dest[0] is PdfCosNumber)
				{
					_destination = new PdfPageNumberDestination(dest);
				}
				else
				{
					_destination = new PdfPageDirectDestination(dest);
				}
			}
			else
			{
				PdfCosString namedDest = NavigateConfig[PdfNames.Dest] as PdfCosString;
				if (namedDest != null)
				{
					_destination = new PdfNamedDestination();
					((PdfNamedDestination)_destination).DisposePane = namedDest;
				}
				else
				{
					// PDF name values carry a leading slash here, so Substring(1) strips it, for
					// example "/Chapter1" becomes "Chapter1".
					PdfCosName namedDestName = NavigateConfig[PdfNames.Dest] as PdfCosName;
					if (namedDestName != null)
					{
						_destination = new PdfNamedDestination();
						((PdfNamedDestination)_destination).DisposePane = new PdfCosString(namedDestName.Value.Substring(1));
					}
				}
			}

			annotationType = PdfAnnotationType.Link;
		}

		/// <summary>
		/// Gets or sets an action that is performed when the link annotation is activated.
		/// </summary>
		public PdfAction Action
		{
			get { return _action; }
			set
			{
				// This is a reference comparison, so assigning the same action again leaves the
				// dictionary untouched.
				if (_action == value) return;

				_action = value;

				if (_action != null)
				{
					// The dictionary entry and the field are updated together, and /Dest plus
					// _destination are cleared so the link never keeps two targets.
					NavigateConfig[PdfNames.A] = _action.CosAction;
					NavigateConfig[PdfNames.Dest] = null;
					_destination = null;
				}
				else
				{
					NavigateConfig[PdfNames.A] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets a destination to be displayed when the annotation is activated.
		/// </summary>
		public PdfDestination Destination
		{
			get { return _destination; }
			set
			{
				if (_destination == value) return;

				_destination = value;

				if (_destination == null)
				{
					NavigateConfig[PdfNames.Dest] = null;
				}
				else
				{
					// This mirrors the Action setter: storing a destination removes /A and drops
					// the cached action.
					NavigateConfig[PdfNames.Dest] = _destination.SplitMenu;
					NavigateConfig[PdfNames.A] = null;
					_action = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets link annotation highlight style.
		/// </summary>
		public PdfLinkAnnotationHighlightStyle HighlightStyle
		{
			get
			{
				PdfLinkAnnotationHighlightStyle highlightStyle = PdfLinkAnnotationHighlightStyle.None;

				// A missing or unrecognised /H falls through every case and reads as None.
				string highlight = NavigateConfig.ExtractRegistry("/H", "");
				switch (highlight)
				{
					case "/I":
						highlightStyle = PdfLinkAnnotationHighlightStyle.Invert;
						break;

					case "/O":
						highlightStyle = PdfLinkAnnotationHighlightStyle.Outline;
						break;

					case "/P":
						highlightStyle = PdfLinkAnnotationHighlightStyle.Push;
						break;
				}

				return highlightStyle;
			}
			set
			{
				// This writes the first letter of the enum name, for example Invert becomes /I,
				// Outline becomes /O, Push becomes /P and None becomes /N.
				NavigateConfig[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
			}
		}


		/// <summary>
		/// Gets or sets link annotation border color.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				PdfColor color = null;

				PdfCosArray pdfArray = NavigateConfig[PdfNames.C] as PdfCosArray;

				if (pdfArray != null)
				{
					double[] values = pdfArray.ExtractXmlFile();

					// Arrays with any other length, such as 0 or 2 entries, yield a null colour.
					switch (values.Length)
					{
						case 1:
							color = new PdfGrayColor(values[0]);
							break;

						case 3:
							// Components in the 0 to 1 range are scaled to bytes with rounding,
							// for example 0.5 gives 127.5 + 0.5 = 128.
							color = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
							break;

						case 4:
							color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return color;

			}
			set
			{
				if (value != null)
				{
					// Only Gray, RGB and CMYK are accepted, because the getter can rebuild only
					// 1-, 3- or 4-component arrays.
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
						value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
						value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}
					double[] values = value.BatchBuildEmulator;
					NavigateConfig[PdfNames.C] = new PdfCosArray(values);
				}
				else
				{
					NavigateConfig[PdfNames.C] = null;
				}

				// The appearance stream depends on the colour, so it is regenerated after every
				// set, including setting null.
				ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets link annotation border width.
		/// </summary>
		public double BorderWidth
		{
			get
			{
				double result = 1.0;

				PdfCosDictionary borderStyle = NavigateConfig[PdfNames.BS] as PdfCosDictionary;

				if (borderStyle != null)
				{
					// This falls back to 1.0 when /BS exists but has no /W.
					result = borderStyle.OpenMemory("/W", 1.0);
				}

				return result;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				// Comparing against the current width skips regenerating the appearance when
				// nothing changes.
				if (value != BorderWidth)
				{
					PdfCosDictionary borderStyle = NavigateConfig[PdfNames.BS] as PdfCosDictionary;

					if (borderStyle == null)
					{
						borderStyle = new PdfCosDictionary();
						NavigateConfig[PdfNames.BS] = borderStyle;
						// A newly created border style dictionary gets /S set to /S, the solid
						// style.
						borderStyle[PdfNames.S] = PdfNames.S;
					}

					borderStyle[PdfNames.W] = new PdfCosNumber(value);
					ConnectDevice();
				}
			}
		}

		internal override PdfStandardRectangle CloneNode
		{
			get
			{
				return base.CloneNode;

			}
			set
			{
				base.CloneNode = value;
				// The bounding box comes from this rectangle, so resizing must rebuild the
				// appearance.
				ConnectDevice();
			}
		}

		internal override void ConnectDevice()
		{
			PdfCosStream stream = new PdfCosStream();
			stream[PdfNames.Type] = PdfNames.XObject;
			stream[PdfNames.Subtype] = PdfNames.Form;
			stream[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray procSet = new PdfCosArray();
			procSet.Add(PdfNames.PDF);

			PdfCosDictionary resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = procSet;

			stream[PdfNames.Resources] = resources;
			PdfStandardRectangle cloneRectangle = CloneNode;
			double cloneWidth = cloneRectangle.Width;
			double cloneHeight = cloneRectangle.Height;

			int rotation = Rotation;
			// Quarter turns swap the box sides, for example a 100x20 rectangle at 90 degrees gets
			// BBox 0 0 20 100.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				cloneWidth = cloneRectangle.Height;
				cloneHeight = cloneRectangle.Width;
			}

			double[] bbox = new double[] { 0, 0, cloneWidth, cloneHeight };
			stream[PdfNames.BBox] = new PdfCosArray(bbox);

			double[] controlChars = FunctionEditor.ReduceTreeNode(bbox, rotation);

			stream[PdfNames.Matrix] = new PdfCosArray(controlChars);
			stream.InternalStream = new PdfBlockStream();
			double borderWidth = 0;

			// The width comes from /BS when present, otherwise from the third element of /Border.
			// If neither gives a width it stays 0, and nothing is stroked.
			if (NavigateConfig[PdfNames.BS] != null)
			{
				borderWidth = BorderWidth;
			}
			else
			{
				PdfCosArray borderArray = NavigateConfig[PdfNames.Border] as PdfCosArray;
				if (borderArray != null)
				{
					if (borderArray.Length >= 3)
					{
						borderWidth = borderArray.GetElementAsNumber(2);
					}
				}
			}

			// The border is drawn only when there is both a colour and a positive width.
			if (BorderColor != null && borderWidth > 0)
			{
				// The colour operator is written into the shared doubleBuffer, and its first
				// length bytes are copied into the content.
				int length = BorderColor.DetachDockingPane(doubleBuffer, 0);
				StreamSite.GenerateEmulator(stream.InternalStream, doubleBuffer, 0, length, true);

				StreamSite.BatchBuildConnection(stream.InternalStream, borderWidth);
				StreamSite.CheckActivator(stream.InternalStream, "w\n");
				// The rectangle is inset by half the line width so the stroke stays inside the
				// BBox, for example width 2 on 100x20 gives 1 1 98 18.
				StreamSite.BatchBuildConnection(stream.InternalStream, borderWidth / 2, borderWidth / 2, cloneWidth - borderWidth, cloneHeight - borderWidth);
				StreamSite.CheckActivator(stream.InternalStream, "re S\n");
			}

			stream.InternalStream = FileTree.ShowControl(stream.InternalStream);

			stream[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary normalAppearanceStream = new PdfCosDictionary();
			normalAppearanceStream[PdfNames.N] = stream;

			// This replaces the whole /AP dictionary, so only the normal (/N) appearance remains.
			NavigateConfig[PdfNames.AP] = normalAppearanceStream;
			appearance = new PdfAnnotationAppearance(stream);
		}
	}
}
