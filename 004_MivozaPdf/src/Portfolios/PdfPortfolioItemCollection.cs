/*
 * Reads the embedded files from a PDF names dictionary into a list of portfolio items, and keeps a
 * flat COS array of name/file pairs in step with that list. The pair for the item at index i sits
 * at array slots 2i and 2i+1, and every insert, replace, remove and clear repeats the change on
 * the array. SearchBuilder rewrites the names and then sorts the items by ordinal name order.
 * Swapping through the indexer also reorders the array.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Specifies collection of portfolio items.
    /// </summary>
    public class PdfPortfolioItemCollection : Collection<PdfPortfolioItem>
    {
        /// <summary>
        /// Flat array of alternating name strings and file dictionaries. Items and pairs share the
        /// same order.
        /// </summary>
        PdfCosArray handler;

        /// <summary>
        /// Without a Names or EmbeddedFiles dictionary, this starts with an empty array and no
        /// items.
        /// </summary>
        internal PdfPortfolioItemCollection(PdfCosDictionary handler)
        {
            var names = handler[PdfNames.Names] as PdfCosDictionary;
            if (names != null)
            {
                var embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFiles != null)
                {
                    this.handler = FlattenNameTree(embeddedFiles);
                }
            }

            if (this.handler == null)
            {
                this.handler = new PdfCosArray();
            }

            for (int i = 0; i < this.handler.Length; i += 2)
            {
                var item = new PdfPortfolioItem(this.handler[i + 1] as PdfCosDictionary);
                item.CosDescription = this.handler[i] as PdfCosString;
                // base.InsertItem skips the override, which would insert each pair into the array
                // a second time.
                base.InsertItem(i / 2, item);
            }
        }

        internal PdfCosArray CheckActivator
        {
            get
            {
                return this.handler;
            }
        }

        private PdfCosArray FlattenNameTree(PdfCosDictionary nameTree)
        {
            var items = new PdfCosArray();
            CollectNameTreeEntries(items, nameTree);
            return items;
        }

        /// <summary>
        /// Walks the tree depth first, so leaf pairs are appended in tree order. A pair whose value
        /// is not a dictionary is dropped whole, which keeps keys and values in step.
        /// </summary>
        private void CollectNameTreeEntries(PdfCosArray entries, PdfCosDictionary node)
        {
            var pdfCosArray = node[PdfNames.Names] as PdfCosArray;
            if (pdfCosArray != null)
            {
                for (int i = 0; i < pdfCosArray.Length; i += 2)
                {
                    var key = pdfCosArray[i] as PdfCosString;
                    var value = pdfCosArray[i + 1] as PdfCosDictionary;
                    if (value != null)
                    {
                        entries.Add(key);
                        entries.Add(value);
                    }
                }
            }

            var pdfCosArray2 = node[PdfNames.Kids] as PdfCosArray;
            if (pdfCosArray2 != null)
            {
                for (int i = 0; i < pdfCosArray2.Length; i++)
                {
                    var kid = pdfCosArray2[i] as PdfCosDictionary;
                    CollectNameTreeEntries(entries, kid);
                }
            }
        }

        /// <summary>
        /// An item already in the list is ignored without error.
        /// </summary>
        protected override void InsertItem(int index, PdfPortfolioItem newItem)
        {
            if (IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);

                if (String.IsNullOrEmpty(newItem.CosDescription.Value))
                {
                    // The name is set after the base insert, so Count already includes the new
                    // item. With two items before, the name ends in 3.
                    newItem.CosDescription.Value = DateTime.Now.Ticks.ToString() + Count.ToString();
                }

                // Index 1 places the pair at array slots 2 and 3.
                this.handler.Insert(index * 2, newItem.CosDescription);
                this.handler.Insert((index * 2) + 1, newItem.FileReference.DeleteQueue);
            }
        }

        protected override void SetItem(int index, PdfPortfolioItem newItem)
        {
            base.SetItem(index, newItem);

            this.handler[index * 2] = newItem.CosDescription;
            this.handler[(index * 2) + 1] = newItem.FileReference.DeleteQueue;
        }

        /// <summary>
        /// The value slot is removed first. Removing slot 2i first would shift the value into it,
        /// and the second removal would then delete the next item's name.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);

            this.handler.RemoveAt((index * 2) + 1);
            this.handler.RemoveAt(index * 2);
        }

        protected override void ClearItems()
        {
            this.handler.Clear();
            base.ClearItems();
        }

        /// <summary>
        /// Each swap goes through SetItem, so the array is rewritten into the same sorted order.
        /// </summary>
        internal void SearchBuilder()
        {
            var settings = StoreSettings.SaveStore;
            for (int i = 0; i < Count; i++)
            {
                this[i].CosDescription.Value = settings.IncreasePath(settings.SplitProject(this[i].CosDescription.Value));
            }

            bool isSorted = false;
            // A bubble sort that repeats until a pass makes no swap. With zero or one item it ends
            // after one pass.
            while (!isSorted)
            {
                isSorted = true;
                for (int i = 0; i < Count - 1; i++)
                {
                    if (String.CompareOrdinal(this[i].CosDescription.Value, this[i + 1].CosDescription.Value) > 0)
                    {
                        var item0 = this[i];
                        this[i] = this[i + 1];
                        this[i + 1] = item0;
                        isSorted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets portfolio item which has the specified name.
        /// </summary>
        /// <param name="name">Item name.</param>
        /// <returns>Portfolio item or null if no item has the specified name.</returns>
        public PdfPortfolioItem this[string name]
        {
            // Uses exact, case-sensitive string equality and returns the first match.
            get
            {
                PdfPortfolioItem result = null;
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].CosDescription.Value == name)
                    {
                        result = this[i];
                        break;
                    }
                }

                return result;
            }
        }
    }
}
