/*
 * Keeps a public list of attribute class name strings in step with the cos object that stores
 * them, which is either an array of names or a lone name. Each mutation override first changes the
 * list and then makes the same change in the array at the same index, so list and array positions
 * match. A collection built from a single name has no array until its first change, and that name
 * then becomes the array's first entry. ReduceTreeNode returns whichever cos object is current.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Specifies collection of attribute class names.
    /// </summary>
    public class PdfAttributeClassCollection : Collection<string>
    {
        PdfCosArray handler;
        PdfCosName singleClassName;

        /// <summary>
        /// Initializes a new instance of the PdfAttributeClassCollection class.
        /// </summary>
        public PdfAttributeClassCollection()
        {
            this.handler = new PdfCosArray();
        }

        /// <summary>
        /// Entries are added through base.InsertItem so the override does not write them back into
        /// the array they came from; an entry that is not a name shows up in the list as null.
        /// </summary>
        internal PdfAttributeClassCollection(PdfCosArray handler)
        {
            this.handler = handler;
            for (int i = 0; i < handler.Length; i++)
            {
                var className = handler[i] as PdfCosName;
                if (className != null)
                {
                    base.InsertItem(i, className.Value);
                }
                else
                {
                    base.InsertItem(i, null);
                }
            }
        }

        /// <summary>
        /// The list starts with the name's value while the array stays null, so ReduceTreeNode
        /// returns this name until a mutation converts it.
        /// </summary>
        internal PdfAttributeClassCollection(PdfCosName handler)
        {
            this.singleClassName = handler;
            base.InsertItem(0, handler.Value);
        }

        internal PdfCosObject ReduceTreeNode
        {
            get
            {
                if (handler == null)
                {
                    return singleClassName;
                }

                return handler;
            }
        }

        protected override void InsertItem(int index, string newItem)
        {
            if (String.IsNullOrEmpty(newItem))
            {
                throw new ArgumentNullException("Attribute class name cannot be null or empty.");
            }

            // Before the insert, a lone stored name is moved into a new array so that array
            // indexes line up with the list.
            if (this.handler == null)
            {
                if (this.singleClassName != null)
                {
                    this.handler = new PdfCosArray();
                    this.handler.Add(this.singleClassName);
                    this.singleClassName = null;
                }
            }

            // The list keeps the trimmed text, while the cos name gets a leading slash and goes
            // through OutlineResolver.SearchBuilder; for example " Heading " is listed as
            // "Heading" and stored from "/Heading".
            newItem = newItem.Trim();
            base.InsertItem(index, newItem);

            if (!newItem.StartsWith("/"))
            {
                newItem = "/" + newItem;
            }

            newItem = OutlineResolver.SearchBuilder(newItem, true);
            this.handler.Insert(index, new PdfCosName(newItem));
        }

        protected override void SetItem(int index, string newItem)
        {
            if (String.IsNullOrEmpty(newItem))
            {
                throw new ArgumentNullException("Attribute class name cannot be null or empty.");
            }

            // This is the same conversion as in InsertItem; without it, handler would still be
            // null for a collection built from a single name.
            EnsureArray();
            newItem = newItem.Trim();
            base.SetItem(index, newItem);

            if (!newItem.StartsWith("/"))
            {
                newItem = "/" + newItem;
            }

            newItem = OutlineResolver.SearchBuilder(newItem, true);
            this.handler[index] = new PdfCosName(newItem);
        }

        protected override void RemoveItem(int index)
        {
            EnsureArray();
            base.RemoveItem(index);
            this.handler.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            EnsureArray();
            base.ClearItems();
            this.handler.Clear();
        }

        /// <summary>
        /// Moves a lone stored name into a new array at index 0, where the list also holds it; an
        /// existing array is left unchanged.
        /// </summary>
        private void EnsureArray()
        {
            if (this.handler == null)
            {
                this.handler = new PdfCosArray();
                if (this.singleClassName != null)
                {
                    this.handler.Add(this.singleClassName);
                    this.singleClassName = null;
                }
            }
        }
    }
}
