/*
 * Keeps a list of PdfFunction objects in step with a backing PdfCosArray. The constructor builds a
 * function from each array entry that is a dictionary container, or a dictionary reached through
 * Join whose FindVector gives one, and skips other entries. Later inserts, replacements, removals
 * and clears are mirrored onto the array through each function's RemoveIcon object.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    public class PdfFunctionCollection : Collection<PdfFunction>
    {
        private PdfCosArray handler;

        internal PdfFunctionCollection(PdfCosArray handler)
        {
            this.handler = handler;
            for (int i = 0; i < handler.Length; i++)
            {
                PdfCosDictionaryContainer dictionaryContainer;
                if ((dictionaryContainer = handler[i] as PdfCosDictionaryContainer)
                    == null)
                {
                    PdfCosDictionary dictionary = handler.Join(i) as PdfCosDictionary;

                    if (dictionary != null)
                    {
                        dictionaryContainer = dictionary.FindVector();
                    }
                }

                if (dictionaryContainer != null)
                {
                    PdfFunction item = PdfFunction.CreateFromCosFunction(dictionaryContainer);
                    // Calls the base method directly, so loading does not write the entry back
                    // into the array.
                    base.InsertItem(i, item);
                }
            }
        }

        protected override void InsertItem(int index, PdfFunction newItem)
        {
            base.InsertItem(index, newItem);
            // The object is added only when the array lacks it, so no duplicate entry is made.
            if (handler.IndexOf(newItem.RemoveIcon) == -1)
            {
                handler.Insert(index, newItem.RemoveIcon);
            }
        }

        protected override void SetItem(int index, PdfFunction newItem)
        {
            base.SetItem(index, newItem);
            handler[index] = newItem.RemoveIcon;
        }

        protected override void RemoveItem(int index)
        {
            PdfFunction removedItem = this[index];
            base.RemoveItem(index);
            // Removes the array entry by its object, not by position.
            handler.Remove(removedItem.RemoveIcon);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            handler.Clear();
        }
    }
}
