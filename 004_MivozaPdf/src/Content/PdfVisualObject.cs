/*
 * Base for every visual object read from a content stream, holding the container it came from, its
 * kind, the transformation matrix, graphics state, optional content group and marked-content ID.
 * The structure element is found lazily: the getter climbs from the owning container to its page,
 * reads the page's structure-parent entry, picks the entry at the marked-content ID when that
 * entry is an array, and maps the resulting dictionary to a structure element.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents PDF file visual object.
    /// </summary>
    public abstract class PdfVisualObject
    {        
        internal PdfVisualObject(PdfContentStreamContainer owner)
        {
            this.owner = owner;
            // -1 marks an object with no marked-content ID; StructureElement only indexes the
            // array when the ID is zero or more.
            this.MCID = -1;
        }

        /// <summary>
        /// Gets PDF file visual object type.
        /// </summary>
        public PdfVisualObjectType Type
        {
            get
            {
                return this.type;
            }
        }

        private PdfMatrix _ctm;
        /// <summary>
        /// Gets PDF file current transformation matrix.
        /// </summary>
        public PdfMatrix CTM
        {
            get
            {
                return this._ctm;
            }
            internal set
            {
                this._ctm = value;
            }
        }

        /// <summary>
        /// Gets bounding rectangle for the visual object.
        /// </summary>
        virtual public PdfVisualRectangle VisualBounds
        {
            // Subclasses that know their geometry override this; the base returns an empty
            // rectangle.
            get
            {
                return new PdfVisualRectangle();
            }
        }

        private PdfVisualObjectGraphicsState gs;
        /// <summary>
        /// Gets graphics state used to process the visual object.
        /// </summary>
        public PdfVisualObjectGraphicsState GraphicsState
        {
            get
            {
                return this.gs;
            }
            internal set
            {
                this.gs = value;
            }
        }

        private int _mcid;
        internal int MCID
        {
            get
            {
                return this._mcid;
            }
            set
            {
                this._mcid = value;
            }
        }

        private PdfStructureElement _structureElement;
        /// <summary>
        /// Gets structure element that is associated with this visual object.
        /// </summary>
        public PdfStructureElement StructureElement
        {
            get
            {
                // The result is cached only once found; while it stays null, every read repeats
                // the lookup.
                if (this._structureElement == null)
                {
                    PdfContentStreamContainer root = this.owner;

                    // Follows DisposeConfig until it is null; the container reached is then
                    // treated as a page.
                    while (root.DisposeConfig != null)
                    {
                        root = root.DisposeConfig;
                    }

                    PdfPage page = root as PdfPage;
                    PdfStructureTree structureTree = page.Document.StructureTree;
                    if (structureTree != null)
                    {
                        // The owner's ToggleDatabase value keys the lookup; -1 skips it and leaves
                        // the result null.
                        int structParents = this.owner.ToggleDatabase;
                        Mivoza.Pdf.NetStandard.PageContext structParentPage = structureTree.StructParentPage;
                        if (structParentPage != null && structParents != -1)
                        {
                            Mivoza.Pdf.Core.Cos.PdfCosObject obj = structParentPage.SearchBuilder(structParents);
                            Mivoza.Pdf.Core.Cos.PdfCosDictionary dict = obj as Mivoza.Pdf.Core.Cos.PdfCosDictionary;

                            Mivoza.Pdf.Core.Cos.PdfCosArray array = obj as Mivoza.Pdf.Core.Cos.PdfCosArray;
                            // When the entry is an array, the marked-content ID picks the element;
                            // an ID outside the array keeps dict as the array cast, which is null.
                            if (array != null && this._mcid >= 0)
                            {
                                if (this._mcid < array.Length)
                                {
                                    dict = array[this._mcid] as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
                                }
                            }

                            if (dict != null)
                            {
                                // TryGetValue leaves the field null when the dictionary has no
                                // mapped element.
                                page.Document.JoinPackage.TryGetValue(dict, out this._structureElement);
                            }
                        }
                    }
                }

                return this._structureElement;
            }
        }

        private PdfOptionalContentGroup _optionalContentGroup;
        /// <summary>
        /// Gets the optional content group that this visual object belongs to.
        /// </summary>
        public PdfOptionalContentGroup OptionalContentGroup
        {
            get
            {
                return this._optionalContentGroup;
            }
            internal set
            {
                this._optionalContentGroup = value;
            }
        }

        protected PdfContentStreamContainer owner;
        /// <summary>
        /// Set by each subclass constructor and returned through Type.
        /// </summary>
        protected PdfVisualObjectType type;
    }
}
