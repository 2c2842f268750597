/*
 * Builds and maintains a push-button form widget. Its rollover and down appearances live under the
 * widget dictionary's /AP entry, caption, icon and icon layout live under /MK, and /H and /Q sit
 * directly on the dictionary returned by NavigateConfig. Setters write straight into that
 * dictionary, create /AP or /MK on demand and remove them again once their last key is cleared.
 * ExtractRegistry reads an existing dictionary back into the cached appearance and icon fields.
 * The caption, icon, icon size, icon layout and alignment setters end by calling ConnectDevice,
 * which sizes a new normal appearance from the widget rectangle and rotation and passes it to
 * DrawAppearance to paint border, background, optional icon and caption text.
 */
using System;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents a push button widget.
	/// </summary>
	public class PdfPushButtonWidget : PdfFieldWidget
    {
        /// <summary>
        /// The rollover appearance.
        /// </summary>
        private PdfAnnotationAppearance rolloverAppearance;

        /// <summary>
        /// The down appearance.
        /// </summary>
        private PdfAnnotationAppearance downAppearance;

        /// <summary>
        /// The icon.
        /// </summary>
        private PdfFormXObject icon;

        /// <summary>
        /// The icon size.
        /// </summary>
        private PdfSize iconSize;

        /// <summary>
        /// Creates widget with default properties.
        /// </summary>
        public PdfPushButtonWidget()
		{
		}

        /// <summary>
        /// Create widget from existing widget dictionary.
        /// </summary>
        /// <param name="dictionary">The widget dictionary.</param>
        internal PdfPushButtonWidget(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Gets the parent field as a push button field.
        /// </summary>
        internal PdfPushButtonField ReplaceTemplate
        {
            // Yields null when the parent field is missing or is not a push button field, because
            // the cast uses as.
            get
            {
                return Field as PdfPushButtonField;
            }
        }

		/// <summary>
		/// Gets or sets the <see cref="PdfAnnotationAppearance"/> that describes the rollover appearance of button field widget.
		/// </summary>
		public PdfAnnotationAppearance RolloverAppearance
        {
            get
            {
                return rolloverAppearance;
            }

            set
            {
                // Acts only on a real change, and then updates the widget dictionary so the cached
                // field and the /AP /R entry stay in step.
                if (rolloverAppearance != value)
                {
                    rolloverAppearance = value;

                    if (rolloverAppearance != null)
                    {
                        // /AP is created on demand, so a rollover appearance can be attached even
                        // when the widget has no other appearances yet.
                        var ap = NavigateConfig[PdfNames.AP] as PdfCosDictionary;

                        if (ap == null)
                        {
                            ap = new PdfCosDictionary();
                            NavigateConfig[PdfNames.AP] = ap;
                        }

                        // The appearance's content stream object itself becomes the /R entry, and
                        // ExtractRegistry wraps that same stream when reloading.
                        ap[PdfNames.R] = rolloverAppearance.ContentStreamContainer;
                    }
                    else
                    {
                        var ap = NavigateConfig[PdfNames.AP] as PdfCosDictionary;

                        if (ap != null)
                        {
                            // Clearing /R and then dropping /AP once it has no keys keeps an empty
                            // appearance dictionary out of the widget; for example, removing the
                            // only entry /R leaves no /AP at all.
                            ap[PdfNames.R] = null;

                            if (ap.Count == 0)
                            {
                                NavigateConfig[PdfNames.AP] = null;
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets the <see cref="PdfAnnotationAppearance"/> that describes the down appearance of button field widget.
		/// </summary>
		public PdfAnnotationAppearance DownAppearance
        {
            get
            {
                return downAppearance;
            }

            set
            {
                // Mirrors RolloverAppearance but writes the /D key, so the same create-on-demand
                // and remove-when-empty rules apply to /AP.
                if (downAppearance != value)
                {
                    downAppearance = value;

                    if (downAppearance != null)
                    {
                        var ap = NavigateConfig[PdfNames.AP] as PdfCosDictionary;

                        if (ap == null)
                        {
                            ap = new PdfCosDictionary();
                            NavigateConfig[PdfNames.AP] = ap;
                        }

                        ap[PdfNames.D] = downAppearance.ContentStreamContainer;
                    }
                    else
                    {
                        var ap = NavigateConfig[PdfNames.AP] as PdfCosDictionary;

                        if (ap != null)
                        {
                            ap[PdfNames.D] = null;

                            if (ap.Count == 0)
                            {
                                NavigateConfig[PdfNames.AP] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PdfPushButtonHighlightMode"/> highlight mode for button widget.
        /// </summary>
        public PdfPushButtonHighlightMode HighlightMode
        {
            get
            {
                var result = PdfPushButtonHighlightMode.None;

                // A missing /H reads as the empty default and, like any value other than /I, /O or
                // /P, maps to None.
                var highlightState = NavigateConfig.ExtractRegistry("/H", "");

                switch (highlightState)
                {
                    case "/I":
                        result = PdfPushButtonHighlightMode.Invert;
                        break;
                    case "/O":
                        result = PdfPushButtonHighlightMode.Outline;
                        break;
                    case "/P":
                        result = PdfPushButtonHighlightMode.Push;
                        break;
                }

                return result;
            }

            set
            {
                // The name is built from the first letter of the enum member's name: Invert gives
                // /I, Outline /O, Push /P and None /N. The getter has no /N case, so /N reads back
                // as None through its default.
                NavigateConfig[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
            }
        }

		/// <summary>
		/// Gets or sets button widget caption.
		/// </summary>
        public string Caption
        {
            get
            {
                var result = "";

                // Reads /CA from /MK; with no /MK dictionary or no /CA entry the caption is the
                // empty string.
                var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                if (mk != null)
                {
                    result = mk.ExtractRegistry("/CA", "");
                }

                return result;
            }

            set
            {
                // A null or empty caption removes /CA instead of storing an empty string, and
                // drops /MK if that leaves it without keys.
                if (!string.IsNullOrEmpty(value))
                {
                    var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                    if (mk == null)
                    {
                        mk = new PdfCosDictionary();
                        NavigateConfig[PdfNames.MK] = mk;
                    }

                    mk[PdfNames.CA] = new PdfCosString(value);
                }
                else
                {
                    var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                    if (mk != null)
                    {
                        mk[PdfNames.CA] = null;

                        if (mk.Count == 0)
                        {
                            NavigateConfig[PdfNames.MK] = null;
                        }
                    }
                }

                // The appearance is regenerated on every assignment, even when the caption is
                // unchanged.
                ConnectDevice();
            }
        }

        /// <summary>
        /// Gets or sets button widget icon.
        /// </summary>
        public PdfFormXObject Icon
        {
            get
            {
                return icon;
            }

            set
            {
                // Assigning the same icon instance again does nothing, not even a redraw.
                if (icon != value)
                {
                    icon = value;

                    if (icon != null)
                    {
                        // An unset or 0x0 size is seeded from the icon's own dimensions, so a
                        // 24x16 icon gives IconSize 24x16. A size the caller has already set is
                        // kept.
                        if (iconSize == null || iconSize.Height == 0 && iconSize.Width == 0)
                        {
                            iconSize = new PdfSize(icon.Width, icon.Height);
                        }

                        var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                        if (mk == null)
                        {
                            mk = new PdfCosDictionary();
                            NavigateConfig[PdfNames.MK] = mk;
                        }

                        // The icon's stream is stored as /MK /I, which is where ExtractRegistry
                        // looks for it when the widget is reloaded.
                        mk[PdfNames.I] = value.ContentStreamContainer;
                    }
                    else
                    {
                        // Removing the icon clears /I and drops an emptied /MK; iconSize is left
                        // as it was.
                        var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                        if (mk != null)
                        {
                            mk[PdfNames.I] = null;

                            if (mk.Count == 0)
                            {
                                NavigateConfig[PdfNames.MK] = null;
                            }
                        }
                    }

                    ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets button widget icon size.
        /// </summary>
        public PdfSize IconSize
        {
            get
            {
                return iconSize;
            }

            set
            {
                // IconSize is kept only in memory and never written to the dictionary, so it
                // affects drawing but is not restored by ExtractRegistry.
                if (iconSize != value)
                {
                    iconSize = value;

                    ConnectDevice();
                }
            }
        }

        /// <summary>
        /// Gets or sets button widget icon <see cref="PdfPushButtonIconLayout"/> layout.
        /// </summary>
        public PdfPushButtonIconLayout IconLayout
        {
            get
            {
                // Without /MK the layout is NoIcon; with /MK but no /TP, the default 0 is cast to
                // the enum.
                var result = PdfPushButtonIconLayout.NoIcon;

                var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                if (mk != null)
                {
                    result = (PdfPushButtonIconLayout)mk.AttachControl("/TP", 0);
                }

                return result;
            }

            set
            {
                // Compares against the value read from the dictionary, so assigning the current
                // layout neither rewrites /TP nor redraws.
                if (IconLayout != value)
                {
                    var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

                    if (mk == null)
                    {
                        mk = new PdfCosDictionary();
                        NavigateConfig[PdfNames.MK] = mk;
                    }

                    // The enum's integer value is written as /TP, the same number the getter casts
                    // back.
                    mk[PdfNames.TP] = new PdfCosNumber((int)value);

                    ConnectDevice();
                }
            }
        }

		/// <summary>
		/// Gets or sets a widget text alignment.
		/// </summary>
		public PdfStringHorizontalAlign Align
        {
            get
            {
                // /Q is read as an integer, with 1 as the default when it is absent, and then cast
                // to the alignment enum.
                return (PdfStringHorizontalAlign)NavigateConfig.AttachControl("/Q", 1);
            }
            set
            {
                // Writes /Q and redraws only on change; since the comparison goes through the
                // getter, an absent /Q counts as value 1.
                if (value != Align)
                {
                    NavigateConfig[PdfNames.Q] = new PdfCosNumber((int)value);

                    ConnectDevice();
                }
            }
        }

        /// <summary> 
        /// Loads the widget appearances and icon from the widget dictionary.
        /// </summary>
        internal override void ExtractRegistry()
        {
            // The base class loads first; the widget-specific /AP and /MK entries are then read
            // from the same dictionary.
            base.ExtractRegistry();

            // Get widget appearances from appearance dictionary
            var ap = NavigateConfig[PdfNames.AP] as PdfCosDictionary;

            if (ap != null)
            {
                // Each of /N, /R and /D is wrapped only if it is a stream. An entry that is a
                // dictionary instead of a stream is skipped and leaves its field unchanged, and /N
                // goes into the inherited appearance field.
                var ap_n = ap[PdfNames.N] as PdfCosStream;

                if (ap_n != null)
                {
                    appearance = new PdfAnnotationAppearance(ap_n);
                }

                var ap_r = ap[PdfNames.R] as PdfCosStream;

                if (ap_r != null)
                {
                    rolloverAppearance = new PdfAnnotationAppearance(ap_r);
                }

                var ap_d = ap[PdfNames.D] as PdfCosStream;

                if (ap_d != null)
                {
                    downAppearance = new PdfAnnotationAppearance(ap_d);
                }
            }

            // Get widget icon from MK dictionary
            var mk = NavigateConfig[PdfNames.MK] as PdfCosDictionary;

            if (mk != null)
            {
                // The icon is wrapped from /MK /I, but iconSize is not set here.
                var mk_i = mk[PdfNames.I] as PdfCosStream;

                if (mk_i != null)
                {
                    icon = new PdfFormXObject(mk_i);
                }
            }
        }

		/// <summary>
		/// Creates the normal appearance of the button widget.
		/// </summary>
		internal override void ConnectDevice()
        {
            // An empty widget rectangle gives nothing to size an appearance from, so no drawing
            // happens.
            if (CloneNode.IsEmpty)
            {
                return;
            }

            var rect = CloneNode;

            int fieldRotation = Rotation;

			var width = rect.Width;
			var height = rect.Height;

			// For quarter-turn rotations the appearance box is built with swapped sides, so a
			// 100x20 rectangle at 90 or -270 degrees gives a 20x100 appearance. Other angles,
			// including 180, keep the rectangle's size.
			switch (fieldRotation)
			{
				case 90:
				case 270:
				case -90:
				case -270:

					var temp_width = width;
					width = height;
					height = temp_width;
					break;
			}

            // A fresh normal appearance is created on each call, so earlier drawing is replaced
            // rather than added to.
            NormalAppearance = new PdfAnnotationAppearance(width, height);
            NormalAppearance.Graphics.BatchBuildConnection();

            // The value from QuoteStream is stored as the appearance stream's /Matrix before any
            // content is drawn.
            var bbox = QuoteStream();

            appearance.ContentStreamContainer[PdfNames.Matrix] = bbox;

            // Only the normal state /N is drawn here; the rollover and down appearances are not
            // regenerated.
            DrawAppearance(appearance, "/N");
        }

		/// <summary>
		/// Draws border, background, icon and caption into the given appearance.
		/// </summary>
		/// <param name="target">The appearance to draw into.</param>
		/// <param name="appearanceState">The appearance state name.</param>
		private void DrawAppearance(PdfAnnotationAppearance target, string appearanceState)
        {
            var widgetWidth = target.Width;
            var widgetHeight = target.Height;

			// First drawing the border and background rectangle
            RebuildAssistant(target);

			// RebuildMenuItem returns four insets, used below as left, bottom, right and top; the
			// flag is true only when drawing the down state /D.
			double[] clientWidth = RebuildMenuItem(target, appearanceState == "/D");

            // The inner rectangle is the widget box minus those insets, so a 100x20 box with
            // insets of 1 gives x 1, y 1, width 98 and height 18.
            FunctionEditor.BuildSymbol(target.Graphics.RemoveIcon.InternalStream, clientWidth[0], clientWidth[1], widgetWidth - clientWidth[0] - clientWidth[2], widgetHeight - clientWidth[1] - clientWidth[3], 0);
            FunctionEditor.DisposeEmulator(target.Graphics.RemoveIcon.InternalStream);

			var text = Caption;

			// Without a font or caption the method returns after the border and background, so
			// neither text nor icon is drawn.
			if (Font == null || string.IsNullOrEmpty(text))
			{
				return;
			}

			// When appearanceFont is set, it takes precedence over the field font for the text
			// object and resources.
			var font = appearanceFont != null ? appearanceFont : Font;

			font.SortComponent(text);

			// Add font resource, if widget has resource streams dictionary then add resource to
			// that dictionary, if not create new resource dictionary and add font.
			var resource = target.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

			if (resource == null)
			{
				resource = new PdfCosDictionary();
                target.ContentStreamContainer[PdfNames.Resources] = resource;
			}

			var external_font_resource_dictionary = resource[PdfNames.Font] as PdfCosDictionary;

			if (external_font_resource_dictionary == null)
			{
				external_font_resource_dictionary = new PdfCosDictionary();
				resource[PdfNames.Font] = external_font_resource_dictionary;
			}

			// The font is registered under its resource name and overwrites any earlier entry with
			// the same key.
			external_font_resource_dictionary[font.PrintDockingPane] = font.RegisterComponent;

			// Setting procset array
			var proc_set_array = new PdfCosArray();

			proc_set_array.Add(PdfNames.PDF);
			proc_set_array.Add(PdfNames.Text);
			proc_set_array.Add(PdfNames.ImageC);
			proc_set_array.Add(PdfNames.ImageB);
			proc_set_array.Add(PdfNames.ImageI);

			// The /ProcSet array is rebuilt and replaced on each draw rather than merged with an
			// existing one.
			resource[PdfNames.ProcSet] = proc_set_array;

			// First step (opening text object)
			StreamSite.CheckActivator(target.Graphics.RemoveIcon.InternalStream, "BT\n");

			// Write syntax for selecting font
			var selecting_font = ExtractCommand(font, TextColor);

			// A zero font size is replaced by 10 and the selection command is rebuilt so the
			// written command carries it. The change is made on the font object itself and
			// persists after this call.
			if (font.Size == 0)
			{
				font.Size = 10;
				selecting_font = ExtractCommand(font, TextColor);
			}

			StreamSite.CheckActivator(target.Graphics.RemoveIcon.InternalStream, selecting_font + "\n");

			// select line vertical start position
			double starting_position;

			// Text is centred vertically: a height of 20 and a BatchBuildTemplate of 12 give 4. A
			// negative result, such as height 10 against 12, is raised to 1.
			starting_position = (widgetHeight - Font.BatchBuildTemplate) / 2.0;

			if (starting_position < 0.0)
			{
				starting_position = 1;
			}

			// select line horizontal starting point
			double line_starting_point;

			// calculate text width
			var text_width = Font.RebuildPane(text);

			// default horizontal starting point
			line_starting_point = (widgetWidth - (clientWidth[0] + 2) - (clientWidth[1] + 2) - text_width) / 2;

			// The default above survives only for alignments outside these four. With width 100,
			// left and right insets of 1 and a text width of 40, Left gives max(2, 2) = 2, Center
			// gives 30 and Right gives 100 - 1 - 2 - 40 = 57.
			switch (Align)
			{
				case PdfStringHorizontalAlign.Left:
				case PdfStringHorizontalAlign.Justified:
					line_starting_point = Math.Max(clientWidth[0] * 2, 2);
					break;
				case PdfStringHorizontalAlign.Center:
					line_starting_point = (widgetWidth - text_width) / 2;
					break;
				case PdfStringHorizontalAlign.Right:
					line_starting_point = widgetWidth - clientWidth[2] - 2 - text_width;
					break;
			}

			// Do we have icon and where to place it
			if (icon != null)
			{
				// The icon is placed only when both sides of IconSize are positive; otherwise the
				// caption is laid out as if there were no icon.
				if (iconSize.Width > 0)
				{
					if (iconSize.Height > 0)
					{
						switch (IconLayout)
						{
							case PdfPushButtonIconLayout.NoIcon:
								break;
							case PdfPushButtonIconLayout.IconTop:
								// Icon and text are stacked around the vertical centre. With
								// height 60, BatchBuildTemplate 10 and icon height 20, the icon
								// sits at y 15 and the text baseline moves to 15 + 20 + 10 + 1 =
								// 46.
								double icon_y = (widgetHeight - Font.BatchBuildTemplate - iconSize.Height) / 2;

								// draw icon
								target.Graphics.DrawFormXObject(icon, (target.Width - iconSize.Width) / 2, icon_y, iconSize.Width, iconSize.Height);

								starting_position = icon_y + iconSize.Height + Font.BatchBuildTemplate + 1;
								break;
							case PdfPushButtonIconLayout.IconBottom:
								// With the same numbers, the icon sits at y 15 + 10 + 1 = 26 and
								// the text at 26 - 10 = 16.
								icon_y = (widgetHeight - Font.BatchBuildTemplate - iconSize.Height) / 2 + Font.BatchBuildTemplate + 1;

								// draw icon
								target.Graphics.DrawFormXObject(icon, (target.Width - iconSize.Width) / 2, icon_y, iconSize.Width, iconSize.Height);

								starting_position = icon_y - Font.BatchBuildTemplate;
								break;
							case PdfPushButtonIconLayout.IconLeft:
								// Side layouts centre the icon vertically and shift the caption's
								// start so icon and text do not overlap; the shift depends on the
								// alignment already chosen.
								icon_y = (widgetHeight - iconSize.Height) / 2;

								switch (Align)
								{
									case PdfStringHorizontalAlign.Left:
									case PdfStringHorizontalAlign.Justified:
										target.Graphics.DrawFormXObject(icon, line_starting_point, icon_y, iconSize.Width, iconSize.Height);
										// Left puts the icon at the text start and pushes the text
										// right by the icon width plus 1, so start 2 and icon
										// width 16 give the icon at 2 and the text at 19.
										line_starting_point = line_starting_point + iconSize.Width + 1;
										break;
									case PdfStringHorizontalAlign.Center:
										// Center draws the icon half its width left of the start
										// and moves the text right by half the width plus 1.
										target.Graphics.DrawFormXObject(icon, line_starting_point - iconSize.Width / 2, icon_y, iconSize.Width, iconSize.Height);
										line_starting_point = line_starting_point + iconSize.Width / 2 + 1;
										break;
									case PdfStringHorizontalAlign.Right:
										// Right ends the icon 1 unit before the text, which keeps
										// its position.
										target.Graphics.DrawFormXObject(icon, line_starting_point - iconSize.Width - 1, icon_y, iconSize.Width, iconSize.Height);
										break;
								}
								break;
							case PdfPushButtonIconLayout.IconRight:
								icon_y = (widgetHeight - iconSize.Height) / 2;

								// The icon begins 1 unit after the caption's measured end. For
								// Center and Right, the text start is first moved left by half or
								// all of the icon width so the pair stays in place.
								switch (Align)
								{
									case PdfStringHorizontalAlign.Left:
									case PdfStringHorizontalAlign.Justified:
										target.Graphics.DrawFormXObject(icon, line_starting_point + Font.RebuildPane(text) + 1, icon_y, iconSize.Width, iconSize.Height);
										break;
									case PdfStringHorizontalAlign.Center:
										line_starting_point -= iconSize.Width / 2;
										target.Graphics.DrawFormXObject(icon, line_starting_point + Font.RebuildPane(text) + 1, icon_y, iconSize.Width, iconSize.Height);
										break;
									case PdfStringHorizontalAlign.Right:
										line_starting_point -= iconSize.Width;
										target.Graphics.DrawFormXObject(icon, line_starting_point + Font.RebuildPane(text) + 1, icon_y, iconSize.Width, iconSize.Height);
										break;
								}
								break;
							// Both layouts centre the icon in the whole appearance box and ignore
							// the insets; IconOverlay still writes the caption over it below.
							case PdfPushButtonIconLayout.IconOnly:
							case PdfPushButtonIconLayout.IconOverlay:
								// draw icon
								target.Graphics.DrawFormXObject(icon, (target.Width - iconSize.Width) / 2, (target.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
								break;
						}
					}
				}
			}

            // changing position to vertical center
            if (IconLayout != PdfPushButtonIconLayout.IconOnly)
            {
                // Every layout except IconOnly moves to the computed start, shows the caption with
                // Td and Tj, and closes the text object with ET.
                StreamSite.BatchBuildConnection(target.Graphics.RemoveIcon.InternalStream, new double[] { line_starting_point, starting_position });

				StreamSite.CheckActivator(target.Graphics.RemoveIcon.InternalStream, "Td\n");

				// writing text as byte array
				var text_as_data = font.ExitImage(text, false);
				// The caption bytes come from the font's own encoding of the text and are written
				// unchanged between Td and Tj.
				target.Graphics.RemoveIcon.InternalStream.Write(text_as_data, 0, text_as_data.Length);

				StreamSite.CheckActivator(target.Graphics.RemoveIcon.InternalStream, " Tj\n");

				// Ending text object
				StreamSite.CheckActivator(target.Graphics.RemoveIcon.InternalStream, "ET\n");
			}

			// Compressing and flushing stream
			target.Graphics.CompressAndClose();
        }
    }
}
