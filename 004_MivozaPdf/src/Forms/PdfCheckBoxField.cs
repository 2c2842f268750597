/*
 * Models a check-box form field whose state lives in its widgets. The public constructor builds a
 * new button dictionary in the Off state, and the internal one wraps an existing dictionary.
 * Checked, GetFieldValue and SetFieldValue all read or write the PdfCheckBoxWidget entries in
 * Widgets, so a field with several widgets acts as a group keyed by export value. IncreasePath and
 * ShowReference import values from a DeviceDictionary or a TreeNodeAttribute by assigning them
 * through Value, with ReadOnly lifted only for that assignment.
 */
namespace Mivoza.Pdf.Forms
{
	using System;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Annotations;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.NetStandard;

	public class PdfCheckBoxField : PdfField
	{
		/// <summary>
		/// Initializes a new check box field.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		public PdfCheckBoxField(string name) : base(name)
		{
			this.EnableToolbox(name);
			this.Type = PdfFieldType.CheckBox;
			this.CopyResource[PdfNames.FT] = PdfNames.Btn;
			this.CopyResource[PdfNames.Type] = PdfNames.Annot;
			this.CopyResource[PdfNames.Subtype] = PdfNames.Widget;
			this.CopyResource[PdfNames.H] = PdfNames.I;
			// AS and V both start at Off, so a new box is stored unchecked.
			this.CopyResource[PdfNames.AS] = PdfNames.Off;
			this.CopyResource[PdfNames.V] = PdfNames.Off;
			this.CopyResource[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			this.CopyResource[PdfNames.F] = new PdfCosNumber(4);
			this.CopyResource[PdfNames.T] = new PdfCosString(name);

			var borderStyle = new PdfCosDictionary();
			borderStyle[PdfNames.S] = PdfNames.S;
			borderStyle[PdfNames.W] = new PdfCosNumber(1);
			this.CopyResource[PdfNames.BS] = borderStyle;

			var normalStates = new PdfCosDictionary();
			normalStates[PdfNames.Yes] = PdfCosNull.Instance;
			var appearance = new PdfCosDictionary();
			appearance[PdfNames.N] = normalStates;
			this.CopyResource[PdfNames.AP] = appearance;

			// SaveStore and QuoteNode are called only after every key above is set, so they see
			// the finished dictionary.
			this.SaveStore = PluginInfo.RemoveIcon(this.CopyResource);
			this.QuoteNode();

			// Widgets[0] is read and cast here, so the widget list must already hold a
			// PdfCheckBoxWidget at this point. Both appearances start at 1 by 1, matching the
			// 0,0,1,1 Rect.
			this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
			(this.Widgets[0] as PdfCheckBoxWidget).CheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
			(this.Widgets[0] as PdfCheckBoxWidget).UncheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
		}

		internal PdfCheckBoxField(string fieldName, PdfCosDictionary dictionary, bool assignName) : base(fieldName)
		{
			this.Type = PdfFieldType.CheckBox;
			this.CopyResource = dictionary;
			// The name and SaveStore are set only when assignName is true, while QuoteNode runs
			// either way.
			if (assignName)
			{
				this.name = fieldName;
				this.SaveStore = PluginInfo.RemoveIcon(this.CopyResource);
			}

			this.QuoteNode();
		}

		/// <summary>
		/// Gets or sets the checked state of the field.
		/// </summary>
		public bool Checked
		{
			get
			{
				// Ors over all widgets: the result is true if any one is checked, and false for an
				// empty list.
				bool isChecked = false;
				for (int i = 0; i < this.Widgets.Count; i++)
				{
					var widget = this.Widgets[i] as PdfCheckBoxWidget;
					isChecked = isChecked || widget.Checked;
				}

				return isChecked;
			}
			set
			{
				for (int i = 0; i < this.Widgets.Count; i++)
				{
					(this.Widgets[i] as PdfCheckBoxWidget).Checked = value;
				}
			}
		}

		protected override object GetFieldValue()
		{
			// Returns the ExportValue of the first checked widget in list order, or an empty
			// string when none is checked.
			for (int i = 0; i < this.Widgets.Count; i++)
			{
				var widget = this.Widgets[i] as PdfCheckBoxWidget;
				if (widget.Checked)
				{
					return widget.ExportValue;
				}
			}

			return "";
		}

		protected override void SetFieldValue(object value)
		{
			if (value == null)
			{
				this.Checked = false;
				return;
			}

			// A boxed bool sets every widget. Any other value is matched by its ToString text
			// against each widget's ExportValue after all widgets are cleared. With widgets
			// exporting "A" and "B", the value "B" leaves only the second one checked, and no
			// match leaves them all unchecked.
			if (value.GetType() == typeof(bool))
			{
				this.Checked = (bool)value;
				return;
			}

			string exportValue = value.ToString();
			this.Checked = false;
			for (int i = 0; i < this.Widgets.Count; i++)
			{
				var widget = this.Widgets[i] as PdfCheckBoxWidget;
				if (widget.ExportValue == exportValue)
				{
					widget.Checked = true;
					return;
				}
			}
		}

		protected override void SetFieldDefaultValue(object value)
		{
			// The object != operator compares references here, so the write is skipped only when
			// value is the same object as Value. A null value is stored as an empty name.
			if (value != this.Value)
			{
				string defaultValue = value != null ? value.ToString() : "";
				this.CopyResource[PdfNames.DV] = new PdfCosName(defaultValue);
			}
		}

		internal override void IncreasePath(DeviceDictionary field)
		{
			bool readOnly = this.ReadOnly;
			this.ReadOnly = false;
			// SplitProject must not be null, since its Length is read directly. An empty string
			// leaves Value unchanged, and a leading slash is dropped, so "/Yes" becomes "Yes".
			// ReadOnly is restored before base.IncreasePath runs.
			if (field.SplitProject.Length > 0)
			{
				int start = field.SplitProject.StartsWith("/") ? 1 : 0;
				this.Value = field.SplitProject.Substring(start);
			}

			this.ReadOnly = readOnly;
			base.IncreasePath(field);
		}

		internal override void ShowReference(TreeNodeAttribute data)
		{
			bool readOnly = this.ReadOnly;
			this.ReadOnly = false;
			// Uses the same lift-and-restore of ReadOnly as IncreasePath, but assigns the text as
			// given, without stripping a slash.
			this.Value = data.SplitMenu;
			this.ReadOnly = readOnly;
		}
	}
}
