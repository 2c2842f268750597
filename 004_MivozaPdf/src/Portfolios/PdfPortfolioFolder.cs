/*
 * Represents one folder of a portfolio folder tree over its own COS dictionary, with its child
 * folders held in a PdfPortfolioFolderCollection. Name, description, dates, ID, parent, attributes
 * and thumbnail are read from or written to that dictionary. Dates pass through
 * EditorTable.SplitMenu on write and EditorTable.RemoveIcon on read. Three recursive methods walk
 * the tree depth first: IterateTree numbers folders in pre-order, PopulateTreeView returns the
 * largest ID present, and FindFolder returns the folder that carries a given ID.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Represents PdfPortfolioFolder.
    /// </summary>
    public class PdfPortfolioFolder
    {
        private PdfCosDictionary cosDictionary;
        private PdfPortfolioFolder parent;
        /// <summary>
        /// Created in the dictionary constructor and given this folder; every public constructor
        /// reaches that constructor through chaining.
        /// </summary>
        PdfPortfolioFolderCollection folderCollection;
        private PdfPortfolioItemAttributes attributes;
        private PdfImage thumbnail;

        /// <summary>
        /// Creates new instance of PdfPortfolioFolder class.
        /// </summary>
        public PdfPortfolioFolder() : this(new PdfCosDictionaryContainer())
        {
            // The chained constructor has already stored the new container dictionary and created
            // the child collection, so these writes go into that dictionary. The two DateTime.Now
            // calls are separate, so the stored creation and modify times may differ slightly.
            this.cosDictionary[PdfNames.Type] = PdfNames.Folder;
            this.CreationDate = DateTime.Now;
            this.ModifyDate = DateTime.Now;
        }

        /// <summary>
        /// Creates new instance of PdfPortfolioFolder class with the given folder name.
        /// </summary>
        /// <param name="name">Folder name.</param>
        public PdfPortfolioFolder(string name)
            : this()
        {
            // Runs after the parameterless constructor, so a null or empty name throws from the
            // Name setter only after the folder has been set up.
            this.Name = name;
        }

        internal PdfPortfolioFolder(PdfCosDictionary cosDictionary)
        {
            // Only the dictionary and the child collection are set here. The parent, attributes
            // and thumbnail fields stay null until assigned through their setters, whatever the
            // loaded dictionary holds.
            this.cosDictionary = cosDictionary;
            this.folderCollection = new PdfPortfolioFolderCollection(this);
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
            set { this.cosDictionary = value; }
        }

        internal int ID
        {
            get
            {
                return this.cosDictionary.AttachControl("/ID", -1);
            }
            set
            {
                // The integer is stored as a PdfCosNumber built from its double value.
                this.cosDictionary[PdfNames.ID] = new PdfCosNumber((double)value);
            }
        }

        /// <summary>
        /// Gets or sets folder name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.cosDictionary.ExtractRegistry("/Name", "");
            }
            set
            {
                // An empty string is refused as well as null, both with ArgumentNullException, so
                // a folder name cannot be cleared through this setter.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("Name");
                }

                this.cosDictionary[PdfNames.Name] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.cosDictionary.ExtractRegistry("/Desc", "");
            }
            set
            {
                // Unlike Name, null is accepted here and writes null under the description key.
                if (value != null)
                {
                    this.cosDictionary[PdfNames.Desc] = new PdfCosString(value);
                }
                else
                {
                    this.cosDictionary[PdfNames.Desc] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets folder creation date.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                DateTime dt = DateTime.MinValue;
                string resultString = this.cosDictionary.ExtractRegistry("/CreationDate", "");
                // When the string read back is empty, the result stays DateTime.MinValue and
                // RemoveIcon is not called; ModifyDate follows the same path.
                if (resultString != "")
                {
                    dt = EditorTable.RemoveIcon(resultString);
                }

                return dt;
            }
            set
            {
                this.cosDictionary[PdfNames.CreationDate] = new PdfCosString(EditorTable.SplitMenu(value));
            }
        }

        /// <summary>
        /// Gets or sets folder modify date.
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                DateTime dt = DateTime.MinValue;
                string resultString = this.cosDictionary.ExtractRegistry("/ModDate", "");

                if (resultString != "")
                {
                    dt = EditorTable.RemoveIcon(resultString);
                }

                return dt;
            }
            set
            {
                this.cosDictionary[PdfNames.ModDate] = new PdfCosString(EditorTable.SplitMenu(value));
            }
        }

        /// <summary>
        /// Gets Parent.
        /// </summary>
        public PdfPortfolioFolder Parent
        {
            get { return this.parent; }
            // The setter is internal, so only library code links a folder to its parent. It writes
            // the parent's dictionary under the parent key, so the COS tree also carries the link.
            internal set
            {
                if (value != this.parent)
                {
                    this.parent = value;

                    if (this.parent != null)
                    {
                        this.cosDictionary[PdfNames.Parent] = this.parent.CosDictionary;
                    }
                    else
                    {
                        this.cosDictionary[PdfNames.Parent] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets Folder collection.
        /// </summary>
        public PdfPortfolioFolderCollection Folders
        {
            get { return this.folderCollection; }
        }

        /// <summary>
        /// Gets or sets PdfPortfolioItemAttributes.
        /// </summary>
        public PdfPortfolioItemAttributes PortfolioAttributes
        {
            get { return this.attributes; }
            set
            {
                if (this.attributes != value)
                {
                    this.attributes = value;

                    if (this.attributes != null)
                    {
                        // Attributes go under the CI key, the same key PdfPortfolioItem uses for
                        // its attributes.
                        this.cosDictionary[PdfNames.CI] = this.attributes.CosDictionary;
                    }
                    else
                    {
                        this.cosDictionary[PdfNames.CI] = null;
                    }
                }
            }

        }

        /// <summary>
        /// Gets or sets folder thumbnail.
        /// </summary>
        public PdfImage Thumbnail
        {
            get { return this.thumbnail; }
            set
            {
                if (this.thumbnail != value)
                {
                    this.thumbnail = value;

                    if (this.thumbnail != null)
                    {
                        // The thumbnail entry takes the image's SplitProject value.
                        this.cosDictionary[PdfNames.Thumb] = this.thumbnail.SplitProject;
                    }
                    else
                    {
                        this.cosDictionary[PdfNames.Thumb] = null;
                    }
                }
            }
        }

        internal int PopulateTreeView()
        {
            // Starts at -1, so the result is -1 only when no folder in the subtree reports a
            // larger ID; each child's result is compared as it returns.
            int maxId = -1;
            if (maxId < this.ID)
            {
                maxId = this.ID;
            }

            for (int i = 0; i < this.folderCollection.Count; i++)
            {
                int ret = this.folderCollection[i].PopulateTreeView();
                if (maxId < ret)
                {
                    maxId = ret;
                }
            }

            return maxId;
        }

        internal void IterateTree(ref int count)
        {
            // Assigns IDs in pre-order. For example, with count starting at 0, a root with
            // children A (which has child A1) and B gives root 0, A 1, A1 2 and B 3, and count
            // ends at 4, the number of folders numbered.
            this.ID = count;
            //prepare for the next iteration
            count++;

            for (int i = 0; i < this.folderCollection.Count; i++)
            {
                this.folderCollection[i].IterateTree(ref count);
            }
        }

        internal PdfPortfolioFolder FindFolder(int folderId)
        {
            // Checks this folder before its children and stops at the first child subtree that
            // returns a match, so with duplicate IDs the first folder in pre-order wins. A null
            // result means no folder in the subtree has the ID.
            PdfPortfolioFolder pf = null;
            if (this.ID == folderId)
            {
                pf = this;
            }
            else
            {
                for (int i = 0; i < this.folderCollection.Count; i++)
                {
                    pf = this.folderCollection[i].FindFolder(folderId);

                    if (pf != null)
                    {
                        break;
                    }
                }
            }

            return pf;
        }

    }
}
