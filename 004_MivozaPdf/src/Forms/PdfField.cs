using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
	/// Represents a base PDF interactive form field.
	/// </summary>
	public class PdfField
	{
		private PdfCosDictionary handler;
		private PdfCosDictionary savedDictionary;
		protected bool updateInProgress;
		private PdfForm form;
		private PdfFieldWidgetCollection widgets;
		private PdfFieldType fieldType;
		protected string name;
		protected object value;
		protected object defaultValue;
		private PdfJavaScriptAction keyPressAction;
		private PdfJavaScriptAction formatAction;
		private PdfJavaScriptAction validateAction;
		private PdfJavaScriptAction calculateAction;

		internal PdfField(string name)
		{
			this.name = name;
            this.widgets = new PdfFieldWidgetCollection(this);
			this.fieldType = PdfFieldType.Unknown;

            this.handler = new PdfCosDictionaryContainer();
		}

		internal PdfCosDictionary CopyResource
		{
			get
			{
				return this.handler;
			}
			set
			{
				// The fully qualified name is rebuilt by walking /Parent links and prepending each
				// /T with a dot, for example parent "a" and child "b" give "a.b".
				this.handler = value;
                string a = "";
                PdfCosDictionary rows = this.handler;
				bool isStart = true;
				while (true)
				{
					string p = rows.ExtractRegistry("/T", "");
					// The starting dictionary's /T is taken even if empty; an ancestor with no /T
					// ends the walk.
					if ((p == "") && !isStart)
					{
						break;
					}

					if (a != "")
					{
						a = p + "." + a;
					}
					else
					{
						a = p;
					}

					PdfCosDictionary t1 = rows[PdfNames.Parent] as PdfCosDictionary;
					isStart = false;

					// A dictionary that is its own parent stops the loop instead of cycling
					// forever.
					if ((t1 == null) || ((object)t1 == (object)rows))
					{
						break;
					}

					rows = t1;
				}

				this.name = a;
				this.LoadActions();
			}
		}

		internal PdfCosDictionary SaveStore
		{
			get
			{
				return this.savedDictionary;
			}
			set
			{
				this.savedDictionary = value;
			}
		}

        internal List<PdfCosDictionary> DetachDockingPane
		{
			// Returns the chain from the topmost non-root ancestor down to this field; the walk
			// stops before a dictionary holding a /Fields array, the form root, so it is not
			// included.
			get
			{
                List<PdfCosDictionary> rows = new List<PdfCosDictionary>();
                rows.Add(this.handler);

                PdfCosDictionary rm3 = this.handler;
				while (true)
				{
					PdfCosDictionary p1 = rm3[PdfNames.Parent] as PdfCosDictionary;
					if (p1 == null)
					{
						break;
					}

					rm3 = p1;
					if (rm3[PdfNames.Fields] is PdfCosArray)
					{
						break;
					}

                    rows.Insert(0, rm3);
				}

				return rows;
			}
		}

		internal int BatchBuildEmulator
		{
			get
			{
				// Field flags /Ff default to 0 when absent; bit 1 is read-only, bit 2 required,
				// bit 4 no-export.
				return this.handler.AttachControl("/Ff", 0);
			}
			set
			{
                this.handler[PdfNames.Ff] = new PdfCosNumber((double)value);
			}
		}

		internal bool ShowBitmap
		{
			get
			{
				return this.updateInProgress;
			}
			set
			{
				this.updateInProgress = value;
			}
		}

		/// <summary>
		/// Gets the PdfCosDictionary object representing this object in a PDF document.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			get
			{
				return this.handler;
			}
		}

		/// <summary>
		/// Gets a PdfForm instance representing the interactive form this field is part of.
		/// </summary>
		public PdfForm Form
		{
			get
			{
				return this.form;
			}
			internal set
			{
				this.form = value;
			}
		}

		/// <summary>
		/// Gets an PdfFieldWidgetCollection collection representing a list of form field widget annotations belong to this form field.
		/// </summary>
		public PdfFieldWidgetCollection Widgets
		{
			get
			{
				return this.widgets;
			}
		}

		/// <summary>
		/// Gets the type of this form field.
		/// </summary>
		public PdfFieldType Type
		{
			get
			{
				return this.fieldType;
			}
			internal set
			{
				this.fieldType = value;
			}
		}

		/// <summary>
		/// Gets or sets the fully qualified name of this form field.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				// Validation runs before anything changes, so an invalid name leaves the field
				// untouched.
				this.EnableToolbox(value);

                if (this.Form != null)
                { 
                    // name cannot be same in the interactive form
                    if (this.Form.Fields[value] != null)
                    {
                        // unattach the old name field from the interactive form and its pages.
                        this.Form.Fields.RemoveIcon(this);
                        for (int i = 0; i < this.Form.SelectReference.Pages.Count; i++)
						{
							this.Form.SelectReference.Pages[i].Fields.RemoveIcon(this);
						}
                    }

					this.Form.SplitProject(this);
                }

                this.CopyResource[PdfNames.T] = new PdfCosString(value);

				// The saved copy is refreshed after /T is written so it matches the renamed field.
				this.savedDictionary = PluginInfo.RemoveIcon(handler);

                if (this.Form != null)
                {
					this.Form.SplitPackage(this, value);
                }

				this.name = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of this form field.
		/// </summary>
		public object Value
		{
			get
			{
				return this.GetFieldValue();
			}
			set
			{
				this.SetFieldValue(value);
			}
		}

		/// <summary>
		/// Gets or sets the default value of this field.
		/// </summary>
		public object DefaultValue
		{
			get
			{
				return this.GetFieldDefaultValue();
			}
			set
			{
				this.SetFieldDefaultValue(value);
			}
		}

		/// <summary>
		/// Gets or set an alternate name to be used in place of the actual filed name wherever the field must be identified in the user interface (such as in error or status messages).
		/// </summary>
		public virtual string AlternateName
		{
			get
			{
				return this.handler.ExtractRegistry("/TU", null);
			}
			set
			{
				// Setting the same value again writes nothing; null removes the /TU entry.
				if (value != this.AlternateName)
				{
					if (value != null)
					{
						this.handler[PdfNames.TU] = new PdfCosString(value);
					}
					else
					{
						this.handler[PdfNames.TU] = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets an alternate field name to be used when exporting the field.
		/// </summary>
		public string MappingName
		{
			get
			{
				return this.handler.ExtractRegistry("/TM", null);
			}
			set
			{
				// Setting the same value again writes nothing; null removes the /TM entry.
				if (value != this.MappingName)
				{
					if (value != null)
					{
						this.handler[PdfNames.TM] = new PdfCosString(value);
					}
					else
					{
						this.handler[PdfNames.TM] = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user may change the value this field.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return (this.BatchBuildEmulator & 1) == 1;
			}
			set
			{
				int ff = this.BatchBuildEmulator;

				if (value)
				{
					ff |= 1;
				}
				else
				{
                    ff &= ~1;
				}

				this.BatchBuildEmulator = ff;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field value must be filled in a form used to submit PDF content.
		/// </summary>
		public bool Required
		{
			get
			{
				return (this.BatchBuildEmulator & 2) == 2;
			}
			set
			{
				int ff = this.BatchBuildEmulator;
				
				if (value)
				{
					ff |= 2;
				}
				else
				{
					ff &= ~2;
				}

				this.BatchBuildEmulator = ff;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this field's value should be exported when submitting form.
		/// </summary>
		public bool Export
		{
			get
			{
				// Export is the inverse of flag bit 4, so true means the no-export bit is clear.
				return !((this.BatchBuildEmulator & 4) == 4);
			}
			set
			{
				int ff = this.BatchBuildEmulator;
				if (value)
				{
					ff &= ~4;
				}
				else
				{
					ff |= 4;
				}

				this.BatchBuildEmulator = ff;
			}
		}

		/// <summary>
		/// Gets or sets the JavaScript action to be performed by a viewer after each keystroke is typed into editable text form field.
		/// </summary>
		public PdfJavaScriptAction KeyPressAction
		{
			get
			{
				return this.keyPressAction;
			}
			set
			{
                this.keyPressAction = value;
                this.SetAdditionalAction("/K", this.keyPressAction);
			}
		}

        /// <summary>
        /// Gets or sets the JavaScript action to be performed by a viewer before an editable text form field is formatted to display its current value.
        /// </summary>
        public PdfJavaScriptAction FormatAction
		{
			get
			{
                return this.formatAction;
			}
            set
            {
                this.formatAction = value;
                this.SetAdditionalAction("/F", this.formatAction);
            }
		}

		/// <summary>
		/// Gets or sets the JavaScript action to be performed by the viewer when an editable text form field's value is changed.
		/// </summary>
		public PdfJavaScriptAction ValidateAction
		{
			get
			{
				return this.validateAction;
			}
			set
			{
                this.validateAction = value;
                this.SetAdditionalAction("/V", this.validateAction);
			}
		}

		/// <summary>
		/// Gets or sets the JavaScript action to be performed by the viewer when the contents of any field the form field's value depends on changes.
		/// </summary>
		public PdfJavaScriptAction CalculateAction
		{
			get
			{
				return this.calculateAction;
			}
			set
			{
                this.calculateAction = value;
                this.SetAdditionalAction("/C", this.calculateAction);
			}
		}

        protected virtual object GetFieldValue()
		{
			return this.handler.ExtractRegistry("/V", "");
		}

        protected virtual void SetFieldValue(object value)
		{
			// This is reference comparison on object, so equal strings in different instances
			// still cause a write; null is stored as an empty string.
			if (value != this.Value)
			{
                string a = value != null ? value.ToString() : "";
                this.handler[PdfNames.V] = new PdfCosString(a);
			}
		}

        protected virtual object GetFieldDefaultValue()
		{
			return handler.ExtractRegistry("/DV", "");
		}

        protected virtual void SetFieldDefaultValue(object value)
		{
			if (value != this.Value)
			{
                string a = value != null ? value.ToString() : "";
				this.handler[PdfNames.DV] = new PdfCosString(a);
			}
		}

        protected internal virtual void CreateAppearance()
		{
		}

		internal void BatchBuildTemplate()
		{
            // A field merged with its widget is split so the first widget gets its own dictionary,
            // and the page's /Annots entry at the same index is replaced to point to it.
            if (this.handler.ExtractRegistry("/Subtype", "") == "/Widget")
            {
                int pageIndex = -1;
                if (this.widgets[0].Page != null)
				{
                    if (this.widgets[0].Page.Annotations != null)
                    {
                        pageIndex = this.widgets[0].Page.Annotations.IndexOf(this.widgets[0]);
                    }
				}

                PdfCosDictionary resultantReference = PluginInfo.GenerateEmulator(handler);
                if (resultantReference != null)
                {
                    this.widgets[0].NavigateConfig = resultantReference;

					if (pageIndex != -1)
					{
						(this.widgets[0].Page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray)[pageIndex] = resultantReference;
					}
                }
            }
		}

		internal void EnableToolbox(string name)
		{
			// Names must be non-empty and have no blank segment between dots, so "a..b" and "a.
			// .b" are rejected.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Name cannot be null or empty.");
			}

			string[] tn = name.Split('.');
			foreach (string t in tn)
			{
				if (t.Trim() == "")
				{
					throw new ArgumentException($"Invalid field name \"{name}\". Empty string is not allowed between dots (.)", nameof(name));
				}
			}
		}

		internal void QuoteNode()
		{
			PdfFieldWidget control;
			// A field dictionary that is itself a widget yields exactly one widget; otherwise each
			// dictionary in /Kids becomes one, and other kid entries are skipped.
			if (this.handler.ExtractRegistry("/Subtype", "") == "/Widget") 
			{
                control = this.CreateWidget(this.handler);
                this.widgets.Add(control);
				return;
			}

			PdfCosArray events = this.handler[PdfNames.Kids] as PdfCosArray;
			if (events != null)
			{
				for (int i = 0; i < events.Length; i++)
				{
					PdfCosDictionary d1 = events[i] as PdfCosDictionary;
					if (d1 != null)
					{
						PdfFieldWidget p = this.CreateWidget(d1);
                        this.widgets.Add(p);
					}
				}
			}
		}

        private PdfFieldWidget CreateWidget(PdfCosDictionary handler)
        {
            PdfFieldWidget dl = null;

            // The widget class follows fieldType, so Type must be set before widgets are loaded.
            switch (this.fieldType)
            {
                case PdfFieldType.TextBox:
                    dl = new PdfTextBoxWidget(handler);
                    break;

                case PdfFieldType.PushButton:
                    dl = new PdfPushButtonWidget(handler);
                    break;

                case PdfFieldType.CheckBox:
                    dl = new PdfCheckBoxWidget(handler);
                    break;

                case PdfFieldType.RadioButton:
                    dl = new PdfRadioButtonWidget(handler);
                    break;

                case PdfFieldType.ComboBox:
                    dl = new PdfComboBoxWidget(handler);
                    break;

                case PdfFieldType.ListBox:
                    dl = new PdfListBoxWidget(handler);
                    break;

                case PdfFieldType.Signature:
                    dl = new PdfSignatureWidget(handler);
                    break;

                case PdfFieldType.Unknown:
                    dl = new PdfFieldWidget(handler);
                    break;
            }

            return dl;
        }

		private void LoadActions()
		{
			// initialize action
			PdfCosDictionary a = this.CopyResource[PdfNames.AA] as PdfCosDictionary;
			if (a != null)
			{
				PdfCosDictionary c = a[PdfNames.C] as PdfCosDictionary;
				if (c != null)
				{
					this.calculateAction = new PdfJavaScriptAction(c);
				}

                PdfCosDictionary f = a[PdfNames.F] as PdfCosDictionary;
                if (f != null)
                {
                    this.formatAction = new PdfJavaScriptAction(f);
                }

				PdfCosDictionary v = a[PdfNames.V] as PdfCosDictionary;
				if (v != null)
				{
					this.validateAction = new PdfJavaScriptAction(v);
				}

				PdfCosDictionary k = a[PdfNames.K] as PdfCosDictionary;
				if (k != null)
				{
					this.keyPressAction = new PdfJavaScriptAction(k);
				}
			}
		}

		/// <summary>
		/// A null action removes that trigger, and the /AA dictionary is dropped once it is empty.
		/// </summary>
		private void SetAdditionalAction(string name, PdfAction action)
		{
			if (action != null)
			{
				PdfCosDictionary a = this.CopyResource[PdfNames.AA] as PdfCosDictionary;
				if (a == null)
				{
					a = new PdfCosDictionary();
                    this.CopyResource[PdfNames.AA] = a;
				}

                a[name] = action.CosAction;
			}
			else
			{
				PdfCosDictionary a = this.CopyResource[PdfNames.AA] as PdfCosDictionary;
				if (a != null)
				{
					a[name] = null;
					if (a.Count == 0)
					{
						this.CopyResource[PdfNames.AA] = null;
					}
				}
			}
		}

		internal virtual void IncreasePath(DeviceDictionary handler)
		{
			// long.MaxValue marks an unset value; the first set value wins and returns, while in
			// the later two a set third overrides the second.
			if (handler.ShowReference != long.MaxValue)
			{
				this.ReadOnly = (handler.ShowReference & 1L) == 1L;
				this.Required = (handler.ShowReference & 2L) == 2L;
				this.Export = (handler.ShowReference & 4L) == 4L;
				return;
			}

			if (handler.SelectMenuItem != long.MaxValue)
			{
				this.ReadOnly = (handler.SelectMenuItem & 1L) == 1L;
				this.Required = (handler.SelectMenuItem & 2L) == 2L;
				this.Export = (handler.SelectMenuItem & 4L) == 4L;
			}

			if (handler.CopyResource != long.MaxValue)
			{
				// These three flags are set when their bits are clear, the reverse of the two
				// branches above.
				this.ReadOnly = (handler.CopyResource & 1L) != 1L;
				this.Required = (handler.CopyResource & 2L) != 2L;
				this.Export = (handler.CopyResource & 4L) != 4L;
			}
		}

		internal virtual void ShowReference(TreeNodeAttribute handler)
		{
			this.Value = handler.SplitMenu;
		}

		internal virtual void SelectMenuItem(string[] args)
		{
			// Only the first argument is used; an empty array throws.
			this.Value = args[0];
		}
    }
}
