/*
 * Keeps a list of typed actions in step with the PDF array that stores them, so changes made
 * through the Collection<T> API reach that array. When built from an existing array, it wraps each
 * dictionary element with PdfAction.CreateAction and fills the list through base.InsertItem. That
 * skips its own override, so the array is not touched while loading. CheckActivator hands the
 * array to PdfAction.Actions, which stores it under /Next.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    // ___________________________________________________________________________
    public class PdfActionCollection : Collection<PdfAction>
    {
        // -----------------------------------------------------------------------
        private PdfCosArray handler;
        // -----------------------------------------------------------------------
        public PdfActionCollection()
        {
            // A new empty array, placed in a dictionary only when the collection is assigned to an
            // action.
            this.handler = new PdfCosArray();
        }
        // -----------------------------------------------------------------------
        internal PdfActionCollection(PdfCosArray handler)
        {
            this.handler = handler;
            for (int i = 0; i < handler.Length; i++)
            {
                // Only dictionary elements are wrapped, and any other element stays in the array
                // without a list entry.
                PdfCosDictionary cosAction = handler[i] as PdfCosDictionary;
                if (cosAction != null)
                {
                    PdfAction action = PdfAction.CreateAction(cosAction);
                    base.InsertItem(i, action);
                }
            }
        }
        // -----------------------------------------------------------------------
        internal PdfCosArray CheckActivator
        {
            get { return (this.handler); }
        }
        // -----------------------------------------------------------------------
        protected override void InsertItem(int index, PdfAction newAction)
        {
            base.InsertItem(index, newAction);
            // The dictionary is added to the array only when it is not already there, so inserting
            // an action the array already holds does not duplicate it in the array.
            if (handler.IndexOf(newAction.CosAction) == -1)
            {
                // Uses the same index as the list, keeping both in the same order.
                handler.Insert(index, newAction.CosAction);
            }
        }
        // -----------------------------------------------------------------------
        protected override void SetItem(int index, PdfAction action)
        {
            base.SetItem(index, action);
        }
        // -----------------------------------------------------------------------
        protected override void RemoveItem(int index)
        {
            // The action is read before removal because its dictionary is needed afterwards to
            // remove it from the array by value rather than by position.
            PdfAction removedAction = base[index];
            base.RemoveItem(index);
            handler.Remove(removedAction.CosAction);
        }
        // -----------------------------------------------------------------------
        protected override void ClearItems()
        {
            // Empties the list and the array together, so an action holding this array in /Next is
            // left with an empty chain.
            base.ClearItems();
            handler.Clear();
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
