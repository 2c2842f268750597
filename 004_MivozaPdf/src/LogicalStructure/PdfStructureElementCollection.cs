/*
 * Holds structure elements and mirrors them into a PdfCosArray of their dictionaries at matching
 * indices. When parentReference is set, each element inserted or replaced afterwards receives it
 * through CopyResource. That clears the element's typed Parent and writes the object under P.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
    public class PdfStructureElementCollection : Collection<PdfStructureElement>, IPdfStructureElement
    {
        private PdfCosArray array;

        private PdfCosObject parentReference;

        public PdfStructureElementCollection()
        {
            array = new PdfCosArray();
        }

        internal PdfStructureElementCollection(PdfCosArray array, PdfFixedDocument document)
        {
            this.array = array;
            for (int i = 0; i < array.Length; i++)
            {
                // Each entry is wrapped as a new element through the loading constructor, which
                // also registers it with the document and loads its children.
                PdfStructureElement pdfStructureElement = new PdfStructureElement(array[i] as PdfCosDictionary, document);
                // base.InsertItem is called directly because the override would insert the
                // dictionary into the array a second time.
                base.InsertItem(i, pdfStructureElement);
            }
        }

        internal PdfCosObject BatchBuildEmulator
        {
            get
            {
                return array;
            }
        }

        internal PdfCosObject CopyResource
        {
            get
            {
                return parentReference;
            }
            set
            {
                parentReference = value;
            }
        }

        /// <summary>
        /// Content and BatchBuildEmulator return the same array; PdfStructureElement.References
        /// stores the latter under Ref.
        /// </summary>
        public PdfCosObject Content
        {
            get
            {
                return array;
            }
        }

        protected override void InsertItem(int index, PdfStructureElement newItem)
        {
            base.InsertItem(index, newItem);
            if (parentReference != null)
            {
                newItem.CopyResource = parentReference;
            }
            array.Insert(index, newItem.CosDictionary);
        }

        protected override void SetItem(int index, PdfStructureElement newItem)
        {
            base.SetItem(index, newItem);
            if (parentReference != null)
            {
                newItem.CopyResource = parentReference;
            }
            array[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            array.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            array.Clear();
        }
    }
}
