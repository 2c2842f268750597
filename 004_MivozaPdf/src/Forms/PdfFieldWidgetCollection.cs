/*
 * Keeps a field's widget list in step with the field's dictionary. Inserting a widget checks that
 * it has no owner and that its type suits the field, adds its dictionary to the field's Kids array
 * with a Parent link back, and then records the owning field. Removing a widget undoes those links
 * and also takes it off its page's annotations. Replacing an entry changes only which field owns
 * each widget.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents the collection of field widgets associated with a PDF field.
	/// </summary>
	public class PdfFieldWidgetCollection : Collection<PdfFieldWidget>
	{
		/// <summary>
		/// The owning field; its CopyResource dictionary holds the Kids array that widget
		/// dictionaries are added to.
		/// </summary>
		private PdfField field;

		internal PdfFieldWidgetCollection(PdfField field)
		{
			this.field = field;
		}

		protected override void InsertItem(int index, PdfFieldWidget newItem)
		{
			// Field is set only after a successful insert, so a non-null value means some field
			// already owns this widget.
			if (newItem.Field != null)
			{
				if (newItem.Field == this.field)
				{
					throw new ArgumentException("The field widget cannot be added twice to the same field");
				}

				throw new ArgumentException("The field widget already belongs to another field. First remove the widget from the first field and then add it to this field.");
			}

			if (this.field.Type != PdfFieldType.Signature
				&& (newItem as PdfSignatureWidget) != null)
			{
				throw new ArgumentException("A PdfSignatureWidget can be added only to a PdfSignatureField.");
			}
			else if (this.field.Type != PdfFieldType.TextBox
						 && (newItem as PdfTextBoxWidget) != null)
			{
				throw new ArgumentException("A PdfTextBoxWidget can be added only to a PdfTextBoxField.");
			}
			else if (this.field.Type != PdfFieldType.PushButton
						 && (newItem as PdfPushButtonWidget) != null)
			{
				throw new ArgumentException("A PdfPushButtonWidget can be added only to a PdfPushButtonField.");
			}
			else if (this.field.Type != PdfFieldType.ComboBox
						 && (newItem as PdfComboBoxWidget) != null)
			{
				throw new ArgumentException("A PdfDropDownListWidget can be added only to a PdfDropDownListField.");
			}
			else if (this.field.Type != PdfFieldType.CheckBox
						 && (newItem as PdfCheckBoxWidget) != null)
			{
				throw new ArgumentException("A PdfCheckBoxWidget can be added only to a PdfCheckBoxField.");
			}
			else if((newItem as PdfRadioButtonWidget) != null)
			{
				// we can add kids to a radio button field a lot later when we call ConnectDevice 
				if (this.field.Type != PdfFieldType.RadioButton)
				{
					throw new ArgumentException("A PdfRadioButtonItem can be added only to a PdfRadioButtonListField.");
				}

				// For radio buttons the dictionary is added only if Kids already exists; the
				// IndexOf test below keeps it from being added twice.
				var kids = this.field.CopyResource[PdfNames.Kids] as PdfCosArray;

				if (kids != null)
				{
					if (kids.IndexOf(newItem.NavigateConfig) == -1)
					{
						kids.Add(newItem.NavigateConfig);

						newItem.NavigateConfig[PdfNames.Parent] = this.field.CopyResource;
					}
				}
			}

			if (IndexOf(newItem) == -1)
			{
				// add to "Kids"
				if (newItem.NavigateConfig != this.field.CopyResource)
				{
					this.field.BatchBuildTemplate();
					var kids = this.field.CopyResource[PdfNames.Kids] as PdfCosArray;

					if (kids.IndexOf(newItem.NavigateConfig) == -1)
					{
						kids.Add(newItem.NavigateConfig);

						newItem.NavigateConfig[PdfNames.Parent] = this.field.CopyResource;
					}
				}

				base.InsertItem (index, newItem);

				newItem.Field = this.field;

				var handled = newItem.NormalAppearance;
			}
		}

		protected override void SetItem(int index, PdfFieldWidget newItem)
		{
			var oldValue = this[index];

			oldValue.Field = null;

			base.SetItem (index, newItem);

			newItem.Field = this.field;
		}

		protected override void RemoveItem(int index)
		{
			var oldValue = this[index];

			// This must run while oldValue.Field is still set, which is why Field is cleared only
			// afterwards.
			oldValue.Field.BatchBuildTemplate();

			oldValue.Field = null;

			var kids = this.field.CopyResource[PdfNames.Kids] as PdfCosArray;

			kids.Remove(oldValue.NavigateConfig);

			oldValue.NavigateConfig[PdfNames.Parent] = null;

			if (oldValue.Page != null)
			{
				var handled = oldValue.Page.Annotations.Remove(oldValue);
			}

			base.RemoveItem (index);
		}

		protected override void ClearItems()
		{
			// Only the base list is emptied; each widget's Field, Kids entry, Parent link and page
			// annotation stay as they were.
			base.ClearItems ();
		}
	}
}
