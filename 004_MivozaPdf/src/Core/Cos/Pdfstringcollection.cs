/*
 * Keeps a list of strings and a PDF array in step: each insert, replace, remove or clear on the
 * collection is repeated on the wrapped PdfCosArray, with null strings stored as PdfCosNull.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfStringCollection : Collection<string>
    {
        private PdfCosArray _cosArray;

        public PdfStringCollection()
        {
            _cosArray = new PdfCosArray();
        }

        /// <summary>
        /// Wraps an existing array and loads its items through base.InsertItem, so loading does not
        /// write back to the array; any entry that is not a PdfCosString appears as null.
        /// </summary>
        internal PdfStringCollection(PdfCosArray cosArray)
        {
            this._cosArray = cosArray;

            for (int i = 0; i < cosArray.Length; i++)
            {
                PdfCosString cosString = cosArray[i] as PdfCosString;

                if (cosString != null)
                    base.InsertItem(i, cosString.Value);
                else
                    base.InsertItem(i, null);
            }
        }

        /// <summary>
        /// Exposes the backing array, which is the one the overrides update.
        /// </summary>
        internal PdfCosObject CheckActivator
        {
            get
            {
                return _cosArray;
            }
        }

        protected override void InsertItem(int index, string newItem)
        {
            base.InsertItem(index, newItem);

            PdfCosObject valueVec = (newItem == null) ? PdfCosNull.Instance : new PdfCosString(newItem);

            _cosArray.Insert(index, valueVec);
        }

        protected override void SetItem(int index, string newItem)
        {
            base.SetItem(index, newItem);

            PdfCosObject valueVec = (newItem == null) ? PdfCosNull.Instance : new PdfCosString(newItem);

            // Replacing an item writes a new PdfCosString or PdfCosNull at the same array index.
            _cosArray[index] = valueVec;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _cosArray.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _cosArray.Clear();
        }
    }
}
