// Missing from the tree; written from its callers (PdfRichMediaContent, PdfRichMediaAnnotation).
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Keeps a list of PdfRichMediaConfiguration objects in step with the owner's /Configurations array, as Pdf3DViewCollection does
    /// for 3D views.
    /// </summary>
    public class PdfRichMediaConfigurationCollection : Collection<PdfRichMediaConfiguration>
    {
        PdfCosArray handler;

        internal PdfRichMediaConfigurationCollection(PdfRichMediaContent owner, PdfRichMediaAssetCollection assets)
        {
            this.handler = owner.BatchBuildConnection[PdfNames.GetMatchingName("/Configurations")] as PdfCosArray;
            if (this.handler == null)
            {
                this.handler = new PdfCosArray();
                owner.BatchBuildConnection[PdfNames.GetMatchingName("/Configurations")] = this.handler;
            }

            for (int i = 0; i < this.handler.Length; i++)
            {
                PdfCosDictionary dic = this.handler[i] as PdfCosDictionary;
                if (dic != null)
                {
                    base.InsertItem(Count, new PdfRichMediaConfiguration(dic, assets));
                }
            }
        }

        protected override void InsertItem(int index, PdfRichMediaConfiguration newItem)
        {
            if (this.handler.IndexOf(newItem.ReduceTreeNode) == -1)
            {
                base.InsertItem(index, newItem);
                this.handler.Insert(index, newItem.ReduceTreeNode);
            }
        }

        protected override void SetItem(int index, PdfRichMediaConfiguration newItem)
        {
            base.SetItem(index, newItem);
            this.handler[index] = newItem.ReduceTreeNode;
        }

        protected override void RemoveItem(int index)
        {
            PdfRichMediaConfiguration removedItem = this[index];
            base.RemoveItem(index);
            this.handler.Remove(removedItem.ReduceTreeNode);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.handler.Clear();
        }
    }
}
