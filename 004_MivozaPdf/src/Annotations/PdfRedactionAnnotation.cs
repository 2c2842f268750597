/*
 * Models a PDF redaction annotation and keeps its appearance streams in step with its properties.
 * The color, width and rectangle setters write into the annotation dictionary (NavigateConfig) and
 * then call ConnectDevice. ConnectDevice rebuilds the normal appearance as an outlined rectangle
 * under /AP /N. It also calls OpenForm for an overlay stream, stored as both the /R and /D
 * appearance, which is filled with the interior color or drawn from a custom form XObject. Both
 * methods use the same BBox, rotation and compression steps, so a change to that layout must be
 * made in both.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents Redaction annotation.
	/// </summary>
	public class PdfRedactionAnnotation : PdfMarkupAnnotation
	{
		#region Private fields

		/// <summary>
		/// Form XObject for the custom overlay, kept in step with the /RO entry; when set, OpenForm
		/// draws it instead of the interior-color fill.
		/// </summary>
		private PdfFormXObject overlayAppearance;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public PdfRedactionAnnotation()
		{
			// A new annotation starts as a 1 x 1 rectangle at the origin with black border (/C)
			// and interior (/IC) colors, so ConnectDevice below has every value it reads.
			NavigateConfig[PdfNames.Subtype] = PdfNames.Redact;
			NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			NavigateConfig[PdfNames.C] = new PdfCosArray(new double[] { 0, 0, 0 });
			NavigateConfig[PdfNames.IC] = new PdfCosArray(new double[] { 0, 0, 0 });
			annotationType = PdfAnnotationType.Redaction;
			ConnectDevice();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="handler">Annotation PdfCosDictionary.</param>
		internal PdfRedactionAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			annotationType = PdfAnnotationType.Redaction;

			PdfCosStream rO;
			// Only a stream-valued /RO entry is wrapped; anything else leaves overlayAppearance
			// null, so OpenForm falls back to the color fill.
			rO = handler[PdfNames.RO] as PdfCosStream;
			if (rO != null)
			{
				overlayAppearance = new PdfFormXObject(rO);
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets interior color of overlay.
		/// </summary>
		public PdfRgbColor OverlayInteriorColor
		{
			get
			{
				PdfRgbColor col = null;

				PdfCosArray IC;
				// A one-component /IC is gray and is repeated into all three RGB channels; three
				// or four components take the first three as R, G, B. Each 0–1 value becomes a
				// byte by 255*v+0.5 and truncation, so 0.5 gives 128. Any other length, or no
				// array, returns null.
				IC = NavigateConfig[PdfNames.IC] as PdfCosArray;
				if (IC != null)
				{
					double[] ar = IC.ExtractXmlFile();
					switch (ar.Length)
					{
						case (1):
							col = new PdfRgbColor((byte)((255.0 * ar[0]) + 0.5),
												 (byte)((255.0 * ar[0]) + 0.5),
												 (byte)((255.0 * ar[0]) + 0.5));
							break;
						case (3):
						case (4):
							col = new PdfRgbColor((byte)((255.0 * ar[0]) + 0.5), (byte)((255.0 * ar[1]) + 0.5), (byte)((255.0 * ar[2]) + 0.5));
							break;
					}
				}

				return col;
			}
			set
			{
				// Writes and rebuilds only when the value differs from what the getter currently
				// reads; null clears /IC, which makes OpenForm draw no fill.
				if (OverlayInteriorColor != value)
				{
					if (value != null)
					{
						double[] ar = value.BatchBuildEmulator;
						NavigateConfig[PdfNames.IC] = new PdfCosArray(ar);
					}
					else
					{
						NavigateConfig[PdfNames.IC] = null;
					}
					ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets color of border.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				PdfColor col = null;

				PdfCosArray C;
				C = NavigateConfig[PdfNames.C] as PdfCosArray;
				if (C != null)
				{
					double[] ar = C.ExtractXmlFile();
					// Array length picks the color space: 1 gray, 3 RGB (converted to bytes as in
					// OverlayInteriorColor), 4 CMYK; other lengths yield null.
					switch (ar.Length)
					{
						case (1):
							col = new PdfGrayColor(ar[0]);
							break;
						case (3):
							col = new PdfRgbColor((byte)((255.0 * ar[0]) + 0.5), (byte)((255.0 * ar[1]) + 0.5), (byte)((255.0 * ar[2]) + 0.5));
							break;
						case (4):
							col = new PdfCmykColor(ar[0], ar[1], ar[2], ar[3]);
							break;
					}

				}

				return col;
			}
			set
			{
				if (value != null)
				{
					// Only gray, RGB and CMYK map to the 1-, 3- and 4-component arrays the getter
					// reads back. Unlike the other setters, this one rebuilds the appearance even
					// when the value is unchanged.
					if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) &&
						(value.ColorSpace.Type != PdfColorSpaceType.Rgb) &&
						(value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
						)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}
					else
					{
						double[] ar = value.BatchBuildEmulator;
						NavigateConfig[PdfNames.C] = new PdfCosArray(ar);
					}
				}
				else
				{
					NavigateConfig[PdfNames.C] = null;
				}
				ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets thickness of BorderColor pen in PDF points.
		/// </summary>
		public double BorderWidth
		{
			get
			{
				// Without a /BS dictionary the width is 1 point, and 1 is also the default passed
				// for a missing /W.
				double width = 1;

				PdfCosDictionary BS;
				BS = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
				if (BS != null)
				{
					width = BS.OpenMemory("/W", 1);
				}

				return width;
			}
			set
			{
				// Zero is allowed and removes the outline from the normal appearance; negatives
				// throw.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}
				if (value != BorderWidth)
				{
					PdfCosDictionary BS;
					BS = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
					// The /BS dictionary is created on first use; later sets only overwrite /W.
					if (BS == null)
					{
						BS = new PdfCosDictionary();
						NavigateConfig[PdfNames.BS] = BS;
						BS[PdfNames.S] = PdfNames.S;
					}
					BS[PdfNames.W] = new PdfCosNumber(value);
					ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets custom overlay graphics.
		/// </summary>
		public PdfFormXObject OverlayAppearance
		{
			get
			{
				return overlayAppearance;
			}
			set
			{
				PdfCosStream RO;
				// Stores the form's stream as /RO. The appearance streams are not rebuilt here, so
				// the /R and /D overlay picks up the new form on the next ConnectDevice, such as
				// after a color, width or rectangle change.
				overlayAppearance = value;
				if (overlayAppearance != null)
				{
					RO = overlayAppearance.ContentStreamContainer as PdfCosStream;
					NavigateConfig[PdfNames.RO] = RO;
				}
				else
				{
					NavigateConfig[PdfNames.RO] = null;
				}
			}
		}

		#endregion

		#region Internal methods and properties

		/// <summary>
		/// Rebuilds /AP from scratch on each call: a new normal stream holding the border outline,
		/// plus the overlay stream from OpenForm, and refreshes the cached appearance object.
		/// </summary>
		internal override void ConnectDevice()
		{
			PdfCosStream ar;
			ar = new PdfCosStream();
			ar[PdfNames.Type] = PdfNames.XObject;
			ar[PdfNames.Subtype] = PdfNames.Form;
			ar[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray pdf;
			pdf = new PdfCosArray();
			pdf.Add(PdfNames.PDF);

			PdfCosDictionary proc;
			proc = new PdfCosDictionary();
			proc[PdfNames.ProcSet] = pdf;

			string state = "";

			//If object has opacity lower less than 1. Opacity 1 means no transparency at all.
			if ((Opacity < 1) && (Opacity >= 0))
			{
				//Create opacity configuration.
				PdfCosDictionaryContainer opacityParams;
				PdfCosDictionary opacity;

				// Opacity values in [0, 1) add an ExtGState resource named /Opacity setting both
				// stroke (CA) and fill (ca) alpha, and the stream begins with "/Opacity gs"; other
				// values leave the stream without it.
				opacityParams = new PdfCosDictionaryContainer();
				opacityParams[PdfNames.Type] = PdfNames.ExtGState;
				opacityParams[PdfNames.CA] = new PdfCosNumber(Opacity);
				opacityParams[PdfNames.ca] = new PdfCosNumber(Opacity);

				opacity = new PdfCosDictionary();
				opacity["/Opacity"] = opacityParams;

				proc[PdfNames.ExtGState] = opacity;

				state = "/Opacity gs\r\n";
			}

			ar[PdfNames.Resources] = proc;

			PdfStandardRectangle rect;
			rect = CloneNode;

			double width;
			double height;
			width = rect.Width;
			height = rect.Height;

			int rotate;
			rotate = Rotation;
			// For quarter-turn rotations the BBox width and height are swapped, so a 100 x 50
			// rectangle at rotation 90 gets a 50 x 100 BBox; the matrix is then derived from this
			// BBox and the rotation.
			if ((rotate == 90) || (rotate == -90) || (rotate == 270) || (rotate == -270))
			{
				width = rect.Height;
				height = rect.Width;
			}

			double[] BBox = new double[] { 0, 0, width, height };
			ar[PdfNames.BBox] = new PdfCosArray(BBox);

			double[] matrix;
			matrix = FunctionEditor.ReduceTreeNode(BBox, rotate);
			ar[PdfNames.Matrix] = new PdfCosArray(matrix);

			ar.InternalStream = new PdfBlockStream();

			StreamSite.CheckActivator(ar.InternalStream, state);

			double border;
			border = BorderWidth;
			// Only indexes 0 and 2 are used here: an empty operator when no outline is drawn, "S"
			// to stroke it.
			string[] oper = new string[] { "", "f", "S", "B" };

			int operIndex;
			operIndex = 0;
			// The outline color is written only with both a border color and a positive width; its
			// components pass through the shared doubleBuffer before being emitted for the stroke.
			if ((BorderColor != null) && (border > 0))
			{
				int colorcount;

				colorcount = BorderColor.DetachDockingPane(doubleBuffer, 0);

				StreamSite.GenerateEmulator(ar.InternalStream, doubleBuffer, 0, colorcount, true);
				operIndex = 2;
			}

			if (border > 0)
			{
				StreamSite.BatchBuildConnection(ar.InternalStream, border);
				StreamSite.CheckActivator(ar.InternalStream, "w\n");
			}

			// The rectangle is inset by half the line width so the stroke stays inside the BBox:
			// with a 100 x 50 box and width 2 it is drawn at 1 1 98 48.
			StreamSite.BatchBuildConnection(ar.InternalStream, border / 2, border / 2, width - border, height - border);
			StreamSite.CheckActivator(ar.InternalStream, "re\n");

			StreamSite.CheckActivator(ar.InternalStream, oper[operIndex] + "\n");

			//Set processed - compressed data.
			ar.InternalStream = FileTree.ShowControl(ar.InternalStream);
			// The Filter entry must match the compression applied to the content just above, or
			// readers cannot decode the stream.
			ar[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary dic;
			dic = new PdfCosDictionary();
			dic[PdfNames.N] = ar;
			PdfCosStream ar2;
			// One overlay stream object is shared by /R and /D.
			ar2 = OpenForm();
			dic[PdfNames.R] = ar2;
			dic[PdfNames.D] = ar2;

			NavigateConfig[PdfNames.AP] = dic;

			appearance = new PdfAnnotationAppearance(ar);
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
				// Moving or resizing the annotation rebuilds both appearance streams against the
				// new size.
				ConnectDevice();
			}
		}

		/// <summary>
		/// Builds the overlay stream with the same resources, BBox and rotation matrix as the
		/// normal appearance, but without the opacity state or border.
		/// </summary>
		internal PdfCosStream OpenForm()
		{
			PdfCosStream ar;
			ar = new PdfCosStream();
			ar[PdfNames.Type] = PdfNames.XObject;
			ar[PdfNames.Subtype] = PdfNames.Form;
			ar[PdfNames.FormType] = new PdfCosNumber(1);

			PdfCosArray pdf;
			pdf = new PdfCosArray();
			pdf.Add(PdfNames.PDF);

			PdfCosDictionary proc;
			proc = new PdfCosDictionary();
			proc[PdfNames.ProcSet] = pdf;

			ar[PdfNames.Resources] = proc;

			PdfStandardRectangle rect;
			rect = CloneNode;

			double width;
			double height;
			width = rect.Width;
			height = rect.Height;

			int rotate;
			rotate = Rotation;
			if ((rotate == 90) || (rotate == -90) || (rotate == 270) || (rotate == -270))
			{
				width = rect.Height;
				height = rect.Width;
			}

			double[] BBox = new double[] { 0, 0, width, height };
			ar[PdfNames.BBox] = new PdfCosArray(BBox);

			double[] matrix;
			matrix = FunctionEditor.ReduceTreeNode(BBox, rotate);
			ar[PdfNames.Matrix] = new PdfCosArray(matrix);

			ar.InternalStream = new PdfBlockStream();

			if (overlayAppearance != null)
			{
				PdfCosDictionary xObject;
				xObject = new PdfCosDictionary();
				proc[PdfNames.XObject] = xObject;
				xObject["/OverlayAppearance"] = overlayAppearance.ContentStreamContainer;

				// The custom form is scaled to fill the BBox with a cm matrix of width/formWidth
				// and height/formHeight: a 50 x 25 form in a 200 x 100 box is scaled by 4 both
				// ways, then painted through the /OverlayAppearance resource.
				StreamSite.BatchBuildConnection(ar.InternalStream, width / overlayAppearance.Width, 0, 0, height / overlayAppearance.Height, 0, 0);
				StreamSite.CheckActivator(ar.InternalStream, " cm\n/OverlayAppearance Do");
			}
			else
			{
				double border;
				border = 0;
				string[] oper = new string[] { "", "f", "S", "B" };

				int operIndex;
				operIndex = 0;
				// With an interior color the full BBox (border is 0 here) is filled with "f";
				// without one, the rectangle path is written with no paint operator.
				if (OverlayInteriorColor != null)
				{
					int colorcount;
					colorcount = OverlayInteriorColor.DetachDockingPane(doubleBuffer, 0);

					StreamSite.GenerateEmulator(ar.InternalStream, doubleBuffer, 0, colorcount, false);
					operIndex++;
				}

				StreamSite.BatchBuildConnection(ar.InternalStream, border / 2, border / 2, width - border, height - border);
				StreamSite.CheckActivator(ar.InternalStream, "re\n");

				StreamSite.CheckActivator(ar.InternalStream, oper[operIndex] + "\n");
			}

			//Set processed - compressed data.
			ar.InternalStream = FileTree.ShowControl(ar.InternalStream);
			ar[PdfNames.Filter] = PdfNames.FlateDecode;

			return ar;
		}

		#endregion
	}
}
