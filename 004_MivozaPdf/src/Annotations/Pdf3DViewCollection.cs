/*
 * Keeps a list of Pdf3DView objects in step with the PDF array that stores them. The constructor
 * wraps each dictionary entry of the array as a view. The overridden insert, set, remove and clear
 * hooks repeat each change on the array through the view's DisposePane object.
 */
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DViewCollection : Collection<Pdf3DView>
    {
        PdfCosArray handler;

        internal Pdf3DViewCollection(PdfCosArray handler)
        {
            this.handler = handler;
            int i = 0;
            while (i < handler.Length)
            {
                PdfCosDictionary dic = handler[i] as PdfCosDictionary;
                if (dic != null)
                {
                    Pdf3DView view = new Pdf3DView(dic);
                    Add(view);
                }

                i++;
            }
        }

        protected override void InsertItem(int index, Pdf3DView newItem)
        {
            // If the array already holds this view's DisposePane, neither side changes, so a
            // duplicate view is dropped silently.
            if (this.handler.IndexOf(newItem.DisposePane) == -1) //the view is not added
            {
                base.InsertItem(index, newItem);
                this.handler.Insert(index, newItem.DisposePane);
            }
        }

        protected override void SetItem(int index, Pdf3DView newItem)
        {
            base.SetItem(index, newItem);
            this.handler[index] = newItem.DisposePane;
        }

        protected override void RemoveItem(int index)
        {
            // Read before removal, because afterwards this index holds the next item. The array
            // entry is then removed by value, not by position.
            Pdf3DView removedItem = this[index];
            base.RemoveItem(index);
            this.handler.Remove(removedItem.DisposePane);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.handler.Clear();
        }
    }

}
