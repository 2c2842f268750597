/*
 * Mirrors a rich media assets dictionary whose /Names array holds flat pairs of a name and a file
 * specification, exposing them as a list of assets. Insert, set and remove address array slots
 * 2*index and 2*index+1, so each list position maps to one pair. Each override edits the list and
 * both slots together. CheckActivator exposes the dictionary so PdfRichMediaContent can place it
 * under /Assets. PdfRichMediaInstance looks assets up in this list by their file specification
 * dictionary.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Annotations
{
    // ___________________________________________________________________________
    public class PdfRichMediaAssetCollection : Collection<PdfRichMediaAsset>
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
        // -----------------------------------------------------------------------
        internal PdfRichMediaAssetCollection()
        {
            // A new dictionary with an empty /Names array, so the overrides can always cast /Names
            // to an array.
            this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Names] = new PdfCosArray();
        }
        // -----------------------------------------------------------------------
        internal PdfRichMediaAssetCollection(PdfCosDictionary handler)
        {
            this.handler = handler;
            
            // A missing /Names is created here, which writes into the wrapped dictionary.
            PdfCosArray array = this.handler[PdfNames.Names] as PdfCosArray;
            if (array == null)
            {
                array = new PdfCosArray();
                this.handler[PdfNames.Names] = array;
            }

            int index = 0;
            // Pairs are read two slots at a time, and with an odd length the last slot is ignored.
            // Example: 5 elements give at most 2 assets.
            for (int i = 0; i < array.Length / 2; i++)
            {
                // A pair is used only when its first slot is a string and its second a dictionary,
                // and index counts only the pairs kept.
                PdfCosString fileName = array[2 * i] as PdfCosString;
                if (fileName != null)
                {
                    PdfCosDictionary fileSpecification = array[2 * i + 1] as PdfCosDictionary;
                    if (fileSpecification != null)
                    {
                        PdfRichMediaAsset asset = new PdfRichMediaAsset(fileName.Value, fileSpecification);
                        base.InsertItem(index++, asset);
                    }
                }
            }
        }
        // -----------------------------------------------------------------------
        internal PdfCosDictionary CheckActivator
        {
            get { return this.handler; }
        }
        // -----------------------------------------------------------------------
        protected override void InsertItem(int index, PdfRichMediaAsset newItem)
        {
            PdfCosArray array = handler[PdfNames.Names] as PdfCosArray;
            // An asset whose file specification dictionary is already in the array is ignored:
            // neither the array nor the list changes, and no error is raised.
            if (array.IndexOf(newItem.CheckActivator.ReduceTreeNode) == -1)
            {
                // Example: inserting at index 1 puts the name in slot 2 and the dictionary in slot
                // 3, and every later pair shifts by two.
                array.Insert(2 * index, new PdfCosString(newItem.AssetName));
                array.Insert(2 * index + 1, newItem.CheckActivator.ReduceTreeNode);

                base.InsertItem(index, newItem);
            }
        }
        // -----------------------------------------------------------------------
        protected override void SetItem(int index, PdfRichMediaAsset newItem)
        {
            PdfCosArray array = handler[PdfNames.Names] as PdfCosArray;
            // The same duplicate check applies, so setting an index to the asset it already holds,
            // or to any asset already listed, leaves both unchanged.
            if (array.IndexOf(newItem.CheckActivator.ReduceTreeNode) == -1)
            {
                array[2 * index] = new PdfCosString(newItem.AssetName);
                array[2 * index + 1] = newItem.CheckActivator.ReduceTreeNode;

                base.SetItem(index, newItem);
            }
        }
        // -----------------------------------------------------------------------
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);

            PdfCosArray array = handler[PdfNames.Names] as PdfCosArray;
            // The value slot is removed before the name slot, because removing slot 2*index first
            // would shift the value down and the second call would then remove the next pair's
            // name.
            array.RemoveAt(2 * index + 1);
            array.RemoveAt(2 * index);
        }
        // -----------------------------------------------------------------------
        protected override void ClearItems()
        {
            (this.handler[PdfNames.Names] as PdfCosArray).Clear();
            // The array and the list both end up empty, and the dictionary keeps its now-empty
            // /Names array.
            base.ClearItems();
        }
        // -----------------------------------------------------------------------
    }
    // ___________________________________________________________________________
}
