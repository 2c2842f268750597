/*
 * Reads a PDF file's cross-reference data and trailers, then resolves indirect objects on demand
 * and prepares the catalog, page tree, name trees, form, outlines and single pages for callers.
 * Normal parsing starts in BatchBuildWindow, which checks the header, takes the last startxref
 * offset near the end of the file and walks each xref table or stream through /XRefStm and /Prev;
 * SaveMethod instead rebuilds the table by tokenizing the whole file. ExtractCommand is the
 * central lookup that turns an object number into a parsed object and caches it in the xref entry,
 * so later lookups of that number return the same object. Security setup (DetachDockingPane or
 * BatchBuildEmulator) fills the handler that later resolutions pass on. DisposeEmulator must
 * replace the catalog's /Pages reference with the resolved node before ExitImage, SortComponent
 * and OpenSelection read it as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Parses pdf file structure and resolves its objects.
    /// </summary>
    internal class BitmapSite
    {
        /// <summary>
        /// Default value of MemoryHelper; tokenizer results equal to it are treated as numbers
        /// here, and only then are the token bytes in the buffer converted with
        /// EditorTable.BatchBuildConnection.
        /// </summary>
        private const MemoryHelper NumberToken = default(MemoryHelper);

        /// <summary>
        /// Wrapper over the input stream. The parser built in the constructor reads from this same
        /// object, and the methods below seek it and then call the parser, relying on the parser
        /// continuing from that position.
        /// </summary>
        private ToolboxService fileStream;
        private PageStack parser;
        /// <summary>
        /// Handler passed to each object resolution for stream data. It starts null, becomes a
        /// BookmarkScope in the security methods and is replaced by the standard handler when an
        /// Encrypt dictionary is found.
        /// </summary>
        private PdfSecurityHandler userSecurityHandler;
        private string version;
        /// <summary>
        /// Offset read after the last startxref keyword; ExtractTextFile gives -1 when none is
        /// found, and BatchBuildWindow only continues when the value is above zero.
        /// </summary>
        private long start_xref_position;
        /// <summary>
        /// Set by the first OpenMemory call, so uses_cross_reference_streams describes only the
        /// primary section at startxref and not the sections reached later through /XRefStm or
        /// /Prev.
        /// </summary>
        private bool is_type_set;
        private bool uses_cross_reference_streams;
        /// <summary>
        /// Trailers in the order they are read. In normal parsing index 0 is the section at
        /// startxref, the newest one; SaveMethod inserts at index 0, so the last trailer in the
        /// file ends up first. Root, Encrypt, ID and Info are read only from index 0.
        /// </summary>
        private List<PdfCosStream> trailers;
        /// <summary>
        /// Despite the name this holds the document catalog, set by ShowBitmap or FindAction.
        /// Page-tree, name-tree, outline and form lookups all start from it.
        /// </summary>
        private SolutionStream trailer_dictionary;
        private PdfCosDictionary oc_properties;
        private PdfCosDictionary acro_form;
        private PdfCosDictionaryContainer info_dictionary;
        /// <summary>
        /// Indexed by object number; a null slot means no section described that number. Each
        /// entry's ReferencedObject caches the parsed object, filled on first use by ExtractCommand
        /// or in bulk by RebuildPane and ListDialog. The array only grows, through RegisterGroup.
        /// </summary>
        private PdfXrefEntry[] xref_table;
        /// <summary>
        /// Leaf page objects in the order ResolvePciture reaches them, which is page order; exposed
        /// through DisposeSymbol.
        /// </summary>
        private List<PdfCosObject> pagesHandles;
        /// <summary>
        /// Original object numbers of the leaf pages, kept in step with the leaves appended to
        /// pagesHandles, so PrintStub can turn an object number into a zero-based page index.
        /// </summary>
        private List<long> indirectPages;
        /// <summary>
        /// /Count of the page tree root as read by DisposeEmulator; page lookups reject indexes
        /// outside 0 to pagesCount - 1, and the AllocateReference setter can change it.
        /// </summary>
        private int pagesCount;
        /// <summary>
        /// One-megabyte scratch buffer reused by tokenizer and parser calls across the class,
        /// including nested ExtractCommand calls, so each token is converted before the next read
        /// overwrites it.
        /// </summary>
        private byte[] readBuffer = new byte[1L * 1024L * 1024L];

        /// <summary>
        /// Constructs parser over the given pdf stream.
        /// </summary>
        internal BitmapSite(Stream stream)
        {
            this.fileStream = new ToolboxService(stream);
            this.parser = new PageStack(this.fileStream);
            // The lists start empty and xref_table stays null until the first RegisterGroup call,
            // which only BatchBuildWindow's section parsing or SaveMethod triggers.
            this.trailers = new List<PdfCosStream>();
            this.pagesHandles = new List<PdfCosObject>();
            this.indirectPages = new List<long>();
        }

        /// <summary>
        /// Checks if document is encrypted and security handler is supported.
        /// Throws exceptions in case handler is not supported or password is invalid.
        /// </summary>
        internal void DetachDockingPane(string userPassword)
        {
            // Security setup reads /Encrypt and /ID from the first trailer, so BatchBuildWindow or
            // SaveMethod must have added at least one trailer before this call.
            if (this.trailers.Count == 0)
            {
                throw new PdfInvalidDataException("PDF file does not contain any trailer objects.");
            }

            PdfCosDictionary encrypt = null;

            // A BookmarkScope handler is in place while the Encrypt dictionary itself is resolved,
            // because the document's standard handler can only be built from that dictionary.
            this.userSecurityHandler = new BookmarkScope();

            //get Encrypt dictionary
            PdfCosIndirectReference securityHandlerReference = this.trailers[0]["/Encrypt"] as PdfCosIndirectReference;
            // /Encrypt may be an indirect reference or a direct dictionary, and both forms are
            // accepted; a missing or differently typed entry leaves encrypt null and the
            // BookmarkScope handler in place.
            if (securityHandlerReference != null)
            {
                encrypt = this.ExtractCommand(securityHandlerReference, this.userSecurityHandler) as PdfCosDictionary;
            }
            else
            {
                encrypt = this.trailers[0]["/Encrypt"] as PdfCosDictionary;
            }

            if (encrypt != null)
            {
                // Inlines every indirect value nested in the Encrypt dictionary, so the standard
                // handler receives complete data rather than references.
                this.DeployFunction(encrypt, false);
                //get ID
                byte[] documentID = null;
                PdfCosArray idArr = this.trailers[0]["/ID"] as PdfCosArray;
                if (idArr != null)
                {
                    // Only the first element of /ID is used as the document identifier; without
                    // /ID the handler is built with a null identifier.
                    documentID = (idArr[0] as PdfCosString).BinaryValue;
                }

                // Join builds the standard handler from the Encrypt dictionary, the identifier and
                // the password. Assigning it to the parser's SplitMenu property as well gives the
                // parser the same handler that ExtractCommand passes explicitly.
                this.userSecurityHandler = PdfStandardSecurityHandler.Join(encrypt, documentID, userPassword);
                this.parser.SplitMenu = this.userSecurityHandler;
            }
        }

        /// <summary>
        /// Checks if document is encrypted and user password is valid 
        /// or owner password is valid in case user password is missing.
        /// Throws exceptions in case handler is not supported or password is invalid.
        /// </summary>
        internal bool BatchBuildEmulator(string ownerPassword, int passwordType)
        {
            // Starts true, so a document without an indirect /Encrypt, or any passwordType other
            // than 1 or 2, reports success.
            bool result = true;
            this.userSecurityHandler = new BookmarkScope();

            //get Encrypt dictionary
            PdfCosIndirectReference securityHandlerReference = this.trailers[0]["/Encrypt"] as PdfCosIndirectReference;
            // Only an indirect /Encrypt is examined here; a direct Encrypt dictionary leaves the
            // BookmarkScope handler in place and the result true.
            if (securityHandlerReference != null)
            {
                PdfCosDictionaryContainer encrypt = this.ExtractCommand(securityHandlerReference, this.userSecurityHandler) as PdfCosDictionaryContainer;
                if (encrypt != null)
                {
                    this.DeployFunction(encrypt, false);
                    //get ID
                    byte[] documentID = (((this.trailers[0]["/ID"] as PdfCosArray)[0]) as PdfCosString).BinaryValue;

                    // Unlike DetachDockingPane, the line above expects /ID to be present and takes
                    // the bytes of its first element directly.
                    byte[] passwordData;
                    byte[] keyData;
                    byte[] ownerData;
                    byte[] userData;
                    byte[] rightsData;

                    // ToggleMemory builds the handler from the owner password and returns five
                    // byte arrays through out parameters; only passwordData and keyData are used
                    // by the checks below. Unlike DetachDockingPane, the handler is not assigned
                    // to the parser.
                    this.userSecurityHandler = PdfStandardSecurityHandler.ToggleMemory(encrypt, documentID, ownerPassword, out passwordData, out keyData, out ownerData, out userData, out rightsData);

                    // Type 1 checks the user password through ViewMemory and type 2 the owner
                    // password through JoinPackage, both on the standard handler built above.
                    switch (passwordType)
                    {
                        case 1://user password
                            result = (this.userSecurityHandler as PdfStandardSecurityHandler).ViewMemory(passwordData, keyData);
                            break;
                        case 2://owner password
                            result = (this.userSecurityHandler as PdfStandardSecurityHandler).JoinPackage(passwordData, keyData);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets document catalog.
        /// </summary>
        internal void ShowBitmap()
        {
            // The catalog is found only through /Root of the first trailer, which must be an
            // indirect reference; a direct /Root dictionary fails this check.
            PdfCosIndirectReference rootReference = this.trailers[0][PdfNames.Root] as PdfCosIndirectReference;

            if (rootReference == null)
            {
                throw new PdfInvalidDataException("Root entry is missing in file trailer.");
            }

            // The resolved object must be a PdfCosDictionaryContainer; a plain dictionary or any
            // other type fails the check below.
            PdfCosDictionaryContainer catalog = this.ExtractCommand(rootReference, this.userSecurityHandler) as PdfCosDictionaryContainer;

            if (catalog == null)
            {
                throw new PdfInvalidDataException("Root object is missing in Pdf file.");
            }

            // The catalog is wrapped in a SolutionStream carrying its object number, and the
            // wrapper is stored back in the xref entry, so later ExtractCommand calls for the root
            // number return the wrapper rather than the original container.
            this.trailer_dictionary = new SolutionStream(catalog);
            this.trailer_dictionary.OpenSelection = catalog.OpenSelection;
            this.trailer_dictionary.OriginalObjectNumber = catalog.OpenSelection;

            this.xref_table[catalog.OpenSelection].ReferencedObject = this.trailer_dictionary;
        }

        /// <summary>
        /// Gets optional content groups configuration.
        /// </summary>
        internal void BatchBuildTemplate()
        {
            // /OCProperties may be direct or indirect. A resolved indirect dictionary is kept only
            // in oc_properties, while the catalog still holds the reference.
            this.oc_properties = this.trailer_dictionary[PdfNames.OCProperties] as PdfCosDictionary;

            if (this.oc_properties == null)
            {
                PdfCosIndirectReference ocPropertiesReference = this.trailer_dictionary[PdfNames.OCProperties] as PdfCosIndirectReference;
                if (ocPropertiesReference != null)
                {
                    this.oc_properties = this.ExtractCommand(ocPropertiesReference, this.userSecurityHandler) as PdfCosDictionary;
                }
            }

            if (this.oc_properties != null)
            {
                // The same direct-or-indirect pattern follows for /D and its /ON, /OFF and /Locked
                // arrays; each resolved value is written back into its parent dictionary, so later
                // readers find the object instead of a reference.
                PdfCosDictionary defaultConfig = this.oc_properties[PdfNames.D] as PdfCosDictionary;
                if (defaultConfig == null)
                {
                    PdfCosIndirectReference defaultConfigReference = this.oc_properties[PdfNames.D] as PdfCosIndirectReference;
                    if (defaultConfigReference != null)
                    {
                        defaultConfig = this.ExtractCommand(defaultConfigReference, this.userSecurityHandler) as PdfCosDictionary;
                        if (defaultConfig != null)
                        {
                            this.oc_properties[PdfNames.D] = defaultConfig;
                        }
                    }
                }

                if (defaultConfig != null)
                {
                    PdfCosArray onArray = defaultConfig[PdfNames.ON] as PdfCosArray;
                    if (onArray == null)
                    {
                        PdfCosIndirectReference onArrayReference = defaultConfig[PdfNames.ON] as PdfCosIndirectReference;
                        if (onArrayReference != null)
                        {
                            onArray = this.ExtractCommand(onArrayReference, this.userSecurityHandler) as PdfCosArray;
                            if (onArray != null)
                            {
                                defaultConfig[PdfNames.ON] = onArray;
                            }
                        }
                    }

                    PdfCosArray offArray = defaultConfig[PdfNames.OFF] as PdfCosArray;
                    if (offArray == null)
                    {
                        PdfCosIndirectReference offArrayReference = defaultConfig[PdfNames.OFF] as PdfCosIndirectReference;
                        if (offArrayReference != null)
                        {
                            offArray = this.ExtractCommand(offArrayReference, this.userSecurityHandler) as PdfCosArray;
                            if (offArray != null)
                            {
                                defaultConfig[PdfNames.OFF] = offArray;
                            }
                        }
                    }

                    PdfCosArray lockedArray = defaultConfig[PdfNames.Locked] as PdfCosArray;
                    if (lockedArray == null)
                    {
                        PdfCosIndirectReference offArrayReference = defaultConfig[PdfNames.Locked] as PdfCosIndirectReference;
                        if (offArrayReference != null)
                        {
                            lockedArray = this.ExtractCommand(offArrayReference, this.userSecurityHandler) as PdfCosArray;
                            if (lockedArray != null)
                            {
                                defaultConfig[PdfNames.Locked] = lockedArray;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets acroform dictionary
        /// </summary>
        internal void EnableToolbox()
        {
            // /AcroForm, its /DR and the /Font dictionary inside /DR are each accepted direct or
            // indirect. Resolved /DR and /Font values are written back into their parents, while a
            // resolved /AcroForm lives only in acro_form.
            this.acro_form = this.trailer_dictionary[PdfNames.AcroForm] as PdfCosDictionary;

            if (this.acro_form == null)
            {
                PdfCosIndirectReference acroFormReference = this.trailer_dictionary[PdfNames.AcroForm] as PdfCosIndirectReference;
                if (acroFormReference != null)
                {
                    this.acro_form = this.ExtractCommand(acroFormReference, this.userSecurityHandler) as PdfCosDictionary;
                }
            }

            if (this.acro_form != null)
            {
                PdfCosDictionary dr = this.acro_form[PdfNames.DR] as PdfCosDictionary;

                if (dr == null)
                {
                    PdfCosIndirectReference drRef = this.acro_form[PdfNames.DR] as PdfCosIndirectReference;
                    if (drRef != null)
                    {
                        dr = this.ExtractCommand(drRef, this.userSecurityHandler) as PdfCosDictionary;
                        if (dr != null)
                        {
                            this.acro_form[PdfNames.DR] = dr;
                        }
                    }
                }

                if (dr != null)
                {
                    PdfCosDictionary fontDict = dr[PdfNames.Font] as PdfCosDictionary;

                    if (fontDict == null)
                    {
                        PdfCosIndirectReference fontReference = dr[PdfNames.Font] as PdfCosIndirectReference;
                        if (fontReference != null)
                        {
                            fontDict = this.ExtractCommand(fontReference, this.userSecurityHandler) as PdfCosDictionary;
                            if (fontDict != null)
                            {
                                dr[PdfNames.Font] = fontDict;
                            }
                        }
                    }

                    if (fontDict != null)
                    {
                        // Inlines every indirect value under the form's default fonts with the
                        // clean flag off, so those font dictionaries no longer hold references.
                        this.DeployFunction(fontDict, false);
                    }
                }

            }
        }

        /// <summary>
        /// Gets document information.
        /// </summary>
        internal void QuoteNode()
        {
            // Only an indirect /Info is resolved; a direct one leaves info_dictionary unchanged,
            // and a result that is not a PdfCosDictionaryContainer stores null.
            PdfCosIndirectReference infoReference = this.trailers[0][PdfNames.Info] as PdfCosIndirectReference;

            if (infoReference != null)
            {
                this.info_dictionary = this.ExtractCommand(infoReference, this.userSecurityHandler) as PdfCosDictionaryContainer;
            }
        }

        /// <summary>
        /// Requires DisposeEmulator to have run, because /Pages is read from the catalog as a
        /// dictionary; while that entry is still an indirect reference the cast yields null.
        /// </summary>
        internal void ExitImage()
        {

            #region pages

            //get pages
            {
                PdfCosDictionary pages = this.trailer_dictionary[PdfNames.Pages] as PdfCosDictionary;

                //update page kids counts to include actual number of direct/indirect kids (in case of wrong document)
                this.UpdateCondition(pages);

                //load pages
                this.pagesHandles.Clear();
                // The list is cleared after UpdateCondition, so kids that call appended are
                // dropped and only the leaves gathered by ResolvePciture remain, with matching
                // object numbers added to indirectPages.
                this.ResolvePciture(pages);
            }

            #endregion pages
        }

        /// <summary>
        /// Retrievies 'Pages' dictionary from document catalog. 
        /// In case it is missing or is not indirect reference or does not contain dictionary - throws exception.
        /// Count is set to zero if it is missing or wrong type.
        /// </summary>
        internal PdfCosDictionary DisposeEmulator()
        {
            PdfCosObject pagesRootObject;
            // The entry must be an indirect reference. Because this method replaces it below with
            // the resolved node, a second call on the same catalog finds no reference and throws.
            PdfCosIndirectReference pagesRootReference = this.trailer_dictionary[PdfNames.Pages] as PdfCosIndirectReference;
            if (pagesRootReference == null)
            {
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");				
            }

            PdfCosDictionaryContainer pagesRoot = null;
            pagesRootObject = this.ExtractCommand(pagesRootReference, this.userSecurityHandler);
            // Accepted are a plain dictionary or a Cos-type object. A plain dictionary is wrapped
            // in a container carrying the reference's object number, so page-tree code can read
            // OriginalObjectNumber from it.
            if (pagesRootObject == null || (pagesRootObject.Type != PdfCosObjectType.Dictionary && pagesRootObject.Type != PdfCosObjectType.Cos))
            {
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");
            }

            if (pagesRootObject.Type == PdfCosObjectType.Dictionary)
            {
                pagesRoot = new PdfCosDictionaryContainer(pagesRootObject as PdfCosDictionary);
                pagesRoot.OpenSelection = pagesRootReference.ObjectNumber;
                pagesRoot.OriginalObjectNumber = pagesRootReference.ObjectNumber;
            }
            else
            {
                pagesRoot = pagesRootObject as PdfCosDictionaryContainer;
            }

            // Storing the node in place of the reference is what lets ExitImage, SortComponent and
            // OpenSelection read /Pages as a dictionary.
            this.trailer_dictionary[PdfNames.Pages] = pagesRoot;

            if (pagesRoot[PdfNames.Count] != null)
            {
                // An indirect /Count is resolved and stored in place so AttachControl below reads
                // the number itself rather than a reference.
                if (pagesRoot[PdfNames.Count].Type == PdfCosObjectType.IndirectReference)
                {
                    PdfCosObject counterObject = this.ExtractCommand(pagesRoot[PdfNames.Count] as PdfCosIndirectReference, this.userSecurityHandler);
                    pagesRoot[PdfNames.Count] = counterObject;
                }
            }

            this.pagesCount = pagesRoot.AttachControl("/Count", 0);

            return pagesRoot;
        }

        /// <summary>
        /// Update kids array based on actual count.
        /// </summary>
        private void UpdateCondition(PdfCosDictionary node)
        {
            // The /Visited marker is added on entry and removed on exit, so a node reached again
            // while it is still being processed, as in a cyclic /Kids chain, returns at once;
            // after the walk no marker remains in the objects.
            if (node["/Visited"] != null) // catch circular references
                return;

            node["/Visited"] = PdfCosNull.Instance;

            // get kids
            PdfCosArray kidsArray = node[PdfNames.Kids] as PdfCosArray;

            if (kidsArray == null)
            {
                PdfCosIndirectReference kidsArrayReference = node[PdfNames.Kids] as PdfCosIndirectReference;

                if (kidsArrayReference != null)
                {
                    kidsArray = this.ExtractCommand(kidsArrayReference, this.userSecurityHandler) as PdfCosArray;
                }
            }

            //get document pages count
            int pageCount = node.AttachControl("/Count", 0);

            //check kids array
            if (kidsArray != null)
            {
                // A kid count that differs from /Count marks a node holding intermediate nodes, so
                // each referenced kid is resolved, stored in place and examined in turn. For
                // example a root with /Count 4 and two kids takes this path, while each child with
                // /Count 2 and two leaf kids takes the else path. Leaf pages have no /Count, so
                // AttachControl gives 0 for them.
                if (kidsArray.Length != pageCount)
                {
                    for (int i = 0; i < kidsArray.Length; ++i)
                    {
                        PdfCosIndirectReference pageReference = kidsArray[i] as PdfCosIndirectReference;

                        if (pageReference != null)
                        {
                            PdfCosObject pageObject = this.ExtractCommand(pageReference, this.userSecurityHandler);
                            if (pageObject != null)
                            {
                                kidsArray[i] = pageObject;
                                this.UpdateCondition(pageObject as PdfCosDictionaryContainer); //check also kids of kid
                            }
                        }
                    }
                    kidsArray.ViewMemory = false;
                }
                else
                {
                    // count is ok so add all pages dictionaries actual kids to pages collection
                    for (int i = 0; i < kidsArray.Length; ++i)
                    {
                        // Kids are appended as stored, so kids that are still indirect references
                        // stay references in pagesHandles.
                        this.pagesHandles.Add(kidsArray[i]);
                    }
                }
            }

            node.ExtractCommand("/Visited"); // remove visited flag
            node.ViewMemory = false;
        }

        internal void ResolvePciture(PdfCosDictionary node)
        {
            if (node["/Visited"] != null) // catch circular references
                return;

            node["/Visited"] = PdfCosNull.Instance;

            //resolve kids array
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;

            if (kids == null)
            {
                PdfCosIndirectReference kidsReference = node[PdfNames.Kids] as PdfCosIndirectReference;

                if (kidsReference != null)
                {
                    kids = this.ExtractCommand(kidsReference, this.userSecurityHandler) as PdfCosArray;
                }
            }

            // if page node is not parent node - add object to page list
            // else update kids array

            //update parent reference
            PdfCosIndirectReference parentReference = node[PdfNames.Parent] as PdfCosIndirectReference;
            // Replacing an indirect /Parent with the parent object turns the parent chain into
            // direct dictionaries, which is what the direct-value walk in DisposeConfig,
            // ToggleDatabase and AddDomain follows.
            if (parentReference != null)
            {
                node[PdfNames.Parent] = this.ExtractCommand(parentReference, this.userSecurityHandler);
            }

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; ++i)
                {
                    // Each kid is taken directly or resolved through its reference, written back
                    // into the array and visited depth first, so leaves are collected in the order
                    // they appear in the tree.
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;

                    if (kid == null)
                    {
                        PdfCosIndirectReference kidReference = kids[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                        {
                            kid = this.ExtractCommand(kidReference, this.userSecurityHandler) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kids[i] = kid;
                        this.ResolvePciture(kid as PdfCosDictionaryContainer);
                    }
                    else // remove unresolved or wrong type kid
                    {
                        //remove kid
                        kids.RemoveAt(i);
                        // RemoveAt shifts the later kids down, and stepping i back makes the loop
                        // examine the element that moved into slot i.
                        --i;
                        //update Count values up to root
                        PdfCosDictionary currentNode = node;
                        PdfCosDictionary parentNode = node;
                        // Each ancestor from this node to the root loses one from a non-zero
                        // /Count, following /Parent as a dictionary or as a resolved reference.
                        // For example, removing a bad kid from a node with /Count 3 whose parent
                        // has /Count 10 leaves 2 and 9.
                        while (currentNode != null)
                        {
                            int count = currentNode.AttachControl(PdfNames.Count, 0);
                            // A zero or missing count is left alone instead of going negative.
                            if (count != 0)
                            {
                                --count;
                                currentNode[PdfNames.Count] = new PdfCosNumber(count);
                            }
                            parentNode = currentNode[PdfNames.Parent] as PdfCosDictionary;
                            if (parentNode == null)
                            {
                                PdfCosIndirectReference parentReference1 = currentNode[PdfNames.Parent] as PdfCosIndirectReference;
                                if (parentReference1 != null)
                                {
                                    parentNode = this.ExtractCommand(parentReference1, this.userSecurityHandler) as PdfCosDictionary;
                                }
                            }
                            currentNode = parentNode;
                        }
                    }
                }
                kids.ViewMemory = false;
            }
            else
            {
                // node without kids array is a page
                this.pagesHandles.Add(node);
                // The leaf's original object number is recorded at the same position as the leaf
                // in pagesHandles, which is the order PrintStub searches.
                this.indirectPages.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            node.ExtractCommand("/Visited"); // remove visited flag
            node.ViewMemory = false;
        }

        /// <summary>
        /// Needs /Pages to be a dictionary, as left by DisposeEmulator.
        /// </summary>
        internal void SortComponent()
        {
            //get pages
            PdfCosDictionary pages = this.trailer_dictionary[PdfNames.Pages] as PdfCosDictionary;
            this.SortComponent(pages);
        }

        /// <summary>
        /// Walks like ResolvePciture but keeps kids that cannot be resolved and passes each
        /// resolved kid to ResolvePciture, which appends leaves to pagesHandles and indirectPages.
        /// Parent references are not replaced at this level.
        /// </summary>
        private void SortComponent(PdfCosDictionary node)
        {
            if (node["/Visited"] != null) // catch circular references
                return;

            node["/Visited"] = PdfCosNull.Instance;

            //get kids
            PdfCosArray kids = node[PdfNames.Kids] as PdfCosArray;

            if (kids == null)
            {
                PdfCosIndirectReference kidsReference = node[PdfNames.Kids] as PdfCosIndirectReference;

                if (kidsReference != null)
                {
                    kids = this.ExtractCommand(kidsReference, this.userSecurityHandler) as PdfCosArray;
                }
            }

            // if page node is not parent node - add object to page list
            // else update kids array 

            if (kids != null)
            {
                //resolving child kids as well
                for (int i = 0; i < kids.Length; ++i)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;

                    if (kid == null)
                    {
                        PdfCosIndirectReference kidReference = kids[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                        {
                            kid = this.ExtractCommand(kidReference, this.userSecurityHandler) as PdfCosDictionary;
                        }
                    }

                    if (kid != null)
                    {
                        kids[i] = kid;
                        this.ResolvePciture(kid as PdfCosDictionaryContainer);
                    }
                }

                kids.ViewMemory = false; // set to false to force update in case some kids were resolved and set
            }
            else
            {
                // Reached only when the node itself has no kids; leaves below it are recorded by
                // ResolvePciture instead.
                this.indirectPages.Add((node as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            node.ExtractCommand("/Visited"); // remove visited flag
            node.ViewMemory = false;
        }

        /// <summary>
        /// Loads every xref entry not yet loaded, in object-number order, so later code finds
        /// objects in the cache without parsing. Entries already filled, including ones filled
        /// while an earlier entry was loaded, are skipped.
        /// </summary>
        internal void RebuildPane()
        {
            for (int i = 0; i < this.xref_table.Length; ++i)
            {
                if (this.xref_table[i] != null && this.xref_table[i].ReferencedObject == null)
                {
                    switch (this.xref_table[i].Type)
                    {
                        case 'n': // in use
                            {
                                this.fileStream.Seek(this.xref_table[i].Offset, SeekOrigin.Begin);
                                this.xref_table[i].ReferencedObject = this.parser.SplitPackage(this.readBuffer, true, "");
                                // A stream whose data was not filled and whose /Length is an
                                // indirect reference has its data read here once the length object
                                // has been resolved.
                                if (this.xref_table[i].ReferencedObject is PdfCosStream &&
                                    (this.xref_table[i].ReferencedObject as PdfCosStream).StreamDataPosition > 0 &&
                                    (this.xref_table[i].ReferencedObject as PdfCosStream).InternalStream == null &&
                                    (this.xref_table[i].ReferencedObject as PdfCosStream)[PdfNames.Length] is PdfCosIndirectReference)
                                {
                                    PdfCosNumber length = this.ExtractCommand(((this.xref_table[i].ReferencedObject as PdfCosStream)[PdfNames.Length] as PdfCosIndirectReference), this.userSecurityHandler, true, "") as PdfCosNumber;

                                    //fall back to size of uncompressed RGB image
                                    if (length == null)
                                    {
                                        // When /Length does not resolve to a number, the length
                                        // falls back to width times height times 3 bytes from the
                                        // stream's /Width and /Height; a 100 by 50 image gives
                                        // 15000 bytes, and a missing key gives 0.
                                        int width = (this.xref_table[i].ReferencedObject as PdfCosStream).AttachControl(PdfNames.Width, 0);
                                        int height = (this.xref_table[i].ReferencedObject as PdfCosStream).AttachControl(PdfNames.Height, 0);
                                        length = new PdfCosNumber(width * height * 3);
                                    }

                                    long position = this.fileStream.Seek((this.xref_table[i].ReferencedObject as PdfCosStream).StreamDataPosition, SeekOrigin.Begin);
                                    (this.xref_table[i].ReferencedObject as PdfCosStream).InternalStream = this.parser.SplitProject((int)length.Value, (int)(this.xref_table[i].ReferencedObject as PdfCosStream).OpenSelection, (int)(this.xref_table[i].ReferencedObject as PdfCosStream).CopyPciture, this.userSecurityHandler, this.readBuffer);
                                }
                            }
                            break;
                        case 'o': // in use
                            {
                                // For type 'o' entries Offset holds the number of the containing
                                // object stream rather than a file position. Resolving that stream
                                // and passing it to FindVector fills this slot and the slots of
                                // other objects stored in the same stream.
                                PdfCosIndirectReference streamReference = new PdfCosIndirectReference((int)this.xref_table[i].Offset, 0);
                                PdfCosStream objectStream = this.ExtractCommand(streamReference, this.userSecurityHandler, true) as PdfCosStream;
                                if (objectStream != null)
                                {
                                    this.FindVector(objectStream, i);
                                }
                            }
                            break;
                        case 'f': // free
                            // Free entries get the shared PdfCosNull instance, so they count as
                            // loaded and are skipped on later passes.
                            this.xref_table[i].ReferencedObject = PdfCosNull.Instance;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads every unloaded entry like RebuildPane, except that streams with /Subtype /Image
        /// and unfilled data are collected by object number instead of completed, and their data is
        /// read in a second pass after the loop.
        /// </summary>
        internal void ListDialog()
        {
            Dictionary<int, PdfCosStream> imageDictionaries = new Dictionary<int, PdfCosStream>();
            for (int i = 0; i < this.xref_table.Length; ++i)
            {
                if (this.xref_table[i] != null && this.xref_table[i].ReferencedObject == null)
                {
                    switch (this.xref_table[i].Type)
                    {
                        case 'n': // in use
                            long position = this.fileStream.Seek(this.xref_table[i].Offset, SeekOrigin.Begin);
                            this.xref_table[i].ReferencedObject = this.parser.SplitPackage(this.readBuffer, true, "");

                            if (this.xref_table[i].ReferencedObject is PdfCosStream &&
                                (this.xref_table[i].ReferencedObject as PdfCosStream).StreamDataPosition > 0 &&
                                ((this.xref_table[i].ReferencedObject as PdfCosStream).InternalStream == null ||
                                 (this.xref_table[i].ReferencedObject as PdfCosStream).InternalStream.Length == 0))
                            {
                                // The continue goes straight to the next object number, leaving
                                // the image stream without data until the second pass.
                                if ((this.xref_table[i].ReferencedObject as PdfCosStream).ExtractRegistry("/Subtype", "") == "/Image")
                                {
                                    imageDictionaries[i] = this.xref_table[i].ReferencedObject as PdfCosStream;
                                    continue;
                                }

                                // Other streams are completed only when /Length is an indirect
                                // reference resolving to a number; otherwise the stream stays as
                                // the parser returned it.
                                if (!((this.xref_table[i].ReferencedObject as PdfCosStream)[PdfNames.Length] is PdfCosIndirectReference))
                                {
                                    continue;
                                }

                                PdfCosNumber length = this.ExtractCommand(((this.xref_table[i].ReferencedObject as PdfCosStream)[PdfNames.Length] as PdfCosIndirectReference), this.userSecurityHandler, true, "") as PdfCosNumber;

                                if (length == null)
                                {
                                    continue;
                                }

                                long position1 = this.fileStream.Seek((this.xref_table[i].ReferencedObject as PdfCosStream).StreamDataPosition, SeekOrigin.Begin);
                                (this.xref_table[i].ReferencedObject as PdfCosStream).InternalStream = this.parser.SplitProject((int)length.Value, (int)(this.xref_table[i].ReferencedObject as PdfCosStream).OpenSelection, (int)(this.xref_table[i].ReferencedObject as PdfCosStream).CopyPciture, this.userSecurityHandler, this.readBuffer);
                            }
                            break;
                        case 'o': // in use
                            PdfCosIndirectReference streamReference = new PdfCosIndirectReference((int)this.xref_table[i].Offset, 0);
                            PdfCosStream objectStream = this.ExtractCommand(streamReference, this.userSecurityHandler, true) as PdfCosStream;
                            if (objectStream != null)
                            {
                                this.FindVector(objectStream, i);
                            }
                            break;
                        case 'f': // free
                            this.xref_table[i].ReferencedObject = PdfCosNull.Instance;
                            break;
                    }
                }
            }

            if (imageDictionaries.Count > 0)
            {
                foreach (KeyValuePair<int, PdfCosStream> objectDictionary in imageDictionaries)
                {
                    PdfCosStream imageDict = objectDictionary.Value; 
                    string subty = imageDict.ExtractRegistry("/Subtype", "");
                    PdfCosNumber length = null;

                    // The image length comes from an indirect /Length, which becomes 0 when it
                    // does not resolve to a number, or from a direct numeric /Length; any other
                    // /Length leaves length null and the image untouched.
                    PdfCosIndirectReference streamLengthReference = (imageDict)[PdfNames.Length] as PdfCosIndirectReference;
                    if (streamLengthReference != null)
                    {
                        length = this.ExtractCommand(streamLengthReference, this.userSecurityHandler, true, "") as PdfCosNumber;
                        if (length == null)
                        {
                            length = new PdfCosNumber(0);
                        }
                    }
                    else
                    {
                        length = (imageDict)[PdfNames.Length] as PdfCosNumber;
                    }
                    
                    if (length != null)
                    {
                        long streamPosition = this.fileStream.Seek((imageDict).StreamDataPosition, SeekOrigin.Begin);
                        int len = (int)length.Value;

                        // A zero length is replaced by an estimate: the distance from this image's
                        // offset to the offset of the next non-null xref slot, or to the end of
                        // the input when no later slot exists. For example, object 12 at offset
                        // 5000 with slot 13 empty and object 14 at offset 9000 gives 4000 bytes.
                        if (len == 0)
                        {
                            if (subty == "/Image")
                            {
                                int index = 1;
                                while (objectDictionary.Key + index < this.xref_table.Length && this.xref_table[objectDictionary.Key + index] == null)
                                {
                                    index++;
                                }

                                if (objectDictionary.Key + index == this.xref_table.Length)
                                {
                                    // The end of input is taken from the Length of the parser's
                                    // BatchBuildConnection.
                                    len = (int)(this.parser.BatchBuildConnection.Length - this.xref_table[objectDictionary.Key].Offset);
                                }
                                else
                                {
                                    len = (int)(this.xref_table[objectDictionary.Key + index].Offset - this.xref_table[objectDictionary.Key].Offset);
                                }
                            }
                        }

                        // A length still zero or below gives the image an empty PdfBlockStream
                        // instead of reading data.
                        if (len > 0)
                        {
                            (imageDict).InternalStream = this.parser.SplitProject(len, (int)imageDict.OpenSelection, (int)imageDict.CopyPciture, this.userSecurityHandler, this.readBuffer);
                        }
                        else
                        {
                            (imageDict).InternalStream = new PdfBlockStream();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the key up in the catalog first and then in /Names, resolving /Names and storing
        /// it in the catalog when needed. A value found is resolved when indirect, written back
        /// into the dictionary that held it and, when it is a dictionary, Cos-type object or array,
        /// fully inlined.
        /// </summary>
        internal void TestDialog(string name)
        {
            PdfCosDictionary namesSource = this.trailer_dictionary;

            PdfCosObject obj = namesSource[name];

            // if not found search in Names
            if (obj == null)
            {
                PdfCosDictionary names = namesSource[PdfNames.Names] as PdfCosDictionary;

                if (names == null)
                {
                    PdfCosIndirectReference namesReference = this.trailer_dictionary[PdfNames.Names] as PdfCosIndirectReference;
                    if (namesReference != null)
                    {
                        names = this.ExtractCommand(namesReference, this.userSecurityHandler) as PdfCosDictionary;
                        if (names != null)
                        {
                            this.trailer_dictionary[PdfNames.Names] = names;
                        }
                    }
                }

                if (names != null)
                {
                    namesSource = names;
                    obj = namesSource[name];
                }
            }

            if (obj != null && obj.Type == PdfCosObjectType.IndirectReference)
            {
                obj = this.ExtractCommand(obj as PdfCosIndirectReference, this.userSecurityHandler);
            }

            if (obj != null)
            {
                namesSource[name] = obj;
                if (obj.Type == PdfCosObjectType.Cos || obj.Type == PdfCosObjectType.Dictionary || obj.Type == PdfCosObjectType.Array)
                {
                    this.DeployFunction(obj, false);
                }
            }
        }

        /// <summary>
        /// Runs UpdateCondition over the page tree, then resolves /Outlines, which stays a
        /// reference in the catalog, and inlines everything under it with the clean flag, so page
        /// references in outline destinations remain references. Returns null when the catalog has
        /// no outlines.
        /// </summary>
        internal PdfCosDictionary RemoveForm()
        {
            this.UpdateCondition(this.trailer_dictionary[PdfNames.Pages] as PdfCosDictionary);

            PdfCosDictionary outlines = this.trailer_dictionary[PdfNames.Outlines] as PdfCosDictionary;

            if (outlines == null)
            {
                PdfCosIndirectReference outlinesReference = this.trailer_dictionary[PdfNames.Outlines] as PdfCosIndirectReference;
                if (outlinesReference != null)
                {
                    outlines = this.ExtractCommand(outlinesReference, this.userSecurityHandler) as PdfCosDictionary;
                }
            }
            if (outlines != null)
            {
                this.DeployFunction(outlines, true);
            }

            return outlines;
        }

        /// <summary>
        /// Resolves /Names into the catalog when needed, then the JavaScript name tree, which is
        /// stored back into /Names and inlined with the clean flag set.
        /// </summary>
        internal void DisableDisk()
        {
            PdfCosDictionary names = this.trailer_dictionary[PdfNames.Names] as PdfCosDictionary;

            if (names == null)
            {
                PdfCosIndirectReference namesReference = this.trailer_dictionary[PdfNames.Names] as PdfCosIndirectReference;
                if (namesReference != null)
                {
                    names = this.ExtractCommand(namesReference, this.userSecurityHandler) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.trailer_dictionary[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary jsObject = names[PdfNames.JavaScript] as PdfCosDictionary;

                if (jsObject == null)
                {
                    PdfCosIndirectReference jsReference = names[PdfNames.JavaScript] as PdfCosIndirectReference;
                    if (jsReference != null)
                    {
                        jsObject = this.ExtractCommand(jsReference, this.userSecurityHandler) as PdfCosDictionary;
                    }
                }

                if (jsObject != null)
                {
                    names[PdfNames.JavaScript] = jsObject;
                    this.DeployFunction(jsObject, true);
                }

            }
        }

        /// <summary>
        /// Same steps as DisableDisk, applied to the /EmbeddedFiles name tree.
        /// </summary>
        internal void DisconnectMenuItem()
        {
            PdfCosDictionary names = this.trailer_dictionary[PdfNames.Names] as PdfCosDictionary;

            if (names == null)
            {
                PdfCosIndirectReference namesReference = this.trailer_dictionary[PdfNames.Names] as PdfCosIndirectReference;
                if (namesReference != null)
                {
                    names = this.ExtractCommand(namesReference, this.userSecurityHandler) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.trailer_dictionary[PdfNames.Names] = names;
                    }
                }
            }

            if (names != null)
            {
                PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;

                if (embeddedFiles == null)
                {
                    PdfCosIndirectReference efReference = names[PdfNames.EmbeddedFiles] as PdfCosIndirectReference;
                    if (efReference != null)
                    {
                        embeddedFiles = this.ExtractCommand(efReference, this.userSecurityHandler) as PdfCosDictionary;
                    }
                }

                if (embeddedFiles != null)
                {
                    names[PdfNames.EmbeddedFiles] = embeddedFiles;
                    this.DeployFunction(embeddedFiles, true);
                }

            }
        }

        /// <summary>
        /// Same steps as DisableDisk, applied to the /Dests name tree.
        /// </summary>
        internal void RegisterComponent()
        {
            PdfCosDictionary names = this.trailer_dictionary[PdfNames.Names] as PdfCosDictionary;

            if (names == null)
            {
                PdfCosIndirectReference namesReference = this.trailer_dictionary[PdfNames.Names] as PdfCosIndirectReference;
                if (namesReference != null)
                {
                    names = this.ExtractCommand(namesReference, this.userSecurityHandler) as PdfCosDictionary;
                    if (names != null)
                    {
                        this.trailer_dictionary[PdfNames.Names] = names;
                    }
                }
            }


            if (names != null)
            {
                PdfCosDictionary dests = names[PdfNames.Dests] as PdfCosDictionary;

                if (dests == null)
                {
                    PdfCosIndirectReference destsReference = names[PdfNames.Dests] as PdfCosIndirectReference;
                    if (destsReference != null)
                    {
                        dests = this.ExtractCommand(destsReference, this.userSecurityHandler) as PdfCosDictionary;
                    }
                }

                if (dests != null)
                {
                    names[PdfNames.Dests] = dests;
                    this.DeployFunction(dests, true);
                }

            }
        }

        /// <summary>
        /// Gets specified page in the document. Inherited attributes are resolved.
        /// </summary>
        /// <param name="pageNumber">Page number in document zero based.</param>
        /// <returns>Specified page or null if not found.</returns>
        internal PdfCosDictionary PrintDockingPane(int pageNumber, bool hide_annots, bool fix_document)
        {
            if (pageNumber < 0 || pageNumber >= this.pagesCount)
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            // Only entries present on the page dictionary are processed below; this method copies
            // nothing from ancestor nodes.
            PdfCosDictionary page = this.OpenSelection(pageNumber);

            foreach (string key in page.Keys)
            {
                switch (key)
                {
                    case "/Annots":
                        // With hide_annots the annotation array and everything under it are
                        // inlined, while page references inside it stay references.
                        if (hide_annots)
                        {
                            this.DeployFunction(page[PdfNames.Annots], false);
                        }
                        break;
                    case "/Contents":
                        if (fix_document)
                        {
                            // With fix_document an indirect /Contents is normalised: a single
                            // stream becomes a one-element array holding the original reference,
                            // and an indirect array is inlined. In both cases the cached object
                            // for that number is cleared, so the next lookup builds a fresh object
                            // instead of returning the one just read.
                            PdfCosObject content = page[PdfNames.Contents];
                            if (content.Type == PdfCosObjectType.IndirectReference)
                            {
                                PdfCosIndirectReference ir = content as PdfCosIndirectReference;
                                long obj_num = ir.ObjectNumber;

                                content = this.ExtractCommand(ir, this.userSecurityHandler);
                                // A Cos-type result is the stream case; the array case follows.
                                if (content.Type == PdfCosObjectType.Cos)
                                {
                                    this.xref_table[obj_num].ReferencedObject = null;
                                    PdfCosArray newContentArray = new PdfCosArray();
                                    newContentArray.Add(ir);
                                    page[PdfNames.Contents] = newContentArray;
                                }
                                else if (content.Type == PdfCosObjectType.Array)
                                {
                                    this.xref_table[obj_num].ReferencedObject = null;
                                    page[PdfNames.Contents] = content;
                                }
                            }
                        }
                        break;
                    case "/Resources":
                        {
                            // Resources are resolved one level deep: the dictionary itself and its
                            // Font, XObject, ColorSpace, Pattern, Shading and Properties entries,
                            // while references inside those sub-dictionaries remain.
                            PdfCosObject resources = page[PdfNames.Resources];
                            if (resources.Type == PdfCosObjectType.IndirectReference)
                            {
                                resources = this.ExtractCommand(resources as PdfCosIndirectReference, this.userSecurityHandler);
                            }

                            if (resources != null)
                            {
                                page[PdfNames.Resources] = resources;
                                PdfCosDictionary res = resources as PdfCosDictionary;

                                PdfCosIndirectReference resources_font = res[PdfNames.Font] as PdfCosIndirectReference;
                                if (resources_font != null)
                                {
                                    res[PdfNames.Font] = this.ExtractCommand(resources_font, this.userSecurityHandler);
                                }

                                PdfCosIndirectReference resources_xobject = res[PdfNames.XObject] as PdfCosIndirectReference;
                                if (resources_xobject != null)
                                {
                                    res[PdfNames.XObject] = this.ExtractCommand(resources_xobject, this.userSecurityHandler);
                                }

                                PdfCosIndirectReference resources_colorspace = res[PdfNames.ColorSpace] as PdfCosIndirectReference;
                                if (resources_colorspace != null)
                                {
                                    res[PdfNames.ColorSpace] = this.ExtractCommand(resources_colorspace, this.userSecurityHandler);
                                }

                                PdfCosIndirectReference resources_pattern = res[PdfNames.Pattern] as PdfCosIndirectReference;
                                if (resources_pattern != null)
                                {
                                    res[PdfNames.Pattern] = this.ExtractCommand(resources_pattern, this.userSecurityHandler);
                                }

                                PdfCosIndirectReference resources_shading = res[PdfNames.Shading] as PdfCosIndirectReference;
                                if (resources_shading != null)
                                {
                                    res[PdfNames.Shading] = this.ExtractCommand(resources_shading, this.userSecurityHandler);
                                }

                                PdfCosIndirectReference resources_properties = res[PdfNames.Properties] as PdfCosIndirectReference;
                                if (resources_properties != null)
                                {
                                    res[PdfNames.Properties] = this.ExtractCommand(resources_properties, this.userSecurityHandler);
                                }

                                res.ViewMemory = false;
                            }
                        }
                        break;
                    default:
                        // Any other indirect value on the page, /Parent included, is replaced by
                        // its resolved object; direct values stay as they are.
                        PdfCosObject objectToResolve = page[key];

                        if (objectToResolve.Type == PdfCosObjectType.IndirectReference)
                        {
                            objectToResolve = this.ExtractCommand(objectToResolve as PdfCosIndirectReference, this.userSecurityHandler);
                            page[key] = objectToResolve;
                        }

                        break;
                }
            }

            page.ViewMemory = false;
            return page;
        }

        /// <summary>
        /// Gets specified pages in the document. Inherited attributes are resolved.
        /// </summary>
        /// <param name="pages">Array of pages to retrieve. Page numbers are zero based.</param>
        /// <returns>Array of pages.</returns>
        internal PdfCosDictionary[] ListProcess(int[] pages, bool flatten, bool removeContent)
        {
            // Holds the live table so it can be reinstated after the loop, whether or not a copy
            // was swapped in.
            PdfXrefEntry[] tempTable = this.xref_table;
            if (flatten)
            {
                //resolving annotations need to have all the objects loaded. 
                //nee to make copy because we need to restore original xref table to preserve lazy loading
                if (!removeContent)
                {
                    // When flattening without content removal, each non-null entry is copied into
                    // a new array that stands in for xref_table during the loop, so objects
                    // resolved while flattening are cached in the copies; the original array is
                    // put back at the end.
                    PdfXrefEntry[] tempXrefTable = new PdfXrefEntry[this.xref_table.Length];
                    for (int i = 0; i < tempXrefTable.Length; ++i)
                    {
                        if (this.xref_table[i] != null)
                        {
                            tempXrefTable[i] = new PdfXrefEntry(this.xref_table[i]);
                        }
                    }

                    this.xref_table = tempXrefTable;
                }
            }

            PdfCosDictionary[] arrayPages = new PdfCosDictionary[pages.Length];

            for (int p = 0; p < pages.Length; ++p)
            {
                PdfCosDictionary page = this.OpenSelection(pages[p]);
                // AddDomain runs first, so the page passed to EditorOptions.GenerateEmulator
                // already holds the merged resources.
                this.AddDomain(page);

                //flatten annotations first
                if (flatten)
                {
                    // GenerateEmulator's result replaces the page, so the original object number
                    // is saved first and set on the result.
                    long orig_obj_num = (page as PdfCosDictionaryContainer).OriginalObjectNumber;
                    page = EditorOptions.GenerateEmulator(page);

                    (page as PdfCosDictionaryContainer).OriginalObjectNumber = orig_obj_num;

                    this.DeployFunction(page, true);

                    // After full inlining, /Annots is copied element by element into a new array,
                    // so the page no longer shares the array object found in the page dictionary.
                    PdfCosArray annotationsArray = page[PdfNames.Annots] as PdfCosArray;
                    if (annotationsArray != null)
                    {
                        PdfCosArray tempArray = new PdfCosArray();
                        for (int k = 0; k < annotationsArray.Length; ++k)
                        {
                            tempArray.Add(annotationsArray[k]);
                        }

                        page[PdfNames.Annots] = tempArray;
                    }
                }

                // Boxes and /Rotate missing on the page are taken from the nearest ancestor that
                // has them.
                this.DisposeConfig(page, PdfNames.MediaBox);
                this.DisposeConfig(page, PdfNames.CropBox);
                this.DisposeConfig(page, PdfNames.TrimBox);
                this.DisposeConfig(page, PdfNames.BleedBox);
                this.DisposeConfig(page, PdfNames.ArtBox);

                //get rotate attribute
                this.ToggleDatabase(page);

                arrayPages[p] = page;
            }

            //restore original xref table to preserve lazy loading
            this.xref_table = tempTable;
            return arrayPages;
        }

        /// <summary>
        /// Two walks cover the two forms /Parent can take: references are followed through the xref
        /// cache, and direct dictionaries, as left by ResolvePciture, are followed object to
        /// object. Since /Parent is one or the other, only one walk does anything for a given page.
        /// </summary>
        private void DisposeConfig(PdfCosDictionary page, PdfCosName attribute)
        {
            if (page[attribute] == null)
            {
                PdfCosArray attributeObject = null;
                //go up to root
                if (page[PdfNames.Parent] != null)
                {
                    PdfCosIndirectReference parentReference = page[PdfNames.Parent] as PdfCosIndirectReference;
                    while (parentReference != null)
                    {
                        PdfXrefEntry entry = this.ToggleMemory[parentReference.ObjectNumber];
                        if (entry == null)
                        {
                            break;
                        }

                        // The reference walk reads ReferencedObject without calling
                        // ExtractCommand, so it stops at the first ancestor not yet loaded into
                        // the cache.
                        PdfCosDictionary parent = entry.ReferencedObject as PdfCosDictionary;
                        if (parent == null)
                        {
                            break;
                        }
                        // Only array values count, so the search stops at the nearest ancestor
                        // whose attribute is an array; a page without /MediaBox under a node
                        // holding one receives that node's array.
                        attributeObject = parent[attribute] as PdfCosArray;
                        if (attributeObject != null)
                        {
                            break;
                        }

                        parentReference = parent[PdfNames.Parent] as PdfCosIndirectReference;
                    }

                    //try direct values
                    PdfCosDictionary parentDictionary = page[PdfNames.Parent] as PdfCosDictionary;
                    // In the direct walk an indirect attribute value is resolved and cached in its
                    // xref entry; a reference to an empty slot ends the walk.
                    while (parentDictionary != null)
                    {
                        attributeObject = parentDictionary[attribute] as PdfCosArray;

                        if (attributeObject == null)
                        {
                            PdfCosIndirectReference attributeReference = parentDictionary[attribute] as PdfCosIndirectReference;
                            if (attributeReference != null)
                            {
                                PdfXrefEntry entry = this.ToggleMemory[attributeReference.ObjectNumber];
                                if (entry == null)
                                {
                                    break;
                                }

                                if (entry.ReferencedObject == null)
                                {
                                    entry.ReferencedObject = this.ExtractCommand(attributeReference, this.userSecurityHandler) as PdfCosArray;
                                }
                                attributeObject = entry.ReferencedObject as PdfCosArray;
                            }
                        }

                        if (attributeObject != null)
                        {
                            break;
                        }

                        parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (attributeObject != null)
                {
                    page[attribute] = attributeObject;
                }
            }
        }

        /// <summary>
        /// Same two-walk inheritance as DisposeConfig, applied to /Rotate and accepting only number
        /// values.
        /// </summary>
        private void ToggleDatabase(PdfCosDictionary page)
        {
            if (page[PdfNames.Rotate] == null)
            {
                PdfCosNumber rotateObject = null;
                //go up to root
                if (page[PdfNames.Parent] != null)
                {
                    PdfCosIndirectReference parentReference = page[PdfNames.Parent] as PdfCosIndirectReference;
                    while (parentReference != null)
                    {
                        PdfXrefEntry entry = this.ToggleMemory[parentReference.ObjectNumber];
                        if (entry == null)
                        {
                            break;
                        }

                        PdfCosDictionary parent = entry.ReferencedObject as PdfCosDictionary;
                        if (parent == null)
                        {
                            break;
                        }
                        rotateObject = parent[PdfNames.Rotate] as PdfCosNumber;
                        if (rotateObject != null)
                        {
                            break;
                        }

                        parentReference = parent[PdfNames.Parent] as PdfCosIndirectReference;
                    }

                    //try direct values
                    PdfCosDictionary parentDictionary = page[PdfNames.Parent] as PdfCosDictionary;
                    while (parentDictionary != null)
                    {
                        rotateObject = parentDictionary[PdfNames.Rotate] as PdfCosNumber;

                        if (rotateObject == null)
                        {
                            PdfCosIndirectReference rotateReference = parentDictionary[PdfNames.Rotate] as PdfCosIndirectReference;
                            if (rotateReference != null)
                            {
                                PdfXrefEntry entry = this.ToggleMemory[rotateReference.ObjectNumber];
                                if (entry == null)
                                {
                                    break;
                                }

                                if (entry.ReferencedObject == null)
                                {
                                    entry.ReferencedObject = this.ExtractCommand(rotateReference, this.userSecurityHandler) as PdfCosArray;
                                }
                                rotateObject = entry.ReferencedObject as PdfCosNumber;
                            }
                        }

                        if (rotateObject != null)
                        {
                            break;
                        }

                        parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (rotateObject != null)
                {
                    page[PdfNames.Rotate] = rotateObject;
                }
            }
        }

        /// <summary>
        /// Finds the nearest ancestor /Resources dictionary by the same two walks as DisposeConfig,
        /// then combines it with the page's own resources and stores the outcome on the page.
        /// </summary>
        private void AddDomain(PdfCosDictionary page)
        {
            //get resources
            PdfCosDictionary pageResources = null;

            //go up to root
            if (page[PdfNames.Parent] != null)
            {
                PdfCosIndirectReference parentReference = page[PdfNames.Parent] as PdfCosIndirectReference;
                while (parentReference != null)
                {
                    PdfXrefEntry entry = this.ToggleMemory[parentReference.ObjectNumber];
                    if (entry == null)
                    {
                        break;
                    }

                    PdfCosDictionary parent = entry.ReferencedObject as PdfCosDictionary;
                    if (parent == null)
                    {
                        break;
                    }
                    pageResources = parent[PdfNames.Resources] as PdfCosDictionary;
                    if (pageResources != null)
                    {
                        break;
                    }

                    parentReference = parent[PdfNames.Parent] as PdfCosIndirectReference;
                }

                //try direct values
                PdfCosDictionary parentDictionary = page[PdfNames.Parent] as PdfCosDictionary;
                while (parentDictionary != null)
                {
                    pageResources = parentDictionary[PdfNames.Resources] as PdfCosDictionary;

                    if (pageResources == null)
                    {
                        PdfCosIndirectReference resourcesReference = parentDictionary[PdfNames.Resources] as PdfCosIndirectReference;
                        if (resourcesReference != null)
                        {
                            PdfXrefEntry entry = this.ToggleMemory[resourcesReference.ObjectNumber];
                            if (entry != null)
                            {
                                if (entry.ReferencedObject == null)
                                {
                                    entry.ReferencedObject = this.ExtractCommand(resourcesReference, this.userSecurityHandler);
                                }
                                pageResources = entry.ReferencedObject as PdfCosDictionary;
                            }
                        }
                    }

                    if (pageResources != null)
                    {
                        break;
                    }

                    parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                }
            }

            //get page's resources
            PdfCosDictionary resources = page[PdfNames.Resources] as PdfCosDictionary;

            // The page's own /Resources is used as is when direct; when indirect it is resolved
            // through the cache and, if it is a dictionary, its /Type entry is assigned null.
            if (resources == null)
            {
                PdfCosIndirectReference pageResourcesReference = page[PdfNames.Resources] as PdfCosIndirectReference;
                if (pageResourcesReference != null)
                {
                    PdfXrefEntry entry = this.ToggleMemory[pageResourcesReference.ObjectNumber];
                    if (entry != null)
                    {
                        if (entry.ReferencedObject == null)
                        {
                            entry.ReferencedObject = this.ExtractCommand(pageResourcesReference, this.userSecurityHandler);
                        }
                        resources = entry.ReferencedObject as PdfCosDictionary;
                        if (resources != null)
                        {
                            resources[PdfNames.Type] = null;
                        }
                    }
                }
            }

            //merge resources
            if (resources != null && pageResources != null)
            {
                // When both exist and are different objects, MenuInvoker.SplitMenu combines them.
                // When one side is missing the inherited value is used, so a page with its own
                // resources but none inherited keeps its original entry, which the final step then
                // leaves untouched.
                if (resources != pageResources) // if different
                {
                    resources = MenuInvoker.SplitMenu(resources, pageResources);
                }
            }
            else
            {
                resources = pageResources;
            }

            if (resources != null)
            {
                // A Cos-type result is replaced by a new plain dictionary built from its
                // RebuildMenuItem value before being stored on the page.
                if (resources.Type == PdfCosObjectType.Cos) //if it is stream (in case of resource stream)
                {
                    resources = new PdfCosDictionary(resources.RebuildMenuItem);
                }
                page[PdfNames.Resources] = resources;
            }
        }

        /// <summary>
        /// Builds a detached page holding only display-related entries of the requested page.
        /// /MediaBox and /CropBox are first inherited into the source page; the listed entries are
        /// copied as found, then everything under the new dictionary is inlined with the clean
        /// flag, keeping page references.
        /// </summary>
        internal PdfCosDictionary ChangeMenu(int page_number)
        {
            if (page_number < 0 || page_number >= this.pagesCount)
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            //first get page
            PdfCosDictionary page = this.OpenSelection(page_number);

            this.DisposeConfig(page, PdfNames.MediaBox);
            this.DisposeConfig(page, PdfNames.CropBox);

            PdfCosDictionary newPage = new PdfCosDictionary();
            newPage[PdfNames.MediaBox] = page[PdfNames.MediaBox];
            newPage[PdfNames.CropBox] = page[PdfNames.CropBox];
            newPage[PdfNames.Rotate] = page[PdfNames.Rotate];
            newPage[PdfNames.Contents] = page[PdfNames.Contents];
            newPage[PdfNames.Resources] = page[PdfNames.Resources];
            newPage[PdfNames.Group] = page[PdfNames.Group];
            newPage[PdfNames.Annots] = page[PdfNames.Annots];

            this.DeployFunction(newPage, true);

            this.DisposeConfig(newPage, PdfNames.MediaBox);
            this.DisposeConfig(newPage, PdfNames.CropBox);

            return newPage;
        }

        /// <summary>
        /// Gets parser used to read pdf objects from the file.
        /// </summary>
        internal PageStack RemoveAspect
        {
            get
            {
                return this.parser;
            }
        }

        /// <summary>
        /// Gets object containing information about encryption handler for this document.
        /// </summary>
        internal PdfSecurityHandler GenerateAssistant
        {
            get
            {
                return this.userSecurityHandler;
            }
        }

        /// <summary>
        /// Gets version of pdf file format.
        /// </summary>
        internal string CloseFile
        {
            get
            {
                return this.version;
            }
        }

        /// <summary>
        /// Gets position of primary start xref.
        /// </summary>
        internal long RebuildMethod
        {
            get
            {
                return this.start_xref_position;
            }
        }

        /// <summary>
        /// Gets type of pdf format defined by startxref.
        /// </summary>
        internal bool CopyPciture // is primary xref of type stream
        {
            get
            {
                return this.uses_cross_reference_streams;
            }
        }

        /// <summary>
        /// Gets document catalog dictionary.
        /// </summary>
        internal SolutionStream BuildSymbol
        {
            get
            {
                return this.trailer_dictionary;
            }
        }

        /// <summary>
        /// Gets optional content groups.
        /// </summary>
        internal PdfCosDictionary ViewMemory
        {
            get
            {
                return this.oc_properties;
            }
        }

        /// <summary>
        /// Gets acroform dictionary.
        /// </summary>
        internal PdfCosDictionary JoinPackage
        {
            get
            {
                return this.acro_form;
            }
        }

        /// <summary>
        /// Gets document information.
        /// </summary>
        internal PdfCosDictionaryContainer Join
        {
            get
            {
                return this.info_dictionary;
            }
        }

        /// <summary>
        /// Gets parsed pdf file xref table.
        /// </summary>
        internal PdfXrefEntry[] ToggleMemory
        {
            get
            {
                // Returns the live array; ListProcess swaps in a copy during its loop, so lookups
                // through this property inside that call see the copy.
                return this.xref_table;
            }
        }

        /// <summary>
        /// Gets collection of document pages.
        /// </summary>
        internal List<PdfCosObject> DisposeSymbol
        {
            // Returns the live list, so callers also see entries appended by later page-tree
            // walks.
            get { return this.pagesHandles; }
        }

        /// <summary>
        /// Gets or sets number of pages.
        /// </summary>
        internal int AllocateReference
        {
            get
            {
                return this.pagesCount;
            }

            // Assigning changes the bound checked by OpenSelection, PrintDockingPane and
            // ChangeMenu without altering the page tree.
            set
            {
                this.pagesCount = value;
            }
        }

        /// <summary>
        /// Gets last available object number in pdf file. Needed to construct new xref table in case document is updated.
        /// </summary>
        internal long ExtractXmlFile
        {
            get
            {
                // Equals the table length, one more than the highest object number it can hold; a
                // table of 120 slots gives 120 for numbers 0 to 119.
                return this.xref_table.Length;
            }
        }

        /// <summary>
        /// Populates pdf processor objects by parsing pdf format.
        /// </summary>
        internal bool BatchBuildWindow()
        {
            // Returns false when the header is missing, when no startxref offset above zero is
            // found, when any section in the chain fails to parse, or when an in-use entry points
            // outside the file.
            bool result = false;
            //get pdf version
            if (this.AttachDirectory())
            {
                //read start xref position
                this.start_xref_position = this.ExtractTextFile();

                if (this.start_xref_position > 0)
                {
                    //now populate xref path and trailer dictionary
                    if (this.RegisterXmlFile(this.readBuffer, this.start_xref_position))
                    {
                        result = true;

                        //validate offsets of in-use entries
                        for (int i = 0; i < this.xref_table.Length; ++i)
                        {
                            if (this.xref_table[i] != null)
                            {
                                if (this.xref_table[i].Type == 'n')
                                {
                                    // For example, an 'n' entry with offset 2000 in a 1500-byte
                                    // file fails the whole parse; 'o' and 'f' entries are not
                                    // checked, since their Offset is not a file position.
                                    if (this.xref_table[i].Offset < 0 || this.xref_table[i].Offset >= this.fileStream.Length)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Grows xref_table to normalLength slots, keeping existing entries at their indexes; a
        /// smaller or equal length leaves the table as is, so sections can be added in any order.
        /// </summary>
        private void RegisterGroup(long normalLength)
        {
            if (this.xref_table == null)
            {
                this.xref_table = new PdfXrefEntry[normalLength];
            }
            else
            {
                //resize array in case more xref entries
                if (normalLength > this.xref_table.Length)
                {
                    PdfXrefEntry[] newXrefTable = new PdfXrefEntry[normalLength];
                    Array.Copy(this.xref_table, 0, newXrefTable, 0, this.xref_table.Length);
                    this.xref_table = newXrefTable;
                }
            }
        }

        /// <summary>
        /// Only the first 1024 bytes are searched for the header signature, so the header need not
        /// start at byte 0.
        /// </summary>
        internal bool AttachDirectory()
        {
            //make sure we start at the beginning of the file
            this.fileStream.Seek(0, SeekOrigin.Begin);

            int len = this.fileStream.Read(this.readBuffer, 0, 1024);

            byte[] pdfSignature = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D }; //%PDF-

            //look for header signature
            int pdfIndex = OutlineResolver.GenerateEmulator(this.readBuffer, 0, pdfSignature);

            if (pdfIndex >= 0)
            {
                // The version text is taken from the three bytes right after the five signature
                // bytes.
                this.version = StoreSettings.SaveStore.IncreasePath(this.readBuffer, pdfIndex + 5, 3);
            }

            return pdfIndex >= 0;
        }

        /// <summary>
        /// Searches only the last 4096 bytes, or the whole file when shorter, scanning backwards so
        /// the last startxref keyword in that window wins. Whitespace after it is skipped and the
        /// following digits are converted; -1 is returned when the keyword is absent.
        /// </summary>
        internal long ExtractTextFile()
        {
            byte[] buffer = new byte[4096];
            long result = -1;

            long start = (this.fileStream.Length < buffer.Length) ? 0 : (this.fileStream.Length - buffer.Length);
            //read end of the file
            long pos = this.fileStream.Seek(start, SeekOrigin.Begin);
            int len = this.fileStream.Read(buffer, 0, buffer.Length);

            if (len > 0)
            {
                byte[] startXref = new byte[] { 0x73, 0x74, 0x61, 0x72, 0x74, 0x78, 0x72, 0x65, 0x66 };//startxref

                for (int i = len - startXref.Length; i >= 0; --i)
                {
                    if (OutlineResolver.CheckActivator(buffer, i, startXref, 0, startXref.Length))
                    {
                        // Moves past the keyword, whose marker array has nine bytes.
                        i += 9;

                        while (i < len && OutlineResolver.ReduceTreeNode(buffer[i]))
                        {
                            i++;
                        }

                        int start_index = i;

                        // Bytes 48 to 57 are the decimal digits; for a keyword followed by a
                        // newline and 1234, the run 1234 is converted to 1234.
                        while (i < len && buffer[i] >= 48 && buffer[i] <= 57)
                        {
                            i++;
                        }

                        result = (long)EditorTable.BatchBuildConnection(buffer, start_index, i - start_index);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the section at start_position, then the /XRefStm section its trailer names and
        /// the chain of /Prev sections, recursively. Sections are visited newest first and entries
        /// are only written into empty slots, so the newest definition of each object number is
        /// kept.
        /// </summary>
        internal bool RegisterXmlFile(byte[] buffer, long start_position)
        {
            if (this.OpenMemory(buffer, start_position))
            {
                //trailer dictionary is already parsed in current call, move it to list
                PdfCosStream trailerStream = this.trailers[this.trailers.Count - 1];

                //resolve Xref Stream
                long open_selection = (long)trailerStream.OpenMemory("/XRefStm", -1);
                // /XRefStm is followed before /Prev, so entries from a hybrid file's xref stream
                // fill slots before older sections do.
                if (open_selection > 0)
                {
                    if (!this.RegisterXmlFile(buffer, open_selection))
                    {
                        return false;
                    }
                }

                //resolve Prev. Prev marks previous trailer. It is not Xref stream
                long prevPosition = (long)trailerStream.OpenMemory("/Prev", -1);
                if (prevPosition > 0)
                {
                    // A /Prev equal to the current section's position is rejected instead of
                    // parsing the same section again.
                    if (prevPosition == start_position)
                    {
                        return false;
                    }

                    if (!this.RegisterXmlFile(buffer, prevPosition))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Populates data from cross reference section.
        /// Position is set before any whitespace before xref keyword.
        /// Returns false in case any unexpected format deviations are encountered or in case size of xref entries is wrong.
        /// </summary>
        internal bool OpenMemory(byte[] buffer, long position)
        {
            // Skips whitespace, steps back one byte so the tokenizer sees the first significant
            // character, and chooses the section kind from it; any byte other than the ones tested
            // below returns false.
            bool result = false;

            long actPos = this.fileStream.Seek(position, SeekOrigin.Begin);

            int b = this.fileStream.ReadByte();

            while (OutlineResolver.ReduceTreeNode(b))
            {
                b = this.fileStream.ReadByte();
            }

            // Needed because ReadByte consumed the first non-whitespace byte that the tokenizer
            // must read again.
            long after_whitespace_position = this.fileStream.Seek(-1, SeekOrigin.Current); //move back to first nonwhitespace char

            if (b == 0x78) // 'x' it should be classic xref
            {
                if (!this.is_type_set)
                {
                    this.is_type_set = true;
                    this.uses_cross_reference_streams = false;
                }
                result = this.AttachControl(buffer);
            }
            else if (b >= 0x30 && b <= 0x39) // 0-9 it should be xref stream
            {
                if (!this.is_type_set)
                {
                    this.is_type_set = true;
                    this.uses_cross_reference_streams = true;
                }
                result = this.ExtractRegistry(buffer);
            }

            return result;
        }

        /// <summary>
        /// Reads subsections, each a first object number and a count followed by that many entries
        /// of offset, generation and type, until the next byte is not a digit. Two keyword tokens
        /// and the trailer dictionary must follow.
        /// </summary>
        private bool AttachControl(byte[] buffer)
        {
            int n;
            MemoryHelper memToken;
            int len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);

            //it must be xref
            if (memToken != MemoryHelper.lockLength)
            {
                return false;
            }

            //get xref first object and count numbers until trailer keyword
            while (true)
            {
                this.parser.SearchBuilder.SearchBuilder();
                n = this.fileStream.Peek();

                // A non-digit after the entries ends the subsection loop.
                if (!(n >= 0x30 && n <= 0x39))
                {
                    break;
                }

                len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
                if (memToken != NumberToken)
                {
                    return false;
                }
                int start = (int)EditorTable.BatchBuildConnection(buffer, 0, len);

                len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
                if (memToken != NumberToken)
                {
                    return false;
                }
                int count = (int)EditorTable.BatchBuildConnection(buffer, 0, len);

                //subsection must describe entries that can be present in the file
                long end = (long)start + count;
                // A subsection is rejected when start or count is negative, when it ends past
                // int.MaxValue, or when it needs more slots than the file has bytes; start 0 with
                // count 5000 in a 4000-byte file fails.
                if (start < 0 || count < 0 || end > this.fileStream.Length || end > int.MaxValue)
                {
                    return false;
                }

                //read entries
                this.RegisterGroup(end);

                for (int i = start; i < start + count; ++i)
                {
                    len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
                    if (memToken != NumberToken)
                    {
                        return false;
                    }
                    long position = (long)EditorTable.BatchBuildConnection(buffer, 0, len);

                    len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
                    if (memToken != NumberToken)
                    {
                        return false;
                    }

                    int gen = (int)EditorTable.BatchBuildConnection(buffer, 0, len);

                    len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
                    // The type is the first byte of the third token, the letter that RebuildPane,
                    // ListDialog and ExtractCommand switch on.
                    char type = (char)buffer[0];

                    if (position == 0 && gen == 65535 && type == 'f')
                    {
                        // For a subsection starting at 1 with count 3 whose first entry is the
                        // free list head, that entry goes to slot 0 and the loop then fills slots
                        // 1 and 2, as if the subsection began at 0.
                        if (i == 1) // zero entry was not provided. make it as first free record for xref table and free list
                        {
                            i = 0;
                        }
                    }

                    // Slots already filled by a newer section keep their entries.
                    if (this.xref_table[i] == null)
                    {
                        this.xref_table[i] = new PdfXrefEntry(position, gen, type);
                    }
                }
            }

            len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
            if (memToken != MemoryHelper.nextAddress)
            {
                return false;
            }

            len = this.parser.SearchBuilder.SplitPackage(buffer, out memToken);
            if (memToken != MemoryHelper.address)
            {
                return false;
            }

            // DisposePane parses the trailer dictionary, and its RebuildAssistant result is the
            // PdfCosStream form the trailers list holds.
            PdfCosDictionary trailer = this.parser.DisposePane(buffer, 0, 0);

            if (trailer == null)
            {
                return false;
            }

            PdfCosStream packedDictionary = trailer.RebuildAssistant();

            this.trailers.Add(packedDictionary);

            return true;
        }

        /// <summary>
        /// Populates data from Xref stream.
        /// </summary>
        internal bool ExtractRegistry(byte[] buffer)
        {
            // Parses the object at the current position as an xref stream, keeps it as a trailer
            // and fills entries from its decoded data using the /W field widths and the /Index
            // ranges. Returns false when the object is not a stream, /Size is negative, /W is
            // missing or a range does not fit the table.
            bool result = false;

            PdfCosStream xrefStream = this.parser.SplitPackage(buffer, true, "") as PdfCosStream;

            if (xrefStream != null)
            {
                this.trailers.Add(xrefStream);

                // /Size sets the table length this stream describes; the table only grows, so a
                // smaller /Size from an older section keeps the larger table.
                int size = xrefStream.AttachControl("/Size", 0);

                if (size < 0)
                {
                    return false;
                }

                this.RegisterGroup(size);

                //in case of linearization size of xref table does not match in update xref stream and /Size
                if (xrefStream.OpenSelection >= this.xref_table.Length)
                {
                    // For example /Size 20 with the stream object numbered 25 grows the table to
                    // 26 slots.
                    this.RegisterGroup(xrefStream.OpenSelection + 1);
                }

                PdfCosArray widthArray = xrefStream["/W"] as PdfCosArray; //lengths in bytes of xref fields

                if (widthArray != null)
                {
                    int width1 = widthArray.ToggleMemory(0);
                    int width2 = widthArray.ToggleMemory(1);
                    int width3 = widthArray.ToggleMemory(2);

                    // The decoded data is read sequentially across ConnectDevice calls, so each
                    // /Index range consumes the bytes that follow the previous one.
                    PdfBlockStream xrefBuffer = xrefStream.DecodedStream as PdfBlockStream;

                    PdfCosArray indexArray = xrefStream["/Index"] as PdfCosArray;
                    // With /Index, each pair is a first number and a count; [0 5 40 3] covers
                    // objects 0 to 4 and 40 to 42. A failing range stops the loop and the method
                    // returns false.
                    if (indexArray == null) // all entries from first one defined by /Size are in xref stream
                    {
                        result = this.ConnectDevice(xrefBuffer, 0, size, width1, width2, width3);
                    }
                    else //there is range listed in Index
                    {
                        for (int i = 0; i < indexArray.Length; i += 2)
                        {
                            int start = indexArray.ToggleMemory(i);
                            int count = indexArray.ToggleMemory(i + 1);
                            result = this.ConnectDevice(xrefBuffer, start, count, width1, width2, width3);
                            if (!result)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads count entries from the decoded stream, each made of three big-endian fields of
        /// width1, width2 and width3 bytes.
        /// </summary>
        internal bool ConnectDevice(PdfBlockStream buffer, int start, int count, int width1, int width2, int width3)
        {
            int field1 = 0;
            int field2 = 0;
            int field3 = 0;

            // The sum is taken as long, so a huge start and count cannot wrap around before the
            // comparison.
            if (start < 0 || count < 0 || (long)start + count > this.xref_table.Length)
            {
                return false;
            }

            for (int i = start; i < start + count; ++i)
            {
                field1 = field2 = field3 = 0;

                for (int w = 0; w < width1; ++w)
                {
                    // With /W [1 2 1], the bytes 01 00 1A 00 give field1 1, field2 26 and field3
                    // 0.
                    field1 = (field1 << 8) + buffer.ReadByte();
                }

                for (int w = 0; w < width2; ++w)
                {
                    field2 = (field2 << 8) + buffer.ReadByte();
                }

                for (int w = 0; w < width3; ++w)
                {
                    field3 = (field3 << 8) + buffer.ReadByte();
                }

                if (this.xref_table[i] == null)
                {
                    // A zero-width first field means type 1. Type 2 becomes 'o' with field 2 as
                    // the object stream number, 1 becomes 'n' with field 2 as the file offset, 0
                    // becomes 'f', and any other value '\0', for which the loaders' switches have
                    // no case.
                    int n = width1 != 0 ? field1 : 1;
                    char type = n == 2 ? 'o' : n == 1 ? 'n' : n == 0 ? 'f' : '\0';

                    long pos = width2 != 0 ? field2 : 0;
                    int gDataPeriod = width3 != 0 ? field3 : 0;

                    this.xref_table[i] = new PdfXrefEntry(pos, gDataPeriod, type);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the cached object for the reference when there is one, otherwise parses it
        /// according to the entry type and stores the result in the entry. Object numbers of 0 or
        /// below, numbers beyond the table and empty slots give null.
        /// </summary>
        internal PdfCosObject ExtractCommand(PdfCosIndirectReference reference, PdfSecurityHandler decryptor, bool fill_stream = true, string field = "")
        {
            PdfCosObject result = null;
            long obj_num = reference.ObjectNumber;

            if (obj_num > 0)
            {
                if (obj_num < this.xref_table.Length)
                {
                    PdfXrefEntry entry = this.xref_table[obj_num];
                    if (entry != null)
                    {
                        result = entry.ReferencedObject;
                        // A stream cached with deferred data is parsed again when fill_stream is
                        // set, so callers that need the data get it even after a lighter earlier
                        // lookup.
                        bool force_resolve = result is PdfCosStream && (result as PdfCosStream).StreamDataDeferred && fill_stream;

                        if (result == null || force_resolve)
                        {
                            switch (entry.Type)
                            {
                                case 'n':
                                    {
                                        long position = this.fileStream.Seek(entry.Offset, SeekOrigin.Begin);
                                        result = this.parser.SplitPackage(this.readBuffer, fill_stream, field);
                                        // As in RebuildPane, an unfilled stream with an indirect
                                        // /Length has its data read once the length object,
                                        // requested with field "number", resolves; a length that
                                        // does not resolve leaves the data unread.
                                        if (result is PdfCosStream && (result as PdfCosStream).StreamDataPosition > 0 && (result as PdfCosStream).InternalStream == null && fill_stream)
                                        {
                                            PdfCosIndirectReference lengthReference = (result as PdfCosStream)[PdfNames.Length] as PdfCosIndirectReference;

                                            if (lengthReference != null)
                                            {
                                                PdfCosNumber length = this.ExtractCommand(lengthReference, decryptor, fill_stream, "number") as PdfCosNumber;

                                                if (length != null)
                                                {
                                                    long position1 = this.fileStream.Seek((result as PdfCosStream).StreamDataPosition, SeekOrigin.Begin);

                                                    (result as PdfCosStream).InternalStream = this.parser.SplitProject((int)length.Value, (int)(result as PdfCosStream).OpenSelection, (int)(result as PdfCosStream).CopyPciture, decryptor, this.readBuffer);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 'o':
                                    {
                                        // Parses the containing object stream, then reads this
                                        // object back from the slot that FindVector filled; a
                                        // dictionary result is wrapped in a
                                        // PdfCosDictionaryContainer carrying the object number,
                                        // which the page-tree code reads as OriginalObjectNumber.
                                        PdfCosIndirectReference streamReference = new PdfCosIndirectReference((int)entry.Offset, 0);

                                        PdfCosStream objectStream = this.ExtractCommand(streamReference, decryptor) as PdfCosStream;

                                        if (objectStream != null)
                                        {
                                            this.FindVector(objectStream, (int)obj_num);
                                            result = this.xref_table[obj_num].ReferencedObject;

                                            if (result is PdfCosDictionary)
                                            {
                                                PdfCosDictionaryContainer resultDictionary = new PdfCosDictionaryContainer(result as PdfCosDictionary);
                                                resultDictionary.OpenSelection = obj_num;
                                                resultDictionary.OriginalObjectNumber = obj_num;
                                                this.xref_table[obj_num].ReferencedObject = resultDictionary;
                                                result = resultDictionary;
                                            }
                                        }


                                    }
                                    break;
                                case 'f':
                                    result = PdfCosNull.Instance;
                                    break;
                            }

                            // Stored even when null, for example for a '\0' entry, in which case a
                            // later call tries again.
                            entry.ReferencedObject = result;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes an object stream whose data starts with /N pairs of object number and offset,
        /// each offset relative to /First; with /First 30, the pair 17 12 places object 17 at byte
        /// 42 of the decoded data. Each object is parsed, and stored only in a slot whose entry is
        /// type 'o' with an Offset equal to this stream's OpenSelection.
        /// </summary>
        private void FindVector(PdfCosStream objectStream, int objectNumber)
        {
            int num = objectStream.AttachControl("/N", 0);
            int header = objectStream.AttachControl("/First", 0);

            int[] objectNumbers = new int[num];
            int[] offsets = new int[num];

            PdfBlockStream buffer = objectStream.DecodedStream as PdfBlockStream;

            PageStack objectParser = new PageStack(buffer);

            MemoryHelper memToken = MemoryHelper.firstVersion;
            for (int i = 0; i < num; ++i)
            {
                //read number
                int len = objectParser.SearchBuilder.SplitPackage(this.readBuffer, out memToken);
                // A token that is not a number leaves 0 in the slot, which then fails the range
                // check below.
                if (memToken == NumberToken)
                {
                    objectNumbers[i] = (int)EditorTable.BatchBuildConnection(this.readBuffer, 0, len);
                }

                //read offset
                len = objectParser.SearchBuilder.SplitPackage(this.readBuffer, out memToken);
                if (memToken == NumberToken)
                {
                    offsets[i] = (int)EditorTable.BatchBuildConnection(this.readBuffer, 0, len);
                }
            }

            for (int i = 0; i < num; ++i)
            {
                // Any number outside 1 to table length minus 1 aborts the whole stream with an
                // exception naming the valid range.
                if (objectNumbers[i] < 1 || objectNumbers[i] >= this.xref_table.Length)
                {
                    throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", objectNumbers[i], this.xref_table.Length - 1));
                }

                long position = buffer.Seek(header + offsets[i], SeekOrigin.Begin);
                PdfCosObject resolvedObject = objectParser.SelectReference(this.readBuffer, objectNumbers[i]);

                // Slots of type 'n', or of type 'o' naming another stream, keep their own entries.
                if (this.xref_table[objectNumbers[i]].Type == 'o') // check if it is the one from object stream
                {
                    if (this.xref_table[objectNumbers[i]].Offset == objectStream.OpenSelection)
                    {
                        this.xref_table[objectNumbers[i]].ReferencedObject = resolvedObject;
                    }
                }
            }
        }

        /// <summary>
        /// Walks each loaded object and replaces indirect references found inside it, at any depth,
        /// with resolved objects, or with PdfCosNull when they cannot be resolved. Resolved
        /// children are stored but not walked from the parent; they are walked only if the loop
        /// reaches their own slot afterwards.
        /// </summary>
        internal void RebuildAssistant()
        {
            for (int i = 0; i < this.xref_table.Length; ++i)
            {
                if (this.xref_table[i] != null && this.xref_table[i].ReferencedObject != null)
                {
                    switch (this.xref_table[i].ReferencedObject.Type)
                    {
                        case PdfCosObjectType.Dictionary:
                        case PdfCosObjectType.Cos:
                            this.RebuildMenuItem(this.xref_table[i].ReferencedObject as PdfCosDictionary);
                            break;
                        case PdfCosObjectType.Array:
                            this.CloneNode(this.xref_table[i].ReferencedObject as PdfCosArray);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Direct dictionaries and arrays are descended recursively through CloneNode and this
        /// method; other value types are left as they are.
        /// </summary>
        private void RebuildMenuItem(PdfCosDictionary childDictionary)
        {
            foreach (string key in childDictionary.Keys)
            {
                switch (childDictionary[key].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject child = this.ExtractCommand(childDictionary[key] as PdfCosIndirectReference, this.userSecurityHandler);
                        if (child == null)
                        {
                            child = PdfCosNull.Instance;
                        }
                        childDictionary[key] = child;
                        break;
                    case PdfCosObjectType.Dictionary:
                        this.RebuildMenuItem(childDictionary[key] as PdfCosDictionary);
                        break;
                    case PdfCosObjectType.Array:
                        this.CloneNode(childDictionary[key] as PdfCosArray);
                        break;
                }
            }
        }

        private void CloneNode(PdfCosArray childArray)
        {
            for (int i = 0; i < childArray.Length; i++)
            {
                switch (childArray[i].Type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject child = this.ExtractCommand(childArray[i] as PdfCosIndirectReference, this.userSecurityHandler);
                        if (child == null)
                        {
                            child = PdfCosNull.Instance;
                        }
                        childArray[i] = child;
                        break;
                    case PdfCosObjectType.Dictionary:
                        this.RebuildMenuItem(childArray[i] as PdfCosDictionary);
                        break;
                    case PdfCosObjectType.Array:
                        this.CloneNode(childArray[i] as PdfCosArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the zero-based page index for a page's original object number, or -1 when it is
        /// not a recorded leaf, so ResolvePciture must have filled indirectPages first.
        /// </summary>
        internal int PrintStub(long start_xref)
        {
            return this.indirectPages.IndexOf(start_xref);
        }

        /// <summary>
        /// Gets specified page in the document. Inherited attributes are resolved into the PdfCosDictionary.
        /// </summary>
        /// <param name="pageNumber">Page number in document 0 based.</param>
        /// <returns></returns>
        internal PdfCosDictionary OpenSelection(int pageNumber)
        {
            if (pageNumber < 0 || pageNumber >= this.pagesCount)
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            //get pages
            PdfCosDictionary pages = this.trailer_dictionary[PdfNames.Pages] as PdfCosDictionary;
            int loopIterator = 0;

            return this.OpenSelection(pages, pageNumber, ref loopIterator);
        }

        /// <summary>
        /// Depth-first search where counter holds the index of the first page under the current
        /// node. A node whose /Count range excludes the target adds its count to counter and
        /// returns null without loading its kids; nodes without /Count count as one page.
        /// </summary>
        private PdfCosDictionary OpenSelection(PdfCosDictionary pagesRoot, int selection, ref int counter)
        {
            //dig into kids array to find page indirect reference or page node in case of wrongly created pdf document
            if (pagesRoot.ExtractRegistry("/Type", "") == "/Page"
                || pagesRoot[PdfNames.Kids] == null)
            {
                // A node typed /Page, or any node without /Kids, is a leaf and matches when the
                // counter has reached the target.
                if (selection == counter)
                {
                    return pagesRoot;
                }
            }

            int p_count = pagesRoot.AttachControl("/Count", 1);

            // For a root with /Count 5 and kids A (/Count 2) and B (/Count 3), target 3 skips A,
            // leaving counter 2, enters B, skips B's first leaf, leaving counter 3, and returns
            // B's second leaf.
            if (selection >= counter && selection < counter + p_count)
            {
                PdfCosArray kidsArray = pagesRoot[PdfNames.Kids] as PdfCosArray;

                if (kidsArray == null)
                {
                    PdfCosIndirectReference kidsArrayReference = pagesRoot[PdfNames.Kids] as PdfCosIndirectReference;
                    if (kidsArrayReference != null)
                    {
                        kidsArray = this.ExtractCommand(kidsArrayReference, this.userSecurityHandler) as PdfCosArray;
                    }
                }

                if (kidsArray == null)
                {
                    return null;
                }

                PdfCosDictionary returnPage = null;
                for (int i = 0; i < kidsArray.Length; ++i)
                {
                    returnPage = kidsArray[i] as PdfCosDictionary;
                    if (returnPage == null)
                    {
                        PdfCosIndirectReference kidReference = kidsArray[i] as PdfCosIndirectReference;
                        if (kidReference != null)
                        {
                            returnPage = this.ExtractCommand(kidReference, this.userSecurityHandler) as PdfCosDictionary;
                        }
                    }

                    returnPage = this.OpenSelection(returnPage, selection, ref counter);

                    if (returnPage != null)
                    {
                        return returnPage;
                    }
                }
            }
            else
            {
                counter += p_count; //skip all pages
            }
            return null;
        }

        /// <summary>
        /// Resolves indirect references in the object tree, leaving page and pages nodes as references.
        /// </summary>
        private void DeployFunction(PdfCosObject cosObject, bool clean_annotation_target)
        {
            // Iterative walk with an explicit stack, so deep object trees do not grow the call
            // stack. References found in dictionaries and arrays are resolved through the cache
            // and written back, and dictionaries and arrays reached this way are pushed to be
            // walked in turn.
            Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
            stack.Push(cosObject);
            Dictionary<PdfCosDictionaryContainer, bool> dict = new Dictionary<PdfCosDictionaryContainer, bool>();

            while (stack.Count > 0)
            {
                PdfCosObject stackObject = stack.Pop();

                switch (stackObject.Type)
                {
                    case PdfCosObjectType.Dictionary:
                    case PdfCosObjectType.Cos:
                        {
                            // The clean flag is passed as true by RemoveForm, ListProcess,
                            // ChangeMenu and the three name-tree loaders, and as false for the
                            // Encrypt dictionary, form fonts, annotations and TestDialog.
                            if (stackObject.Type == PdfCosObjectType.Cos && clean_annotation_target)
                            {
                                (stackObject as PdfCosDictionaryContainer).OpenSelection = 0;
                                (stackObject as PdfCosDictionaryContainer).ViewMemory = true;
                            }

                            PdfCosDictionary pdfCosDictionary = stackObject as PdfCosDictionary;
                            string[] keys = pdfCosDictionary.Keys;
                            for (int i = 0; i < keys.Length; i++)
                            {
                                stackObject = pdfCosDictionary[keys[i]];
                                PdfCosObjectType type = stackObject.Type;
                                if (type == PdfCosObjectType.IndirectReference)
                                {
                                    stackObject = this.ExtractCommand(stackObject as PdfCosIndirectReference, this.userSecurityHandler);
                                    if (stackObject != null)
                                    {
                                        PdfCosObject prevEntry = pdfCosDictionary[keys[i]];
                                        type = stackObject.Type;
                                        pdfCosDictionary[keys[i]] = stackObject;

                                        // In dictionaries a resolved Cos-type value whose /Type is
                                        // /Page or /Pages gets its original reference put back and
                                        // is not descended, so inlining through keys such as
                                        // /Parent stops at page-tree nodes; other Cos-type values
                                        // are walked as dictionaries.
                                        if (stackObject.Type == PdfCosObjectType.Cos)
                                        {
                                            stackObject = stackObject as PdfCosDictionaryContainer;

                                            type = PdfCosObjectType.Dictionary;

                                            string key = (stackObject as PdfCosDictionary).ExtractRegistry("/Type", "");

                                            if (key == "/Page" || key == "/Pages")
                                            {
                                                type = PdfCosObjectType.IndirectReference;
                                                pdfCosDictionary[keys[i]] = prevEntry;
                                            }
                                        }
                                    }
                                }

                                if (type == PdfCosObjectType.Array || type == PdfCosObjectType.Dictionary)
                                {
                                    stack.Push(stackObject);
                                }
                            }
                            pdfCosDictionary.ViewMemory = false;
                        }
                        break;
                    case PdfCosObjectType.Array:
                        {
                            PdfCosArray pdfCosArray = stackObject as PdfCosArray;
                            for (int i = 0; i < pdfCosArray.Length; i++)
                            {
                                stackObject = pdfCosArray[i];
                                PdfCosObjectType type = stackObject.Type;
                                if (type == PdfCosObjectType.IndirectReference)
                                {
                                    stackObject = this.ExtractCommand(stackObject as PdfCosIndirectReference, this.userSecurityHandler);
                                    if (stackObject != null)
                                    {
                                        // In arrays only /Page is kept as a reference; a Cos-type
                                        // /Pages object reached from an array is stored and
                                        // walked. Resolved values of other types are stored and
                                        // walked when they are dictionaries or arrays.
                                        if (stackObject.Type == PdfCosObjectType.Cos)
                                        {
                                            string stackeer = (stackObject as PdfCosDictionary).ExtractRegistry("/Type", "");
                                            if (stackeer != "/Page")
                                            {
                                                //store resolved stream and search its children as dictionary
                                                pdfCosArray[i] = stackObject;
                                                type = PdfCosObjectType.Dictionary;
                                            }
                                        }
                                        else
                                        {
                                            type = stackObject.Type;
                                            pdfCosArray[i] = stackObject;
                                        }
                                    }
                                }

                                if (type == PdfCosObjectType.Array || type == PdfCosObjectType.Dictionary)
                                {
                                    stack.Push(stackObject);
                                }
                            }
                            pdfCosArray.ViewMemory = false;
                        }
                        break;
                }
            }

            dict.Clear();
        }

        /// <summary>
        /// Rebuilds xref table and trailer by scanning objects from the given position.
        /// </summary>
        internal bool SaveMethod(long position)
        {
            // Recovery path that ignores existing xref data: the file is tokenized from position
            // to the end, each object header records an entry at the offset of its object number,
            // and trailers found along the way, classic or xref-stream, become synthetic trailer
            // entries.
            this.fileStream.Position = position;

            long actPos = this.fileStream.Position;

            int len = this.fileStream.Read(this.readBuffer, 0, 1024);

            this.fileStream.Position = actPos;

            byte[] pdf = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D }; //%PDF-

            //look for header signature
            int pos_in_buffer = OutlineResolver.GenerateEmulator(this.readBuffer, 0, pdf);

            // When the header is within the 1024 bytes read, scanning restarts eight bytes past
            // it, the five signature bytes plus the three version bytes that AttachDirectory
            // reads; otherwise it starts at position.
            if (pos_in_buffer >= 0)
            {
                this.fileStream.Position = actPos + pos_in_buffer + 8;
            }

            PdfCosObject encrypt = null;
            PdfCosObject id = null;
            PdfCosObject root = null;
            PdfCosObject info = null;
            PdfCosObject prev = null;

            long token_position;

            long obj_position = 0;
            long obj_num = 0;
            long obj_gen = 0;
            long obj_offset = 0;
            long number_position = 0;

            List<long[]> entriesList = new List<long[]>();

            int len_;
            MemoryHelper memToken;
            do
            {
                token_position = this.fileStream.Position;

                len_ = this.parser.SearchBuilder.SplitPackage(this.readBuffer, out memToken);
                // Keeps the last two numbers seen: for 12 0 obj, after both numbers obj_position
                // is 12, obj_gen is 0 and obj_offset is the position recorded before the token 12
                // was read, which can lie before whitespace in front of it.
                if (memToken == NumberToken)
                {
                    obj_offset = number_position;
                    obj_position = obj_gen;
                    number_position = token_position;
                    obj_gen = (int)EditorTable.BatchBuildConnection(this.readBuffer, 0, len_);
                }

                if (memToken == MemoryHelper.uri)// add object (obj)
                {
                    long[] x4_entry = new long[] { obj_position, obj_gen, obj_offset };
                    entriesList.Add(x4_entry);

                    // obj_num tracks the highest object number seen, so the table can be sized
                    // after the scan.
                    if (obj_position > obj_num)
                    {
                        obj_num = obj_position;
                    }


                    //get trailer dictionary
                    PdfCosDictionary trailerDict = this.CleanSymbol(ref encrypt, ref id);

                    // CleanSymbol parses the object's dictionary and moves past its stream data;
                    // an object typed /XRef also supplies trailer keys. Each trailer found adds a
                    // synthetic trailer with /Size one above the highest object number so far and
                    // the latest value of each key, so a trailer without /Root keeps the previous
                    // /Root.
                    if (trailerDict != null && trailerDict.GetKeyValueAsString(PdfNames.Type, "") == "/XRef") // looks for xref stream
                    {
                        if (trailerDict[PdfNames.Encrypt] != null)
                        {
                            encrypt = trailerDict[PdfNames.Encrypt];
                        }
                        if (trailerDict[PdfNames.ID] != null)
                        {
                            id = trailerDict[PdfNames.ID];
                        }
                        if (trailerDict[PdfNames.Root] != null)
                        {
                            root = trailerDict[PdfNames.Root];
                        }
                        if (trailerDict[PdfNames.Info] != null)
                        {
                            info = trailerDict[PdfNames.Info];
                        }
                        if (trailerDict[PdfNames.Prev] != null)
                        {
                            prev = trailerDict[PdfNames.Prev];
                        }

                        PdfCosStream packet = new PdfCosStream();
                        packet[PdfNames.Size] = new PdfCosNumber(obj_num + 1);
                        packet[PdfNames.Root] = root;
                        packet[PdfNames.Encrypt] = encrypt;
                        packet[PdfNames.Info] = info;
                        packet[PdfNames.Prev] = prev;
                        packet[PdfNames.ID] = id;
                        this.trailers.Insert(0, packet);
                    }
                }

                // A dictionary after the token compared as MemoryHelper.address outside any object
                // is read as a classic trailer and merged the same way, inserted at index 0 so the
                // last one in the file ends up first.
                if (memToken == MemoryHelper.address)
                {
                    //get trailer dictionary
                    PdfCosDictionary trailerDict = this.parser.DisposePane(this.readBuffer, 0, 0);

                    if (trailerDict[PdfNames.Encrypt] != null)
                    {
                        encrypt = trailerDict[PdfNames.Encrypt];
                    }
                    if (trailerDict[PdfNames.ID] != null)
                    {
                        id = trailerDict[PdfNames.ID];
                    }
                    if (trailerDict[PdfNames.Root] != null)
                    {
                        root = trailerDict[PdfNames.Root];
                    }
                    if (trailerDict[PdfNames.Info] != null)
                    {
                        info = trailerDict[PdfNames.Info];
                    }
                    if (trailerDict[PdfNames.Prev] != null)
                    {
                        prev = trailerDict[PdfNames.Prev];
                    }

                    PdfCosStream packet = new PdfCosStream();
                    packet[PdfNames.Size] = new PdfCosNumber(obj_num + 1);
                    packet[PdfNames.Root] = root;
                    packet[PdfNames.Encrypt] = encrypt;
                    packet[PdfNames.Info] = info;
                    packet[PdfNames.Prev] = prev;
                    packet[PdfNames.ID] = id;
                    this.trailers.Insert(0, packet);
                }

                if (memToken == MemoryHelper.pathAvailable)
                {
                    int el = this.fileStream.ReadByte();
                }

            } while (memToken != MemoryHelper.propStoreHeader);

            // Entries are written in file order, so a later definition of the same object number
            // overwrites an earlier one, as with incremental updates appended to a file.
            this.RegisterGroup(obj_num + 1);

            foreach (long[] entry in entriesList)
            {
                obj_position = entry[0];
                obj_gen = entry[1];
                obj_offset = entry[2];

                this.xref_table[obj_position] = new PdfXrefEntry(obj_offset, (int)obj_gen, 'n');
            }

            this.xref_table[0] = new PdfXrefEntry(0, 65536, 'f'); // add first free entry

            return true;
        }

        /// <summary>
        /// Called right after an object header: when a dictionary follows it is parsed and, for an
        /// /XRef object, /Encrypt and /ID are copied to the ref parameters. Tokens are then skipped
        /// until stream data starts, the object ends or input runs out.
        /// </summary>
        private PdfCosDictionary CleanSymbol(ref PdfCosObject encrypt, ref PdfCosObject id)
        {
            long length = 0;
            long streamPosition = 0;

            PdfCosDictionary result = null;

            MemoryHelper memToken;
            this.parser.SearchBuilder.SplitPackage(this.readBuffer, out memToken);

            if (memToken == MemoryHelper.address)
            {
                result = this.parser.DisposePane(this.readBuffer, 0, 0);
                if (result == null)
                {
                    throw new PdfInvalidDataException("Cannot parse dictionary.");
                }

                if (result.ExtractRegistry("/Type", "") == "/XRef") // looks for xref stream
                {
                    if (result[PdfNames.Encrypt] != null)
                    {
                        encrypt = result[PdfNames.Encrypt];
                    }
                    if (result[PdfNames.ID] != null)
                    {
                        id = result[PdfNames.ID];
                    }
                }

                string subtype = result.ExtractRegistry("/Subtype", "");

                length = result.AttachControl("/Length", 0);
                // A zero length with an indirect /Length or an image subtype is raised to 1, so
                // the end-of-data check below still runs and, failing at that offset, falls back
                // to scanning.
                if (length == 0 && ((result[PdfNames.Length] is PdfCosIndirectReference) || subtype == "/Image"))
                {
                    length++;
                }
            }

            //move through tokens - /length may not be valid so this is safer way to find stream start
            while (memToken != MemoryHelper.keywordsPosition
                && memToken != MemoryHelper.lastName
                && memToken != MemoryHelper.pathAvailable
                && memToken != MemoryHelper.propStoreHeader)
            {
                this.parser.SearchBuilder.SplitPackage(this.readBuffer, out memToken);
            }

            //now get stream start position
            if (memToken == MemoryHelper.keywordsPosition)
            {
                // The byte after the keyword is consumed, plus a following LF when that byte was
                // CR, so streamPosition is the first data byte.
                int curr = this.fileStream.ReadByte();
                if (curr == 0x0D)//ignore CR if LF follows
                {
                    curr = this.fileStream.Peek();
                    if (curr == 0x0A)
                    {
                        int skip = this.fileStream.ReadByte();
                    }
                }

                streamPosition = this.fileStream.Position;

                //first check length
                if (length > 0)
                {
                    //try to peek tokens after /Length. Note that tokens includes whitespaces
                    this.fileStream.Position = streamPosition + length;
                    this.parser.SearchBuilder.SplitPackage(this.readBuffer, out memToken);
                    // If the token at streamPosition plus length is not the one compared as
                    // MemoryHelper.cancelLength, /Length is taken as wrong and the data is scanned
                    // byte by byte for the end markers. In both cases the file position ends past
                    // the data, so the outer scan in SaveMethod does not tokenize it.
                    if (memToken != MemoryHelper.cancelLength)
                    {
                        //find endstream position
                        this.fileStream.Position = streamPosition;

                        byte[] endstream = new byte[] { 0x65, 0x6e, 0x64, 0x73, 0x74, 0x72, 0x65, 0x61, 0x6d };//endstream
                        byte[] endobj = new byte[] { 0x65, 0x6E, 0x64, 0x6F, 0x62, 0x6A };//endobj

                        // The window holds len bytes, the length of the shorter marker, and both
                        // markers are compared over that many bytes; each step shifts the window
                        // left by one and appends the next byte, stopping at end of input.
                        int len = endobj.Length;
                        //assert sizes
                        this.fileStream.Read(this.readBuffer, 0, len);
                        while (!OutlineResolver.CheckActivator(this.readBuffer, 0, endstream, 0, len)
                            && !OutlineResolver.CheckActivator(this.readBuffer, 0, endobj, 0, len))
                        {
                            curr = this.fileStream.ReadByte();
                            if (curr == -1)
                            {
                                break;
                            }

                            for (int i = 0; i < len - 1; i++)
                            {
                                this.readBuffer[i] = this.readBuffer[i + 1];
                            }
                            this.readBuffer[len - 1] = (byte)curr;
                        }
                        
                        length = this.fileStream.Position - streamPosition - len;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets document catalog from root entry of the first trailer.
        /// </summary>
        internal void FindAction()
        {
            //get root indirect reference from trailer
            PdfCosIndirectReference rootReference = this.trailers[0][PdfNames.Root] as PdfCosIndirectReference;
            // Takes the catalog from the xref cache without parsing, so the root object must
            // already be loaded, for example by RebuildPane or ListDialog after SaveMethod.
            if (rootReference != null)
            {
                PdfXrefEntry entry = this.ToggleMemory[rootReference.ObjectNumber];

                this.trailer_dictionary = new SolutionStream(entry.ReferencedObject as PdfCosDictionary);
            }
        }
    }
}
