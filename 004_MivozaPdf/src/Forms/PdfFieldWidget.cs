using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using System.Linq;
using System.Globalization;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents a PDF field widget annotation.
	/// </summary>
	public class PdfFieldWidget : PdfAnnotation
	{
		private PdfField field;
		private PdfAction onFocus;
		private PdfAction onBlur;

		private PdfFont font;

		/// <summary>
		/// Represents the standard appearance font, that is the font used for this field widget when added to a different field type, such us PdfCheckBoxField
		/// </summary>
		protected PdfFont appearanceFont;

		internal PdfFieldWidget() : base()
		{
			// A new widget starts with a border style dictionary of width 1, which matches the
			// BorderWidth getter default.
			NavigateConfig[PdfNames.Subtype] = PdfNames.Widget;

			PdfCosDictionary dict = new PdfCosDictionary();
			dict[PdfNames.S] = PdfNames.S;
			dict[PdfNames.W] = new PdfCosNumber(1);

			NavigateConfig[PdfNames.BS] = dict;

			this.annotationType = PdfAnnotationType.Widget;
		}

		/// <summary>
		/// Wraps an existing dictionary, so the focus and blur actions are read back from its /AA
		/// entry.
		/// </summary>
		internal PdfFieldWidget(PdfCosDictionary handler) : base(handler)
		{
			this.annotationType = PdfAnnotationType.Widget;

			FindVector();
		}

		/// <summary>
		/// Gets the PdfField object in which the field widget is contained.
		/// </summary>
		public PdfField Field
		{
			get
			{
				return this.field;
			}
			internal set
			{
				this.field = value;
			}
		}

		/// <summary>
		/// Gets or sets value representing the action that is performed when the field gains input focus.
		/// </summary>
		public PdfAction Focus
		{
			get
			{
				return this.onFocus;
			}
			set
			{
				this.onFocus = value;

				// Writes the action under /Fo in the additional actions so the dictionary stays in
				// step with the field.
				RebuildPciture("/Fo", this.onFocus);
			}
		}

		/// <summary>
		/// Gets or sets value representing the action that is performed when the field loses input focus.
		/// </summary>
		public PdfAction Blur
		{
			get
			{
				return this.onBlur;
			}
			set
			{
				this.onBlur = value;

				// Writes the action under /Bl in the additional actions so the dictionary stays in
				// step with the field.
				RebuildPciture("/Bl", this.onBlur);
			}
		}

		/// <summary>
		/// Gets or sets value representing the border color of the field widget. This property applies only to widgets which use Border appearance characteristics (that is when the field widget is added to different field type, such us PdfTextBoxField).
		/// </summary>
		public PdfColor BorderColor
		{ 
			get
			{
				PdfColor color = null;

				// get MK
				PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

				if (mk != null)
				{
					// The /BC array length selects the color space: 1 is gray, 3 is RGB and 4 is
					// CMYK. Any other length yields null.
					PdfCosArray colors = mk.ExtractTextFile("/BC", null) as PdfCosArray;

					if (colors != null)
					{
						double[] values = colors.ExtractXmlFile();

						switch (values.Length)
						{
							case 1:
									color = new PdfGrayColor(values[0]);
								break;
							case 3:
									// RGB components in 0..1 are scaled to bytes with rounding;
									// for example 0.5 gives 255 * 0.5 + 0.5 = 128.
									color = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
								break;
							case 4:
									color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
								break;
								
						}
					}
				}
				
				return color;
			}
			set
			{
				if (value != null)
				{
					// Only device colors are accepted because the getter can rebuild a color from
					// just the component count.
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray
						 && value.ColorSpace.Type != PdfColorSpaceType.Rgb
						 && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}

					// get or create MK
					PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

					if (mk == null)
					{
						mk = new PdfCosDictionary();
						NavigateConfig[PdfNames.MK] = mk;
					}

					// create the new array of colors
					var colors = new PdfCosArray(value.BatchBuildEmulator);

					mk[PdfNames.BC] = colors;
				}
				else
				{
					PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

					if (mk != null)
					{
						// Clearing the last entry removes the whole /MK dictionary rather than
						// leaving an empty one behind.
						mk[PdfNames.BC] = null;

						if (mk.Count == 0)
						{
							NavigateConfig[PdfNames.MK] = null;
						}
					}
				}

				// The appearance is regenerated after every change so the visible widget matches
				// the new color.
				ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets value representing the width of the button border. This property applies only to widgets which use Border appearance characteristics (that is when the field widget is added to different field type, such us PdfTextBoxField).
		/// </summary>
		public double BorderWidth
		{
			get
			{
				// 1 is the width used when /BS or its /W entry is absent.
				double value = 1;

				// get BS
				PdfCosDictionary bs = NavigateConfig[PdfNames.BS] as PdfCosDictionary;

				if (bs != null)
				{
					value = bs.OpenMemory("/W", 1);
				}

				return value;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}

				// Skips the write and the appearance rebuild when the width is unchanged. Zero is
				// allowed, and the border drawing then skips the stroke.
				if (value != BorderWidth)
				{
					// get or create BS
					PdfCosDictionary bs = NavigateConfig[PdfNames.BS] as PdfCosDictionary;

					if (bs == null)
					{
						bs = new PdfCosDictionary();
						NavigateConfig[PdfNames.BS] = bs;

						bs[PdfNames.S] = PdfNames.S;
					}

					bs[PdfNames.W] = new PdfCosNumber(value);

					ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets value representing the background color of the field widget. This property applies only to widgets which use Border appearance characteristics (that is when the field widget is added to different field type, such us PdfTextBoxField).
		/// </summary>
		public PdfColor BackgroundColor
		{
			get
			{
				PdfColor color = null;

				// get MK
				PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

				if (mk != null)
				{
					// /BG is decoded with the same length rules as /BC.
					PdfCosArray colors = mk.ExtractTextFile("/BG", null) as PdfCosArray;

					if (colors != null)
					{
						double[] values = colors.ExtractXmlFile();

						switch (values.Length)
						{
							case 1:
									color = new PdfGrayColor(values[0]);
								break;
							case 3:
									color = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
								break;
							case 4:
									color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
								break;
								
						}
					}
				}
				
				return color;
			}
			set
			{
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray
						 && value.ColorSpace.Type != PdfColorSpaceType.Rgb
						 && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BackgroundColor", "BackgroundColor must be Gray, RGB or CMYK.");
					}

					// get or create MK
					PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

					if (mk == null)
					{
						mk = new PdfCosDictionary();
						NavigateConfig[PdfNames.MK] = mk;
					}

					// create the new array of colors
					var colors = new PdfCosArray(value.BatchBuildEmulator);

					mk[PdfNames.BG] = colors;
				}
				else
				{
					PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

					if (mk != null)
					{
						mk[PdfNames.BG] = null;

						if (mk.Count == 0)
						{
							NavigateConfig[PdfNames.MK] = null;
						}
					}
				}

				ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets value representing the color to be used for displaying the annotation's text. This property applies only to widgets which use Border appearance characteristics (that is when the field widget is added to different field type, such us PdfTextBoxField).
		/// </summary>
		public PdfColor TextColor
		{
			get
			{
				PdfColor color = null;

				// get DA string and get color
				// get the default appearance string /DA
				string command = PluginInfo.ReduceTreeNode(NavigateConfig);

				// An empty /DA has no color operator, so the getter returns null.
				if (command != "")
				{
					var items = command.Split(new char[]{' ', '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);

					// Tokens are scanned from the end, so the last color operator in /DA wins.
					// Operands come before their operator.
					for (int i = items.Length - 1; i >= 0; i--)
					{
						var item = items[i];

						if (item == "g")
						{
							// PDF Reference - 4.5.2 DeviceGray Color Spaces
							color = new PdfGrayColor(double.Parse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture));
						}
						else if (item == "rg")
						{
							// PDF Reference - 4.5.3 DeviceRGB Colour Spaces
							var blue = double.Parse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
							var green = double.Parse(items[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
							var red = double.Parse(items[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture);

							color = new PdfRgbColor((byte)((255 * red) + 0.5), (byte)((255 * green) + 0.5), (byte)((255 * blue) + 0.5));
						}
						else if (item == "k")
						{
							// PDF Reference - 4.5.4 DeviceCMYK Colour Spaces
							var key = double.Parse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
							var yellow = double.Parse(items[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
							var magenta = double.Parse(items[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture);
							var cyan = double.Parse(items[i - 4], NumberStyles.Float, CultureInfo.InvariantCulture);

							color = new PdfCmykColor(cyan, magenta, yellow , key);
						}
						else if (item == "sc")
						{
							// PDF Reference - 4.5.8.2 Colour Values
							// this is only for DeviceGray, DeviceRGB, DeviceCMYK
							List<double> values = new List<double>();

							// Collects the numeric tokens just before "sc" back to the first
							// non-number. The count then selects gray, RGB or CMYK.
							for (int j = i - 1; j >= 0; j--)
							{
								var n = 0d;

								if (double.TryParse(items[j], NumberStyles.Float, CultureInfo.InvariantCulture, out n))
								{
									values.Insert(0, n);

									continue;
								}

								break;
							}

							switch (values.Count)
							{
								case 1:
									color = new PdfGrayColor(values[0]);
									break;
								case 3:
									color = new PdfRgbColor((byte)((255 * values[0]) + 0.5), (byte)((255 * values[1]) + 0.5), (byte)((255 * values[2]) + 0.5));
									break;
								case 4:
									color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
									break;
							}
						}

						// Stop at the first recognised color; an "sc" with an unexpected operand
						// count falls through and the scan goes on.
						if (color != null)
						{
							break;
						}
					}
				}

				return color;
			}
			set
			{
				if (value != null)
				{
					if (value.ColorSpace.Type != PdfColorSpaceType.Gray
						 && value.ColorSpace.Type != PdfColorSpaceType.Rgb
						 && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
					}
				}

				// /DA holds both font and color, so it is rewritten with the current font. A null
				// value drops the color part.
				CopyMethod(this.font, value);

				ConnectDevice();
			}
		}

		/// <summary>
		/// Gets or sets value representing the rotation of the field widget.
		/// </summary>
		public override int Rotation
		{
			get
			{
				int value = 0;

				// get MK
				PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

				if (mk != null)
				{
					value = mk.AttachControl("/R", 0);
				}

				return value;
			}
			set
			{
				// Only quarter turns are valid for the /MK /R entry.
				if (value != 0
					 && value != 90
					 && value != 180
					 && value != 270)
				{
					throw new ArgumentOutOfRangeException("Rotation");
				}

				if (value != this.Rotation)
				{
					// get or create MK
					PdfCosDictionary mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

					if (mk == null)
					{
						mk = new PdfCosDictionary();
						NavigateConfig[PdfNames.MK] = mk;
					}

					mk[PdfNames.R] = new PdfCosNumber(value);

					ConnectDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets value representing the font of the field widget. This property applies only to widgets which use text strings (that is when the field widget is added to different field type, such us PdfTextBoxField).
		/// </summary>
		public PdfFont Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;

				var trueTypeFont = this.font as PdfTrueTypeFont;

				if (trueTypeFont != null)
				{
					// we cannot use a full embedded font using AddDomain based on AP content stream
					trueTypeFont.AddDomain = false;
				}

				// Keeps the existing text color while replacing the font in /DA.
				CopyMethod(this.font, this.TextColor);

				ConnectDevice();
			}
		}

		/// <summary>
		/// Represents the standard appearance font, that is the font used for this field widget when added to a different field type, such us PdfCheckBoxField
		/// </summary>
		public PdfFont AppearanceFont
		{
			get
			{
				return this.appearanceFont;
			}
			set
			{
				this.appearanceFont = value;
			}
		}

		/// <summary>
		/// Gets or sets a value representing the visibility of the field widget. Default value is Visible.
		/// </summary>
		public PdfFieldWidgetVisibility Visibility
		{
			get
			{
				PdfFieldWidgetVisibility value = PdfFieldWidgetVisibility.Visible;

				// check hidden, noview, print
				// default is visible
				int flag = 3;

				if (this.Hidden)
				{
					flag = 0;
				}
				else
				{
					if (this.NoView)
					{
						flag = 1;
					}
					else
					{
						if (this.Print)
						{
							flag = 3;
						}
						else
						{
							flag = 2;
						}
					}
				}
				
				switch (flag)
				{
					case 3:
							value = PdfFieldWidgetVisibility.Visible;
						break;
					case 2:
							value = PdfFieldWidgetVisibility.VisibleNonPrintable;
						break;
					case 1:
							value = PdfFieldWidgetVisibility.HiddenPrintable;
						break;
					case 0:
							value = PdfFieldWidgetVisibility.Hidden;
						break;
				}

				return value;
			}
			set
			{
				// The enum value is written directly as the whole /F flags word, so any other
				// annotation flags are overwritten.
				NavigateConfig[PdfNames.F] = new PdfCosNumber((int)value);
			}
		}

		/// <summary>
		/// Gets or sets the tab order for this PdfFieldWidget within its page.
		/// </summary>
		public int TabOrder
		{
			get
			{
				// Starts at -1 so that the first widget on the page gets 0. The value stays -1
				// when there is no page.
				int value = -1;

				if (this.page != null)
				{
					// count all the widget annotations form 0 to the current one
					for (int i = 0; i < this.page.Annotations.Count; i++)
					{
						// Only widget annotations count toward the order; other annotations are
						// skipped but still step the index.
						if (this.page.Annotations[i].Type == PdfAnnotationType.Widget)
						{
							value++;
						}

						if (this.page.Annotations[i] == this)
						{
							break;
						}
					}
				}

				return value;
			}
			set
			{
				if (value < 0)
				{
					// Negative orders are clamped to 0 rather than rejected.
					value = 0;
				}

				var old = this.TabOrder;

				if (old != value && this.page != null)
				{
                    // count is how many widgets to pass, and index is the annotation offset needed
                    // to pass them. For example, moving from order 1 to 3 walks forward until two
                    // widgets have been passed.
                    var count = value - old;
                    var index = 0;
                    var current = this.page.Annotations.IndexOf(this);

                    if (count < 0)
                    {
                        // Moving earlier walks backward and counts widgets until the target order
                        // is reached. If the start is reached first, index is the offset to the
                        // front.
                        for (var _i = current - 1; _i >= 0; _i--)
                        {
                            index--;

                            if (this.page.Annotations[_i].Type == PdfAnnotationType.Widget)
                            {
                                count++;
                            }

                            if (count == 0)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (var _i = current + 1; _i < this.page.Annotations.Count; _i++)
                        {
                            index++;

                            if (this.page.Annotations[_i].Type == PdfAnnotationType.Widget)
                            {
                                count--;
                            }

                            if (count == 0)
                            {
                                break;
                            }
                        }
                    }

                    // Moves the annotation by a relative offset within the page list.
                    var handled = this.page.Annotations.MoveAnnotation(this, index);
				}
			}
		}

		/// <summary>
		/// Flattens a PDF page field widget, that is add the field widget as appearance on the page and remove it from the field and page objects.
		/// </summary>
		/// <param name="structureElement">Gets an optional PdfStructureElement representing the structure element where the content is used.</param>
		public override void Flatten(Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement)
		{
			// base.Flatten clears the page, so it is saved first and restored for the field
			// cleanup below.
			var handled = this.Page;

			base.Flatten(structureElement);

			// page is lost after calling base.Flatten
			this.page = handled;

			// The last widget takes the whole field off the page; otherwise only this widget
			// leaves the field.
			if (this.Field.Widgets.Count == 1)
			{
				var success = handled.Fields.Remove(this.Field);
			}
			else
			{
				var moved = this.Field.Widgets.Remove(this);
			}

			// The widget ends up detached from its page.
			this.page = null;
		}

		internal override void ExtractRegistry()
		{
			base.ExtractRegistry();

			// get DA
			// default appearance, we need the font and font size
			// PDF Reference Third Edition, page 610

			string _fontName = "";
			double _fontSize = 0;

			string da = PluginInfo.ReduceTreeNode(this.NavigateConfig);

			if (da != "")
			{
				var items = da.Split(new char[]{' ', '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);

				// Scans from the end, so the last "Tf" operator sets the name and size. Name and
				// size are the two preceding operands.
				for (int i = items.Length - 1; i >= 0; i--)
				{
					if(items[i] == "Tf")
					{
						if (i - 2 >= 0)
						{
							_fontName = items[i - 2];
						}

                        // A "Tf" at index 0 makes items[i - 1] throw. A size that does not parse
                        // leaves _fontSize at 0.
                        var completed = double.TryParse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out _fontSize);
					}
				}
			}

			if (_fontName != "")
			{
				// find font by name
				var _fontDictionary = PluginInfo.BatchBuildConnection(this.NavigateConfig, _fontName);
				
				if (_fontDictionary != null)
				{
					// The font is built from the resource dictionary found by name, then given the
					// size taken from /DA.
					this.font = PdfFont.DisposeConfig(_fontDictionary);

					if (this.font != null)
					{
						this.font.Size = _fontSize;
					}
				}
			}
		}

		internal override void FindVector()
		{
			base.FindVector();

			var aa = this.NavigateConfig[PdfNames.AA] as PdfCosDictionary;

			if (aa != null)
			{
				this.InitAdditionalAction(aa, "/Fo", ref this.onFocus);

				this.InitAdditionalAction(aa, "/Bl", ref this.onBlur);
			}
		}

		internal virtual string ExtractCommand(PdfFont font, PdfColor color)
		{
			string version = "";

			if (font != null)
			{
				// Produces operators such as "/F1 12 Tf " with up to six decimals in invariant
				// culture, so a comma decimal separator never appears.
				version = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", font.PrintDockingPane, font.Size);
			}

			string capacity = "";

			if (color != null)
			{
				// The returned component count picks the operator, and unsupported counts add no
				// color text.
				switch (color.DetachDockingPane(this.doubleBuffer, 0))
				{
					case 1:
							// PDF Reference - 4.5.2 DeviceGray Color Spaces
							capacity = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", this.doubleBuffer[0]);
						break;
					case 3:
							// PDF Reference - 4.5.3 DeviceRGB Colour Spaces
							capacity = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", this.doubleBuffer[0], this.doubleBuffer[1], this.doubleBuffer[2]);
						break;
					case 4:
							// PDF Reference - 4.5.4 DeviceCMYK Colour Spaces
							capacity = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", this.doubleBuffer[0], this.doubleBuffer[1], this.doubleBuffer[2], this.doubleBuffer[3]);
						break;
					default:
						break;

				}
			}

			// Font comes before color. Either part may be empty, and both together give an empty
			// /DA.
			return version + capacity;
		}

		internal void CopyMethod(PdfFont font, PdfColor color)
		{
			// set DA
			var da = ExtractCommand(font, color);

			this.NavigateConfig[PdfNames.DA] = new PdfCosString(da);

			if (font != null)
			{
				// when text field is filled using AcroForm dictionary DR must contain the font resource
				// PDF Reference 1.4 - page 605 - Interactive Form Dictionary
				var dr = this.NavigateConfig[PdfNames.DR] as PdfCosDictionary;

				if (dr == null)
				{
					dr = new PdfCosDictionary();
					this.NavigateConfig[PdfNames.DR] = dr;
				}

				// Replaces /DR /Font with a dictionary that holds only this font, so earlier font
				// entries are dropped.
				var d1 = new PdfCosDictionary();

				d1[font.PrintDockingPane] = font.RegisterComponent;

				dr[PdfNames.Font] = d1;
			}
		}

		internal virtual void RebuildAssistant(PdfAnnotationAppearance appearance)
		{
			// set background color
			var color = this.BackgroundColor;

			if (color != null)
			{
				double width = appearance.Width;
				double height = appearance.Height;

				// Fills the full appearance rectangle from the origin with the background color.
				// The color is set before the fill operator is emitted.
				FunctionEditor.ChangeMenu(appearance.Graphics.RemoveIcon.InternalStream, 0, 0);
				FunctionEditor.RemoveAspect(appearance.Graphics.RemoveIcon.InternalStream, width, 0);
				FunctionEditor.RemoveAspect(appearance.Graphics.RemoveIcon.InternalStream, width, height);
				FunctionEditor.RemoveAspect(appearance.Graphics.RemoveIcon.InternalStream, 0, height);
				FunctionEditor.AddDomain(appearance.Graphics.RemoveIcon.InternalStream);
				FunctionEditor.SortComponent(appearance.Graphics.RemoveIcon.InternalStream, color.ColorSpace.SaveStore);

				var count = color.DetachDockingPane(this.doubleBuffer, 0);

				FunctionEditor.TestDialog(appearance.Graphics.RemoveIcon.InternalStream, color.ColorSpace, this.doubleBuffer, 0, count);
				FunctionEditor.DisconnectMenuItem(appearance.Graphics.RemoveIcon.InternalStream);
			}
		}

		/// <summary>
		/// Returns the insets for the left, bottom, right and top sides, which all equal the stroke
		/// width when a border is drawn. Otherwise all four are 0.
		/// </summary>
		internal virtual double[] RebuildMenuItem(PdfAnnotationAppearance appearance, bool graphConfig)
		{
			// set border
			var strokeColor = this.BorderColor;

			double strokeWidth = this.BorderWidth;

			double color = 0;
			double m1 = 0;
			double p = 0;
			double m2 = 0;

			if (strokeColor != null)
			{
				if (strokeWidth > 0)
				{
					double width = appearance.Width;
					double height = appearance.Height;

					// The path is inset by half the stroke width so the stroke stays inside the
					// box. For example, width 2 on a 100 by 20 box strokes from (1,1) to (99,19).
					FunctionEditor.ChangeMenu(appearance.Graphics.RemoveIcon.InternalStream, strokeWidth / 2, strokeWidth / 2);
					FunctionEditor.RemoveAspect(appearance.Graphics.RemoveIcon.InternalStream, width - (strokeWidth / 2), strokeWidth / 2);
					FunctionEditor.RemoveAspect(appearance.Graphics.RemoveIcon.InternalStream, width - (strokeWidth / 2), height - (strokeWidth / 2));
					FunctionEditor.RemoveAspect(appearance.Graphics.RemoveIcon.InternalStream, strokeWidth / 2, height - (strokeWidth / 2));
					FunctionEditor.AddDomain(appearance.Graphics.RemoveIcon.InternalStream);
					FunctionEditor.ResolvePciture(appearance.Graphics.RemoveIcon.InternalStream, strokeColor.ColorSpace.SaveStore);

					var count = strokeColor.DetachDockingPane(this.doubleBuffer, 0);

					FunctionEditor.RebuildPane(appearance.Graphics.RemoveIcon.InternalStream, strokeColor.ColorSpace, this.doubleBuffer, 0, count);
					FunctionEditor.CopyResource(appearance.Graphics.RemoveIcon.InternalStream, strokeWidth);
					FunctionEditor.DisableDisk(appearance.Graphics.RemoveIcon.InternalStream);
					
					// this is the space not clipped by rectangle
					color = strokeWidth;
					m2 = strokeWidth;
					p = strokeWidth;
					m1 = strokeWidth;
				}
			}

			return new double[] { color, m1, p, m2 };
		}
	}
}
