/*
 * Builds the normal appearance stream for a combo box widget. The appearance is sized from the
 * widget rectangle, with width and height swapped for quarter-turn rotations. It then gets a
 * border and a drop-down symbol. If the widget has a font and the owning combo box field has a
 * selection, the font is registered in the widget's /DR and in the stream's resources, and /DA is
 * written. A text block then draws the selected item's name, centred vertically.
 */
using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents a combo box form field widget annotation.
	/// </summary>
	/// <example>
	/// <code>
	/// <![CDATA[
	/// PdfComboBoxField combobox = new PdfComboBoxField();
	/// combobox.Name = "ComboBox1";
	/// combobox.Items.Add("Option 1");
	/// combobox.Items.Add("Option 2");
	/// 	
	/// PdfComboBoxWidget widget = new PdfComboBoxWidget();
	/// widget.Rectangle = new PdfRectangle(100, 100, 200, 28);
	/// widget.SetFont(new PdfFont("Verdana", 10), new PdfRGBColor(55, 172, 255));
	/// widget.BorderColor = new PdfRGBColor(55, 172, 255);
	/// 
	/// page.Annotations.Add(widget);
	/// combobox.Widgets.Add(widget);
	/// 
	/// combobox.SelectedIndex = 0;
	/// ]]>
	/// </code>
	/// </example>
	public class PdfComboBoxWidget: PdfFieldWidget
	{
		/// <summary>
		/// Initializes a new instance of PdfComboBoxWidget.
		/// </summary>
		public PdfComboBoxWidget()
		{

		}

		internal PdfComboBoxWidget(PdfCosDictionary handler)
			: base(handler)
		{

		}

		/// <summary>
		/// The owning field cast to PdfComboBoxField, or null when the field is of another type.
		/// </summary>
		internal PdfComboBoxField CleanSolution
		{
			get
			{
				return this.Field as PdfComboBoxField;
			}
		}

		internal override void ConnectDevice()
		{
            if (CloneNode.IsEmpty)
            {
                return;
            }

            // The cast rectangle is only used after the IsEmpty check, so an empty rectangle
            // leaves the widget's appearance untouched.
            PdfStandardRectangle rect = this.CloneNode;

			int rotation = this.Rotation;
			double width = rect.Width;
			double height = rect.Height;

			// Quarter turns swap the box, so a 200 by 28 rectangle at rotation 90 gives an
			// appearance 28 wide and 200 high.
			if ((rotation == 90) || (rotation == -270) || (rotation == 270) || (rotation == -90))
			{
				width = rect.Height;
				height = rect.Width;
			}

            this.NormalAppearance = new PdfAnnotationAppearance(width, height);
			this.NormalAppearance.Graphics.BatchBuildConnection();

			PdfCosArray matrix = this.QuoteStream();
            this.appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            this.RebuildAssistant(this.appearance);

			// The returned insets are used as left, bottom, right and top, so the symbol fills the
			// area inside the border.
			double[] border = this.RebuildMenuItem(this.appearance, false);

			// add combobox icon.
			FunctionEditor.BuildSymbol(this.appearance.Graphics.RemoveIcon.InternalStream, border[0], border[1], width - border[0] - border[2], height - border[1] - border[3], 0);

			FunctionEditor.DisposeEmulator(this.appearance.Graphics.RemoveIcon.InternalStream);

			// With no font or no selection (index -1), the appearance keeps only its border and
			// symbol and gets no text.
			if ((this.Font == null) || (this.CleanSolution.SelectedIndex == -1))
				return;

			PdfCosDictionary resourceDict = this.NavigateConfig[PdfNames.DR] as PdfCosDictionary;
			if (resourceDict == null)
			{
				resourceDict = new PdfCosDictionary();
                this.NavigateConfig[PdfNames.DR] = resourceDict;
			}

			// Any existing /Font entry in /DR is replaced by a dictionary holding only this
			// widget's font.
			PdfCosDictionary fontDict = new PdfCosDictionary();
			resourceDict[PdfNames.Font] = fontDict;
			fontDict[this.Font.PrintDockingPane] = this.Font.RegisterComponent;

			// add font.
			string greenName = ExtractCommand(this.Font, this.TextColor);
            this.NavigateConfig[PdfNames.DA] = new PdfCosString(greenName);

			// add selected item.
			string data = this.CleanSolution.SelectedItem.Name;
			// A preset appearance font is used as is. Otherwise the widget font is used, and a
			// TrueType widget font may be swapped out below.
			PdfFont selectedItemFont = this.appearanceFont;
			if (selectedItemFont == null)
			{
				selectedItemFont = this.Font;
				PdfTrueTypeFont tt = selectedItemFont as PdfTrueTypeFont;
				if (tt != null)
				{
					bool hasUnicode = false;
					for (int i = 0; i < data.Length; i++)
					{
						if (data[i] > 0xff)
						{
							hasUnicode = true;
							break;
						}
					}
					// A character above 0xFF, or a false result from
					// DisconnectMenuItem.CopyResource, switches to the font returned by CloseFile
					// and passes it the text through SortComponent.
					if (hasUnicode || !tt.DisconnectMenuItem.CopyResource(data)) 
					{
						selectedItemFont = tt.CloseFile();
						selectedItemFont.SortComponent(data);
					}
				}
			}
			else
			{
				selectedItemFont.SortComponent(data);
			}

			PdfCosDictionary streamResources = this.appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (streamResources == null)
			{
				streamResources = new PdfCosDictionary();
                this.appearance.ContentStreamContainer[PdfNames.Resources] = streamResources;
			}

			PdfCosDictionary resFonts = streamResources[PdfNames.Font] as PdfCosDictionary;
			if (resFonts == null)
			{
				resFonts = new PdfCosDictionary();
				streamResources[PdfNames.Font] = resFonts;
			}
			resFonts[selectedItemFont.PrintDockingPane] = selectedItemFont.RegisterComponent;

			PdfCosArray procset = new PdfCosArray();
			procset.Add(PdfNames.PDF);
			procset.Add(PdfNames.Text);
			procset.Add(PdfNames.ImageC);
			procset.Add(PdfNames.ImageB);
			procset.Add(PdfNames.ImageI);
			streamResources[PdfNames.ProcSet] = procset;

			// /Tx BMC opens the marked-content section that PDF uses for a field's variable text,
			// and BT starts the text object. Both are closed by ET EMC at the end.
			StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "/Tx BMC\nBT\n");

			// set selected item's font.
			string command2 = ExtractCommand(selectedItemFont, this.TextColor);
			// A size of 0 cannot be drawn, so the stream command is built at size 10. The size is
			// then reset to 0 so the font object keeps its original value.
			if (selectedItemFont.Size == 0)
			{
				selectedItemFont.Size = 10;
				command2 = ExtractCommand(selectedItemFont, this.TextColor);
				selectedItemFont.Size = 0;
			}
			StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, command2);
			StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "\n");

			// The text should be vertically centered in the appearance.
			double textPositionY = (height - selectedItemFont.BatchBuildTemplate) / 2;
            if (textPositionY < 0)
            {
                textPositionY = 1;
            }

			// The left offset is twice the left inset but at least 2, so an inset of 3 gives 6.
			double xadvanced = System.Math.Max(border[0] * 2, 2);
            StreamSite.BatchBuildConnection(this.appearance.Graphics.RemoveIcon.InternalStream, new double[] { xadvanced, textPositionY });
			StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "Td\n");

			// The encoded text bytes are written raw and become the operand of Tj.
			byte[] nvbytes = selectedItemFont.ExitImage(data, false);
			this.appearance.Graphics.RemoveIcon.InternalStream.Write(nvbytes, 0, nvbytes.Length);
			StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, " Tj\n");

			// close content stream.
            StreamSite.CheckActivator(this.appearance.Graphics.RemoveIcon.InternalStream, "ET\nEMC\n");
            // Closing must come after every write to the stream.
            this.appearance.Graphics.CompressAndClose();
        }
    }
}
