// Missing from the tree; written from its callers (PdfRichMediaConfiguration, PdfRichMediaAnnotation).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Keeps a list of PdfRichMediaInstance objects in step with the owner's /Instances array, as Pdf3DViewCollection does
    /// for 3D views.
    /// </summary>
    public class PdfRichMediaInstanceCollection : Collection<PdfRichMediaInstance>
    {
        PdfCosArray handler;

        internal PdfRichMediaInstanceCollection(PdfRichMediaConfiguration owner, PdfRichMediaAssetCollection assets)
        {
            this.handler = owner.ReduceTreeNode[PdfNames.GetMatchingName("/Instances")] as PdfCosArray;
            if (this.handler == null)
            {
                this.handler = new PdfCosArray();
                owner.ReduceTreeNode[PdfNames.GetMatchingName("/Instances")] = this.handler;
            }

            for (int i = 0; i < this.handler.Length; i++)
            {
                PdfCosDictionary dic = this.handler[i] as PdfCosDictionary;
                if (dic != null)
                {
                    base.InsertItem(Count, new PdfRichMediaInstance(dic, assets));
                }
            }
        }

        protected override void InsertItem(int index, PdfRichMediaInstance newItem)
        {
            if (this.handler.IndexOf(newItem.BatchBuildConnection) == -1)
            {
                base.InsertItem(index, newItem);
                this.handler.Insert(index, newItem.BatchBuildConnection);
            }
        }

        protected override void SetItem(int index, PdfRichMediaInstance newItem)
        {
            base.SetItem(index, newItem);
            this.handler[index] = newItem.BatchBuildConnection;
        }

        protected override void RemoveItem(int index)
        {
            PdfRichMediaInstance removedItem = this[index];
            base.RemoveItem(index);
            this.handler.Remove(removedItem.BatchBuildConnection);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.handler.Clear();
        }
    }
}
