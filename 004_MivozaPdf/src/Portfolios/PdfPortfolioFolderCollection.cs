/*
 * Keeps an ordered list of child folders in step with the PDF linked list behind it, where the
 * parent's Child entry points at the first folder and each folder's Next entry points at the one
 * after. The constructor reads that chain from a loaded parent. Insert, replace and remove then
 * rewrite Child and Next around the changed position and set or clear each folder's Parent.
 * Building a folder builds its own collection, so loading recurses through the whole tree and
 * shares one per-thread set of dictionaries already seen.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents folder collection
    /// </summary>
    public class PdfPortfolioFolderCollection : System.Collections.ObjectModel.Collection<PdfPortfolioFolder>
    {
        //folder dictionaries already read while loading the current folder tree
        [ThreadStatic]
        private static HashSet<PdfCosDictionary> loadedFolders;

        internal PdfPortfolioFolderCollection(PdfPortfolioFolder parent)
        {
            this.parent = parent;

            // Only the outermost constructor of a load creates the set, seeds it with the top
            // folder and clears it in finally, while nested collections built by new
            // PdfPortfolioFolder calls reuse it. A chain that loops back to a dictionary already
            // seen stops there instead of recursing without end.
            bool ownsLoadedFolders = loadedFolders == null;
            if (ownsLoadedFolders)
            {
                loadedFolders = new HashSet<PdfCosDictionary>();
                loadedFolders.Add(this.parent.CosDictionary);
            }

            try
            {
                int i = 0;

                PdfCosDictionary next = this.parent.CosDictionary[PdfNames.Child] as PdfCosDictionary;

                while (next != null && loadedFolders.Add(next))
                {
                    PdfPortfolioFolder pf = new PdfPortfolioFolder(next);
                    // Calling the base insert skips the override, which would rewrite links and
                    // Parent. The loaded links are kept as they are, and Parent stays unset on
                    // loaded folders.
                    base.InsertItem(i, pf);
                    i++;
                    next = next[PdfNames.Next] as PdfCosDictionary;
                }
            }
            finally
            {
                if (ownsLoadedFolders)
                {
                    loadedFolders = null;
                }
            }
        }
        
        //represents a parent folder
        private PdfPortfolioFolder parent;

        /// <summary>
        /// Gets parent folder.
        /// </summary>
        public PdfPortfolioFolder Parent
        {
            get { return this.parent; }
        }

        private PdfPortfolio portfolio;

        internal PdfPortfolio Portfolio
        {
            get { return this.portfolio; }
            set { this.portfolio = value; }
        }

        /// <summary>
        /// Intert new folder at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newItem"></param>
        protected override void InsertItem(int index, PdfPortfolioFolder newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("folder");
            }

            base.InsertItem(index, newItem);

            newItem.Parent = this.parent;

            // Example: with A, B, C, inserting X at 1 gives A, X, B, C; A's Next becomes X and X's
            // Next becomes B.
            this.RebuildFolderConnection(index, newItem);
        }

        /// <summary>
        /// Replace a folder a the specified index with new folder.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newItem"></param>
        protected override void SetItem(int index, PdfPortfolioFolder newItem)
        {
            if (newItem == null)
            {
                throw new ArgumentNullException("folder");
            }

            PdfPortfolioFolder old = this.Items[index];

            //break connection to the old folder
            PdfCosDictionary pf = this.FindPrevious(old.CosDictionary);
            // The old folder is cut out of the chain by clearing its predecessor's Next and its
            // own Next. RebuildFolderConnection then links the new folder in at the same index.
            if (pf != null)
            {
                pf[PdfNames.Next] = null;
            }
            old.CosDictionary[PdfNames.Next] = null;
            old.Parent = null;

            //set new Item
            base.SetItem(index, newItem);

            newItem.Parent = this.parent;

            this.RebuildFolderConnection(index, newItem);
        }

        /// <summary>
        /// Removes item at the specified index.
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveItem(int index)
        {
            PdfPortfolioFolder old = this.Items[index];

            // The list drops the folder first, but the dictionaries still link to it, so
            // FindPrevious can still walk to it. Example: removing B from A, B, C sets A's Next to
            // C, and removing A finds no predecessor and points Child at B.
            base.RemoveItem(index);

            PdfCosDictionary prev = this.FindPrevious(old.CosDictionary);
            if (prev != null)
            {
                prev[PdfNames.Next] = null;
            }

            PdfCosDictionary next = old.CosDictionary[PdfNames.Next] as PdfCosDictionary;

            //restore previous next
            if (prev != null && next != null)
            {
                prev[PdfNames.Next] = next;
            }

            //break connection to the old folder
            old.CosDictionary[PdfNames.Next] = null;//remove next

            if (index == 0)
            {
                this.parent.CosDictionary[PdfNames.Child] = null;//remove child

                if (this.Count > 0)
                {
                    this.parent.CosDictionary[PdfNames.Child] = this.Items[0].CosDictionary;
                }
            }

            old.Parent = null;
        }

        protected override void ClearItems()
        {
            this.parent.CosDictionary[PdfNames.Child] = null;

            // Descendant collections are cleared first, so their Child entries are dropped as
            // well.
            foreach (PdfPortfolioFolder curFolder in Items)
            {
                curFolder.Folders.Clear();
            }

            base.ClearItems();
        }


        //rebuild folder connection
        private void RebuildFolderConnection(int index, PdfPortfolioFolder folder)
        {
            // Called after the item is already in the list. At index 0 the folder is linked to the
            // old first item, now at index 1, and becomes the Child. At the last index it ends the
            // chain. At any other index it is spliced between its neighbours.
            if (index == 0)
            {
                if (this.Count > 1)
                {
                    folder.CosDictionary[PdfNames.Next] = this.Items[1].CosDictionary;
                }

                this.parent.CosDictionary[PdfNames.Child] = folder.CosDictionary;
            }
            else if (index == this.Count - 1)
            {
                folder.CosDictionary[PdfNames.Next] = null;
                if (this.Count > 1)
                {
                    this.Items[index - 1].CosDictionary[PdfNames.Next] = folder.CosDictionary;
                }
            }
            else
            {
                this.Items[index - 1].CosDictionary[PdfNames.Next] = folder.CosDictionary;
                folder.CosDictionary[PdfNames.Next] = this.Items[index + 1].CosDictionary;
            }
        }

        //Find previous folder
        private PdfCosDictionary FindPrevious(PdfCosDictionary folderDictionary)
        {
            PdfCosDictionary prev = null;

            // Walks from Child along Next and returns the dictionary before the given one, or null
            // when the given one is first or not in the chain.
            PdfCosDictionary next = this.parent.CosDictionary[PdfNames.Child] as PdfCosDictionary;

            while (next != null && next != folderDictionary)
            {
                prev = next;
                next = next[PdfNames.Next] as PdfCosDictionary;
            }

            return prev;
        }
    }
}
