/*
 * Models a radio button group field. New fields get a /Btn dictionary with the radio flag set, an
 * /Off value and an empty /Kids array, while existing dictionaries are wrapped as they are.
 * Selection state is not stored separately but read from and written to the child
 * PdfRadioButtonWidget instances, so SelectedIndex, Checked, SortComponent and the value overrides
 * all walk the Widgets list. Flag properties toggle single bits of BatchBuildEmulator, and the two
 * import methods assign the selected value with ReadOnly briefly cleared.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using System;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents a radio button field.
	/// </summary>
	public class PdfRadioButtonField : PdfField
    {
        /// <summary>
        /// Creates field with default properties.
        /// </summary>
        /// <param name="name">Name of new field.</param>
        public PdfRadioButtonField(string name)
            : base(name)
        {
			EnableToolbox(name);

            // type /Btn
            Type = PdfFieldType.RadioButton;

            CopyResource[PdfNames.FT] = PdfNames.Btn;
            CopyResource[PdfNames.T] = new PdfCosString(name);
            // /V starts as /Off, meaning no button is selected.
            CopyResource[PdfNames.V] = PdfNames.Off;
            CopyResource[PdfNames.Kids] = new PdfCosArray();
            // 32768 is 1 << 15, the radio flag in the PDF field flags; the bits 1 << 14 and 1 <<
            // 25 used by the properties below are other flags in the same word.
            CopyResource[PdfNames.Ff] = new PdfCosNumber(32768);

            SaveStore = PluginInfo.RemoveIcon(CopyResource);
        }

        /// <summary>
        /// Create field from existing field dictionary.
        /// </summary>
        /// <param name="name">Name of new field.</param>
        /// <param name="cd">Existing field dictionary.</param>
        /// <param name="firstName">True if this is first field in document with this name creted from existing PDF document.</param>
        internal PdfRadioButtonField(string name, PdfCosDictionary cd, bool firstName)
            : base(name)
        {
			EnableToolbox(name);

            // type /Btn
            Type = PdfFieldType.RadioButton;

            CopyResource = cd;

            // Only the first field created for a name stores the name and sets SaveStore; later
            // fields sharing the name wrap the dictionary without doing so.
            if (firstName)
            {
                this.name = name;

                SaveStore = PluginInfo.RemoveIcon(CopyResource);
            }

            QuoteNode();
        }

        /// <summary>
        /// Gets or sets whether radio buttons are able to switch to off state.
        /// </summary>       
        public bool NoToggleToOff
        {
            get
            {
                // Tests bit 1 << 14 (16384); the setter's OR and AND-NOT leave every other bit as
                // it was.
                return (BatchBuildEmulator & (1 << 14)) == (1 << 14);
            }
            set
            {
                var temp = BatchBuildEmulator;

                if (value)
                {
                    temp |= (1 << 14);
                }
                else
                {
                    temp &= ~(1 << 14);
                }

                BatchBuildEmulator = temp;
            }
        }

        /// <summary>
        /// Gets or sets whether duplicate radio buttons with the same value turn on and off together.
        /// </summary>
        public bool RadiosInUnison
        {
            get
            {
                // Bit 1 << 25 (33554432) is handled the same way as the NoToggleToOff bit.
                return (BatchBuildEmulator & (1 << 25)) == (1 << 25);
            }
            set
            {
                var temp = BatchBuildEmulator;

                if (value)
                {
                    temp |= (1 << 25);
                }
                else
                {
                    temp &= ~(1 << 25);
                }

                BatchBuildEmulator = temp;
            }
        }

        /// <summary>
        /// Gets or sets index of selected radio button widget.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // Returns the first checked widget's index, or -1 when none is checked; a later
                // checked widget is never reported.
                var result = -1;

                for (var i = 0; i < Widgets.Count; i++)
                {
                    var widget = Widgets[i] as PdfRadioButtonWidget;

                    if (widget.Checked)
                    {
                        result = i;
                        break;
                    }
                }

                return result;
            }
            set
            {
                // Valid values run from -1 to Count - 1, so with 3 widgets the range is -1..2, and
                // 3 or -2 throws.
                if (value < -1 || value >= Widgets.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex is out of range.");
                }

                if (value == -1)
                {
                    // -1 unchecks every widget through Checked.
                    Checked = false;
                }
                else
                {
                    var widget = Widgets[value] as PdfRadioButtonWidget;

                    // Only the chosen widget is set checked here; this setter does not touch the
                    // others.
                    widget.Checked = true;
                }
            }
        }

		/// <summary>
		/// Gets or sets the selected value of radiobutton field.
		/// </summary>
		internal string SortComponent
        {
            get
            {
                var result = ""; ;

                var index = SelectedIndex;

                // No selection yields null rather than the empty string the result starts with,
                // unlike GetFieldValue, which returns "".
                if (index != -1)
                {
                    result = (Widgets[index] as PdfCheckWidget).ExportValue;
                }
                else
                {
                    result = null;
                }

                return result;
            }
            set
            {
                // Null and the bare name Off clear the selection; IncreasePath strips a leading
                // slash first, so /Off arriving from there also becomes Off.
                if (value == null || value == "Off")
                {
                    SelectedIndex = -1;
                }
                else
                {
                    // The first widget whose export value matches is selected; duplicates later in
                    // the list are never chosen.
                    bool found = false;

                    for (var i = 0; i < Widgets.Count; i++)
                    {
                        var widget = Widgets[i] as PdfCheckWidget;

                        if (widget.ExportValue == value)
                        {
                            SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }

                    if (found == false)
                    {
                        // An unknown non-empty value throws, while the empty string clears the
                        // selection instead.
                        if (value != string.Empty)
                        {
                            throw new ArgumentOutOfRangeException("SelectedValue", "Field \"" + Name + "\" does not contain the value \"" + value + "\"");
                        }
                        else
                        {
                            SelectedIndex = -1;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Get or set's whether any button widget is checked. For setter true value checks all buttons and false unchecks all buttons.
		/// </summary>
		public bool Checked
        {
            get
            {
                var result = false;

                for (var i = 0; i < Widgets.Count; i++)
                {
                    var widget = Widgets[i] as PdfRadioButtonWidget;

                    // True when at least one widget is checked; an empty Widgets list gives false.
                    result = result || widget.Checked;
                }

                return result;
            }
            set
            {
                for (var i = 0; i < Widgets.Count; i++)
                {
                    var widget = Widgets[i] as PdfRadioButtonWidget;
                    // The same state is applied to every widget, so true checks them all.
                    widget.Checked = value;
                }
            }
        }

        /// <summary>
        /// Returns the export value of the first checked widget, or the empty string when none is
        /// checked.
        /// </summary>
        protected override object GetFieldValue()
        {
            string value;

			for (var i = 0; i < Widgets.Count; i++)
			{
				var widget = Widgets[i] as PdfRadioButtonWidget;

				if (widget.Checked)
				{
					value = widget.ExportValue;

					return value;
				}
			}

			value = "";

            return value;
        }

        protected override void SetFieldValue(object value)
        {
            if (value == null)
            {
                Checked = false;
            }
            else
            {
                // An exact bool checks or unchecks all widgets; anything else is matched by its
                // ToString text.
                if (value.GetType() == typeof(bool))
                {
                    Checked = (bool)value;
                }
                else
                {
                    var fieldValueAsString = value.ToString();

                    // Clearing first means an unmatched value leaves every widget unchecked
                    // instead of keeping the previous choice.
                    Checked = false;

                    for (var i = 0; i < Widgets.Count; i++)
                    {
                        var widget = Widgets[i] as PdfRadioButtonWidget;

                        if (widget.ExportValue == fieldValueAsString)
                        {
                            widget.Checked = true;

                            return;
                        }
                    }
                }
            }
        }

        protected override void SetFieldDefaultValue(object value)
        {
            // The default is written only when the argument is not Value itself, and null becomes
            // an empty name.
            if (value != Value)
            {
                var tempValue = value != null ? value.ToString() : "";

                CopyResource[PdfNames.DV] = new PdfCosName(tempValue);
            }
        }

		/// <summary>
		/// Applies imported field data to this field.
		/// </summary>
		/// <param name="source">The imported field data.</param>
		internal override void IncreasePath(DeviceDictionary source)
        {
            // ReadOnly is cleared while the value is assigned and restored before the base import
            // runs.
            var temp = ReadOnly;
            ReadOnly = false;

            if (source.SplitProject.Length > 0)
            {
                // A leading slash is stripped from name-style values, so /Yes becomes Yes.
                var pos = source.SplitProject.StartsWith("/") ? 1 : 0;

                SortComponent = source.SplitProject.Substring(pos);
            }
            ReadOnly = temp;

            base.IncreasePath(source);

            // long.MaxValue marks an absent entry. ShowReference wins when present; otherwise
            // SelectMenuItem and then CopyResource are applied in turn, so CopyResource decides
            // when both are set.
            if (source.ShowReference != (long.MaxValue))
            {
                NoToggleToOff = (source.ShowReference & (1 << 14)) == (1 << 14) ? true : false;
            }
            else
            {
                if (source.SelectMenuItem != (long.MaxValue))
                {
                    NoToggleToOff = (source.SelectMenuItem & (1 << 14)) == (1 << 14) ? true : false;
                }

                if (source.CopyResource != (long.MaxValue))
                {
                    // This source's bit is applied inverted: 16384, which has 1 << 14 set, gives
                    // NoToggleToOff false, and 0 gives true.
                    NoToggleToOff = !((source.CopyResource & (1 << 14)) == (1 << 14)) ? true : false;
                }
            }
        }

		/// <summary>
		/// Sets the selected value of the field from the given data.
		/// </summary>
		/// <param name="source">The data holding the value.</param>
		internal override void ShowReference(TreeNodeAttribute source)
        {
            // Uses the same ReadOnly save and restore as IncreasePath, but assigns SplitMenu
            // without removing a leading slash.
            var temp = ReadOnly;
            ReadOnly = false;
            SortComponent = source.SplitMenu;
            ReadOnly = temp;
        }
    }
}
