/*
 * Refers to a form XObject by resource name for the PDF Do operator and can resolve that name to a
 * PdfFormXObject. The FormXObject getter starts at the Context's content stream container and
 * walks Parent links until the XObject entry of some Resources dictionary holds a stream under the
 * name, then caches the wrapper. FindAction passes only the name and the code, so neither a
 * resolved nor an assigned form object takes part in the output.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDisplayFormXObjectOperator : PdfContentStreamOperator
    {
        private PdfCosName formXObjectID;
        private PdfFormXObject formXObject;

        public PdfDisplayFormXObjectOperator()
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
        }

        public PdfDisplayFormXObjectOperator(PdfCosName formXObjectID)
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
            this.formXObjectID = formXObjectID;
        }


        public PdfCosName FormXObjectID
        {
            get
            {
                return formXObjectID;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FormXObjectID");
                }
                formXObjectID = value;
            }
        }


        public PdfFormXObject FormXObject
        {
            get
            {
                // Only a null cache starts the search. A failed search leaves the cache null, so
                // each later read walks again.
                if (formXObject == null)
                {
                    bool searching = true;
                    // Context must already be set, otherwise this dereference throws
                    // NullReferenceException.
                    PdfCosDictionary container = Context.ContentStreamContainer;
                    while (searching)
                    {
                        PdfCosDictionary resources = container[PdfNames.Resources] as PdfCosDictionary;
                        // Climbs past containers that have no Resources dictionary, in the way PDF
                        // pages inherit resources from their page-tree ancestors. Reaching a
                        // container with no Parent ends the whole search.
                        while (searching && resources == null)
                        {
                            container = (container[PdfNames.Parent] as PdfCosDictionary);
                            if (container == null)
                            {
                                searching = false;
                            }
                            else
                            {
                                resources = (container[PdfNames.Resources] as PdfCosDictionary);
                            }
                        }
                        if (resources != null)
                        {
                            PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
                            if (xObjects != null)
                            {
                                // A name that is found but mapped to a non-stream value counts as
                                // absent, and the search goes on.
                                PdfCosStream formStream = xObjects[formXObjectID] as PdfCosStream;
                                if (formStream != null)
                                {
                                    formXObject = new PdfFormXObject(formStream);
                                    searching = false;
                                }
                            }
                        }
                        // When this level lacked the name, move one step up so the next pass
                        // checks the parent's own resources. For example, a page whose Resources
                        // lack /Fm1 is followed by its Pages node.
                        if (formXObject == null && container != null)
                        {
                            container = (container[PdfNames.Parent] as PdfCosDictionary);
                            searching = (container != null);
                        }
                    }
                }
                return formXObject;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FormXObject");
                }
                formXObject = value;
            }
        }

        internal override void FindAction(System.IO.Stream stream)
        {
            // Without a name, nothing is passed on, not even the operator code.
            if (formXObjectID != null)
            {
                StreamSite.CheckActivator(stream, formXObjectID.Value);
                stream.WriteByte(32);
                base.FindAction(stream);
            }
        }
    }
}
