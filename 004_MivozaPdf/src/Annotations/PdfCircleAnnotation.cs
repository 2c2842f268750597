/*
 * Represents an ellipse markup annotation whose properties live in its own PDF dictionary
 * (NavigateConfig) and whose look is rebuilt as a Form XObject appearance stream by ConnectDevice.
 * The constructor, the rectangle setter, BorderColor, BorderWidth and InteriorColor all call
 * ConnectDevice, so the stored /AP entry follows their current values. The color getters map a
 * stored array of 1, 3 or 4 numbers to gray, RGB or CMYK, and the setters accept only those color
 * spaces. The drawing turns on the border width, both colors, rotation and opacity.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Graphics;
using System;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a circle annotation that shall display an ellipse on the page.
	/// </summary>
	public class PdfCircleAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCircleAnnotation"/> class.
		/// </summary>
		public PdfCircleAnnotation()
		{
			// A new annotation starts as a circle subtype with a 1 by 1 rectangle at the origin
			// and a border color of pure red (RGB 1, 0, 0).
			NavigateConfig[PdfNames.Subtype] = PdfNames.Circle;
			NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			NavigateConfig[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });

			annotationType = PdfAnnotationType.Circle;
			// Building the appearance here means a fresh annotation can be shown before any
			// property is set.
			ConnectDevice();
		}

		/// <summary>
		/// Wraps an existing dictionary and does not call ConnectDevice, so any appearance it
		/// already holds is kept.
		/// </summary>
		internal PdfCircleAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			annotationType = PdfAnnotationType.Circle;
		}

		/// <summary>
		/// Gets or sets the interior color of the circle annotation.
		/// </summary>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor result = null;
				var color = NavigateConfig[PdfNames.IC] as PdfCosArray;
				if (color != null)
				{
					var values = color.ExtractXmlFile();
					// Any other array length, such as 2 or 0, falls through and the getter returns
					// null.
					switch (values.Length)
					{
						case 1:
							{
								result = new PdfGrayColor(values[0]);
								break;
							}
						case 3:
							{
								// Components are stored as 0 to 1 and scaled to bytes with
								// rounding, so 0.5 gives (byte)(127.5 + 0.5) = 128.
								result = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
								break;
							}
						case 4:
							{
								result = new PdfCmykColor(values[0], values[1], values[2], values[3]);
								break;
							}
					}
				}

				return result;
			}
			set
			{
				// The new value is compared against a color rebuilt by the getter, and the
				// appearance is only regenerated when the != check reports a difference.
				if (this.InteriorColor != value)
				{
					if (value != null)
					{
						if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
							value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
							value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
						{
							throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
						}

						var values = value.BatchBuildEmulator;
						NavigateConfig[PdfNames.IC] = new PdfCosArray(values);
					}
					else
						NavigateConfig[PdfNames.IC] = null;

					ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the annotation's border.
		/// </summary>
		public PdfColor BorderColor
		{
			get
			{
				PdfColor result = null;
				var color = NavigateConfig[PdfNames.C] as PdfCosArray;
				if (color != null)
				{
					var values = color.ExtractXmlFile();
					switch (values.Length)
					{
						case 1:
							{
								result = new PdfGrayColor(values[0]);
								break;
							}
						case 3:
							{
								result = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
								break;
							}
						case 4:
							{
								result = new PdfCmykColor(values[0], values[1], values[2], values[3]);
								break;
							}
					}
				}

				return result;
			}
			set
			{
				// Unlike InteriorColor, this setter writes and regenerates on every assignment.
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
						value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
						value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}

					var values = value.BatchBuildEmulator;
					NavigateConfig[PdfNames.C] = new PdfCosArray(values);
				}
				else
					NavigateConfig[PdfNames.C] = null;

				ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets the width in points of the annotation's border.
		/// The default value is 1.
		/// </summary>
		public double BorderWidth
		{
			get
			{
				// With no /BS dictionary, or no /W entry in it, the width reads as 1.
				var result = 1d;
				var borderEffect = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
				if (borderEffect != null)
					result = borderEffect.OpenMemory("/W", 1);

				return result;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("BorderWidth");

				if (value != this.BorderWidth)
				{
					var borderEffect = NavigateConfig[PdfNames.BS] as PdfCosDictionary;
					if (borderEffect == null)
					{
						borderEffect = new PdfCosDictionary();
						NavigateConfig[PdfNames.BS] = borderEffect;
						// A newly created border style dictionary gets style S, the solid style in
						// the PDF border style dictionary.
						borderEffect[PdfNames.S] = PdfNames.S;
					}

					borderEffect[PdfNames.W] = new PdfCosNumber(value);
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
				// Changing the rectangle changes the BBox and the ellipse radii, so the appearance
				// is rebuilt.
				base.CloneNode = value;
				ConnectDevice();
			}
		}

		internal override void ConnectDevice()
		{
			var stream = new PdfCosStream();
			stream[PdfNames.Type] = PdfNames.XObject;
			stream[PdfNames.Subtype] = PdfNames.Form;
			stream[PdfNames.FormType] = new PdfCosNumber(1);
			var procset = new PdfCosArray();
			procset.Add(PdfNames.PDF);
			var procedures = new PdfCosDictionary();
			procedures[PdfNames.ProcSet] = procset;

			var q = "";
			// An ExtGState is added only for opacity in the range 0 to below 1; its gs operator is
			// the first text in the stream so it governs everything drawn after it.
			if (this.Opacity < 1)
			{
				if (this.Opacity >= 0)
				{
					var temp = new PdfCosDictionaryContainer();
					temp[PdfNames.Type] = PdfNames.ExtGState;
					temp[PdfNames.CA] = new PdfCosNumber(this.Opacity);
					temp[PdfNames.ca] = new PdfCosNumber(this.Opacity);
					var opacity = new PdfCosDictionary();
					opacity["/Opacity"] = temp;
					procedures[PdfNames.ExtGState] = opacity;
					q = "/Opacity gs\r\n";
				}
			}

			stream[PdfNames.Resources] = procedures;

			var tempRect = this.CloneNode;
			var width = tempRect.Width;
			var height = tempRect.Height;
			var rotation = this.Rotation;
			// For quarter-turn rotations width and height are swapped so the BBox and matrix match
			// the turned rectangle.
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				width = tempRect.Height;
				height = tempRect.Width;
			}

			var temps = new double[] { 0, 0, width, height };
			stream[PdfNames.BBox] = new PdfCosArray(temps);
			var matrix = FunctionEditor.ReduceTreeNode(temps, rotation);
			stream[PdfNames.Matrix] = new PdfCosArray(matrix);
			stream.InternalStream = new PdfBlockStream();
			StreamSite.CheckActivator(stream.InternalStream, q);

			var borderWidth = this.BorderWidth;
			var flags = new string[] { "", "f", "S", "B" };
			// Indexes flags: 0 paints nothing, 1 fills (f), 2 strokes (S), 3 fills and strokes
			// (B). A visible border sets 2 and an interior color adds 1, so both give B.
			var actionType = 0;

			if (this.BorderColor != null && borderWidth > 0)
			{
				var c = this.BorderColor.DetachDockingPane(doubleBuffer, 0);
				StreamSite.GenerateEmulator(stream.InternalStream, doubleBuffer, 0, c, true);
				actionType = 2;
			}

			if (this.InteriorColor != null)
			{
				var c = this.InteriorColor.DetachDockingPane(doubleBuffer, 0);
				StreamSite.GenerateEmulator(stream.InternalStream, doubleBuffer, 0, c, false);
				actionType++;
			}

			if (borderWidth > 0)
			{
				StreamSite.BatchBuildConnection(stream.InternalStream, new double[] { borderWidth });
				StreamSite.CheckActivator(stream.InternalStream, "w\n");
			}

			// The standard factor for drawing a quarter ellipse as one cubic Bézier curve; four
			// curves below close the shape.
			var f = 0.55229999756813049f;
			var cx = width / 2;
			var cy = height / 2;
			// The radius is pulled in by half the line width plus one unit, so for width 100 and
			// border 2, rx = 48 and cx = 50, and the stroke spans 1 to 99 inside the box.
			var rx = (width - borderWidth) / 2 - 1;
			var ry = (height - borderWidth) / 2 - 1;

			// The path starts at the rightmost point and runs counterclockwise through top, left
			// and bottom back to it.
			StreamSite.BatchBuildConnection(stream.InternalStream, new double[] { cx + rx, cy });
			StreamSite.CheckActivator(stream.InternalStream, "m\n");
			StreamSite.BatchBuildConnection(stream.InternalStream, new double[] { cx + rx, cy + ry * f, cx + rx * f, cy + ry, cx, cy + ry });
			StreamSite.CheckActivator(stream.InternalStream, "c\n");
			StreamSite.BatchBuildConnection(stream.InternalStream, new double[] { cx - rx * f, cy + ry, cx - rx, cy + ry * f, cx - rx, cy });
			StreamSite.CheckActivator(stream.InternalStream, "c\n");
			StreamSite.BatchBuildConnection(stream.InternalStream, new double[] { cx - rx, cy - ry * f, cx - rx * f, cy - ry, cx, cy - ry });
			StreamSite.CheckActivator(stream.InternalStream, "c\n");
			StreamSite.BatchBuildConnection(stream.InternalStream, new double[] { cx + rx * f, cy - ry, cx + rx, cy - ry * f, cx + rx, cy });
			StreamSite.CheckActivator(stream.InternalStream, "c\n");
			StreamSite.CheckActivator(stream.InternalStream, flags[actionType] + "\n");

			// The returned stream replaces the raw one and the dictionary declares FlateDecode, so
			// these two steps must stay together.
			stream.InternalStream = FileTree.ShowControl(stream.InternalStream);
			stream[PdfNames.Filter] = PdfNames.FlateDecode;

			var appearances = new PdfCosDictionary();
			appearances[PdfNames.N] = stream;
			// A new /AP dictionary with only a normal (/N) appearance replaces any earlier one.
			NavigateConfig[PdfNames.AP] = appearances;

			// The cached appearance object is refreshed to wrap the same stream that was just
			// stored.
			appearance = new PdfAnnotationAppearance(stream);
		}
	}
}
