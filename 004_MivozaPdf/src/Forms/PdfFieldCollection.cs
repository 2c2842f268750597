/*
 * Keeps form fields in one of two modes: the document-level list of a PdfForm when the page is
 * null, or a per-page list when SearchBuilder holds a page. Adds through InsertItem work only in
 * page mode: widgets become page annotations, same-named fields are merged, and new fields are
 * also registered in the document list through SplitMenu. Removal cascades: removing a field's
 * last widgets from a page drops it from the document list, and removing from the document list
 * strips its widgets from their pages. RemoveIcon, DisposePane and IncreaseDrive change the list
 * directly, skipping those side effects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
  /// <summary>
  /// Represents a collection of form fields that is accesible via <c>PdfForm.Fields</c> property.
  /// </summary>
  public class PdfFieldCollection : Collection<PdfField>
  {
    private PdfForm form;

    /// <summary>
    /// When false, InsertItem gives widgets with zero rotation the page's rotation.
    /// </summary>
    private bool keepWidgetRotation;

    private PdfPage page;

    /// <summary>
    /// Ensures the form dictionary has a Fields array, creating an empty one when absent; a null
    /// form skips this step.
    /// </summary>
    internal PdfFieldCollection(PdfForm form)
    {
      this.form = form;
      if (form != null)
      {
        PdfCosArray fields = form.CosDictionary[PdfNames.Fields] as PdfCosArray;
        if (fields == null)
        {
          fields = new PdfCosArray();
          form.CosDictionary[PdfNames.Fields] = fields;
        }
      }
    }

    #region properties

    /// <summary>
    /// Page that owns this collection; while it is null the collection acts as the document-level
    /// list.
    /// </summary>
    internal PdfPage SearchBuilder
    {
      get
      {
        return page;
      }

      set
      {
        page = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the widgets keep their rotation when added to the page.
    /// </summary>
    internal bool BatchBuildConnection
    {
      get
      {
        return keepWidgetRotation;
      }

      set
      {
        keepWidgetRotation = value;
      }
    }

    /// <summary>
    /// Gets a form field by name.
    /// </summary>
    /// <value>PdfField.</value>
    public PdfField this[string name]
    {
      get
      {
        // Linear scan returning the first field whose Name matches exactly, or null when none
        // does.
        for (int i = 0; i < Count; i++)
        {
          if (this[i].Name == name)
          {
            return this[i];
          }
        }

        return null;
      }
    }
    #endregion

    #region methods

    /// <summary>
    /// Registers a field in the document-level list: it links the field to the form, passes it and
    /// its name to the form's SplitPackage, then appends it only if no field of that name is
    /// listed. It calls base.InsertItem because the override rejects a null page.
    /// </summary>
    internal void SplitMenu(PdfField field)
    {
      if (this.page != null)
      {
        throw new InvalidOperationException("This method can be called only for document Fields.");
      }

      field.Form = this.form;

      this.form.SplitPackage(field, field.Name);
      if (this[field.Name] == null)
      {
        base.InsertItem(Count, field);
      }
    }

    /// <summary>
    /// Removes the form field with a specified name from this collection.
    /// </summary>
    /// <param name="name">Name of the form field to remove.</param>
    public void Remove(string name)
    {
      PdfField field = this[name];
      if (field != null)
      {
        // Goes through RemoveItem, so the widget and form cleanup there applies.
        bool removed = Remove(field);
      }
    }

    #endregion

    #region overrides

    protected override void InsertItem(int index, PdfField newItem)
    {
      if (page == null)
      {
        throw new ArgumentException("A form field can be added only to the Fields collection of a PdfPage.");
      }

      // Example: with the flag false and a page rotated 90, a widget at 0 gets 90, while one
      // already at 180 keeps 180.
      for (int i = 0; i < newItem.Widgets.Count; i++)
      {
        if (newItem.Widgets[i].Rotation == 0 && keepWidgetRotation == false)
        {
          newItem.Widgets[i].Rotation = page.Rotation;
        }

        page.Annotations.Add(newItem.Widgets[i]);
      }

      // A field of the same name already on this page absorbs the new field's widgets instead of
      // being listed twice; below, a same-named document field does the same and then takes the
      // new field's place in this list.
      bool merged = false;
      if (this[newItem.Name] != null)
      {
        newItem.BatchBuildTemplate();
        this[newItem.Name].BatchBuildTemplate();
        for (int i = 0; i < newItem.Widgets.Count; i++)
        {
          newItem.Widgets[i].Field = null;
          this[newItem.Name].Widgets.Add(newItem.Widgets[i]);
        }

        merged = true;
      }

      if (page.Document != null && merged == false)
      {
        PdfField existing = page.Document.Form.Fields[newItem.Name];
        if (existing != null)
        {
          newItem.BatchBuildTemplate();
          existing.BatchBuildTemplate();
          for (int i = 0; i < newItem.Widgets.Count; i++)
          {
            newItem.Widgets[i].Field = null;
            existing.Widgets.Add(newItem.Widgets[i]);
          }

          newItem = existing;
        }
        else
        {
          // New name: the field also joins the document-level list.
          page.Document.Form.Fields.SplitMenu(newItem);
        }
      }

      // IndexOf keeps an existing document field from being listed twice on this page.
      if (merged == false && IndexOf(newItem) == -1)
      {
        base.InsertItem(index, newItem);
      }
    }

    protected override void RemoveItem(int index)
    {
      PdfField field = this[index];

      if (page != null)
      {
        // Runs backwards because removing a widget shifts later indexes; only widgets on this page
        // are dropped.
        for (int i = field.Widgets.Count - 1; i >= 0; i--)
        {
          if (field.Widgets[i].Page == page)
          {
            bool removed = field.Widgets.Remove(field.Widgets[i]);
          }
        }

        // A field left without widgets is removed from the document list too, which runs the
        // document-mode branch below.
        if (field.Widgets.Count == 0)
        {
          if (page.Document != null)
          {
            page.Document.Form.Fields.Remove(field);
          }
        }
      }
      else
      {
        // Document mode: each widget is taken off its page's annotations before the form's
        // SplitProject is called with the field.
        for (int i = field.Widgets.Count - 1; i >= 0; i--)
        {
          bool removed = field.Widgets[i].Page.Annotations.Remove(field.Widgets[i]);
        }

        form.SplitProject(field);
      }

      base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
      int count = Count;
      if (page != null)
      {
        // Each RemoveAt runs RemoveItem, so the list is already empty when base.ClearItems runs.
        for (int i = count - 1; i >= 0; i--)
        {
          RemoveAt(i);
        }
      }
      else
      {
        // Clearing each page's list cascades removals into this list; base.ClearItems then drops
        // any remaining entries without that cleanup.
        for (int i = 0; i < form.SelectReference.Pages.Count; i++)
        {
          if (form.SelectReference.Pages[i].Fields != null)
          {
            form.SelectReference.Pages[i].Fields.Clear();
          }
        }
      }

      base.ClearItems();
    }

    #endregion

    /// <summary>
    /// Ignores fields not in the list.
    /// </summary>
    internal void RemoveIcon(PdfField field)
    {
      int index = IndexOf(field);
      if (index != -1)
      {
        base.RemoveItem(index);
      }
    }

    internal void DisposePane(PdfField field)
    {
      if (IndexOf(field) == -1)
      {
        base.InsertItem(this.Count, field);

        field.Form = form;
      }
    }

    internal void IncreaseDrive(int index, PdfField field)
    {
      if (IndexOf(field) == -1)
      {
        base.InsertItem(index, field);
      }
    }

    /// <summary>
    /// Returns the first widget, across all fields, whose NavigateConfig equals the given
    /// dictionary, or null when none does.
    /// </summary>
    internal PdfFieldWidget SelectReference(PdfCosDictionary dictionary)
    {
      for (int j = 0; j < Count; j++)
      {
        PdfFieldWidgetCollection widgets = this[j].Widgets;
        for (int i = 0; i < widgets.Count; i++)
        {
          if (widgets[i].NavigateConfig == dictionary)
          {
            return widgets[i];
          }
        }
      }

      return null;
    }
  }
}
