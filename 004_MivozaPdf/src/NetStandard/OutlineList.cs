/*
 * Reads a PDF file's cross-reference data and object graph from one seekable stream, and pulls out
 * catalog parts, page-tree nodes and single pages on demand. The xref entries live in
 * variableAvailable, indexed by object number. HideDockingPane turns an indirect reference into an
 * object by seeking to the entry's offset or unpacking its object stream, and it caches the result
 * in the entry, so every other method shares that cache. The table is built either by AttachImage,
 * which follows startxref and the /Prev and /XRefStm chain, or by NavigateResource, which rebuilds
 * it by scanning the file. Both paths also fill activeLock with trailers, whose first element the
 * security setup, NavigateAction and LoadDatabase read. BatchBuildComponent must run before the
 * page lookups, because it sets the page count that their range checks use.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Each instance wraps one input stream. Its fields are filled step by step by the loading
    /// methods and are then read back through the internal properties near the end of the class.
    /// </summary>
    internal class OutlineList
    {
        /// <summary>
        /// Wraps the caller's stream. Every seek, read and peek goes through it, and its Length
        /// also caps the object counts that IsValidEntryRange accepts.
        /// </summary>
        private ToolboxDictionary currentAddress;
        /// <summary>
        /// Object parser over the same wrapped stream. Its OpenPane member is the tokenizer used
        /// for xref tables and the recovery scan.
        /// </summary>
        private DatabaseConverter nextLine;
        /// <summary>
        /// Security handler passed to every HideDockingPane call. IncreaseFile and ChangeToolbar
        /// first set it to a DeviceSet, then replace it once an /Encrypt dictionary is found.
        /// </summary>
        private Core.Security.PdfSecurityHandler userDataSet;
        /// <summary>
        /// Three bytes that follow the %PDF- signature, as read by UnregisterRegistry. It stays
        /// null when no signature is found in the first 1024 bytes.
        /// </summary>
        private string messageHeader;
        /// <summary>
        /// Offset named after startxref, as found by AttachImage. The value is -1 when the keyword
        /// is missing from the file's last 4096 bytes.
        /// </summary>
        private long valuesInstance;
        /// <summary>
        /// Set to true by DeploySymbol as soon as a cross-reference stream has been parsed.
        /// </summary>
        private bool syncObjectToken;
        /// <summary>
        /// Trailer objects. The xref-chain path appends them in reading order, so index 0 is the
        /// section named by startxref. The recovery scan inserts each one at index 0, so the last
        /// one found in the file ends up first.
        /// </summary>
        private System.Collections.Generic.List<PdfCosStream> activeLock;
        /// <summary>
        /// Document catalog, which NavigateAction or RebuildImage creates from the /Root object.
        /// Most catalog readers below assume it has already been set.
        /// </summary>
        private ImageTable filterEnabled;
        /// <summary>
        /// Resolved /OCProperties dictionary, set by OrderEmulator. The two fields after it hold
        /// /AcroForm (set by SaveOutline) and /Info (set by LoadDatabase).
        /// </summary>
        private PdfCosDictionary wrapperAvailable;
        private PdfCosDictionary lineLength;
        private PdfCosDictionaryContainer parentManager;
        /// <summary>
        /// Cross-reference entries indexed by object number, where a null slot means no entry was
        /// read for that number. UnregisterSelection only ever grows this array, and each entry
        /// caches its loaded object in ShowControl.
        /// </summary>
        private FunctionDesigner[] variableAvailable;
        /// <summary>
        /// Page-tree objects collected by OrderResource and SearchSymbol. FindPath clears the list
        /// before its second pass.
        /// </summary>
        private System.Collections.Generic.List<PdfCosObject> keywordsSet;
        /// <summary>
        /// Object numbers of leaf pages, in the order the page tree lists them. A page's position
        /// here is its page index, which DeployToolbox relies on.
        /// </summary>
        private System.Collections.Generic.List<long> generatorCollection;
        /// <summary>
        /// Page count taken from the root /Pages /Count by BatchBuildComponent. Until that runs it
        /// is 0, so every page-number range check throws.
        /// </summary>
        private int previousWindow;
        /// <summary>
        /// 1 MiB scratch buffer shared by header reads, tokenizing and object parsing. Values read
        /// into it are only valid until the next read.
        /// </summary>
        private byte[] nameHandle = new byte[1048576];

        /// <summary>
        /// The xref array is left null here, so HideDockingPane and the page methods need
        /// AttachImage or NavigateResource to run first.
        /// </summary>
        internal OutlineList(System.IO.Stream currentAddress)
        {
            this.currentAddress = new ToolboxDictionary(currentAddress);
            nextLine = new DatabaseConverter(this.currentAddress);
            activeLock = new System.Collections.Generic.List<Core.Cos.PdfCosStream>();
            keywordsSet = new System.Collections.Generic.List<Core.Cos.PdfCosObject>();
            generatorCollection = new System.Collections.Generic.List<long>();
        }

        /// <summary>
        /// Sets up decryption with the given password. When the first trailer has an /Encrypt
        /// reference, the dictionary is resolved with the placeholder handler, a handler is built
        /// from it and the first /ID string, and that handler is installed on the parser.
        /// </summary>
        internal void IncreaseFile(string currentAddress)
        {
            // A DeviceSet is used as the handler while the /Encrypt dictionary itself is read. If
            // no encryption entry exists, it stays as the handler for the whole file.
            userDataSet = new DeviceSet();
            DockingPaneInfo encryptPosition = activeLock[0]["/Encrypt"] as DockingPaneInfo;

            if (encryptPosition != null)
            {
                PdfCosDictionaryContainer encrypt = HideDockingPane(encryptPosition, userDataSet) as PdfCosDictionaryContainer;

                if (encrypt != null)
                {
                    // Resolves every indirect value nested inside the encryption dictionary before
                    // it is handed to the security handler.
                    NavigateMenu(encrypt, false);

                    byte[] fileID = null;

                    // The file identifier is optional on this path. Without an /ID array, fileID
                    // stays null and is passed through as null.
                    PdfCosArray IDs = activeLock[0]["/ID"] as PdfCosArray;
                    if (IDs != null)
                    {
                        PdfCosString fID = IDs[0] as PdfCosString;
                        fileID = fID.BinaryValue;
                    }

                    userDataSet = Core.Security.PdfStandardSecurityHandler.SplitQueue(encrypt, fileID, currentAddress);
                    // Later object loads through the parser use this handler. HideDockingPane also
                    // receives it explicitly through the userDataSet field.
                    nextLine.ExtractDomain = userDataSet;
                }
            }
        }

        /// <summary>
        /// Checks a password against the file's encryption data. Mode 1 runs ToggleServer and mode
        /// 2 runs ConnectAssembly on the standard handler, each with the user and owner password
        /// bytes that LoadSolution derives. The result is true when the file has no /Encrypt entry,
        /// or when the mode is any other value.
        /// </summary>
        internal bool ChangeToolbar(string currentAddress, int nextLine)
        {
            bool passwordValid = true;

            userDataSet = new DeviceSet();
            DockingPaneInfo encryptPosition = activeLock[0]["/Encrypt"] as DockingPaneInfo;

            if (encryptPosition != null)
            {
                PdfCosDictionaryContainer encrypt = HideDockingPane(encryptPosition, userDataSet) as PdfCosDictionaryContainer;

                if (encrypt != null)
                {
                    NavigateMenu(encrypt, false);

                    PdfCosArray IDs = activeLock[0]["/ID"] as PdfCosArray;
                    byte[] fileID = (IDs[0] as PdfCosString).BinaryValue;

                    byte[] userPassword;
                    byte[] ownerPassword;

                    byte[] U;
                    byte[] O;
                    byte[] permFlags;

                    // LoadSolution also returns the password bytes and the U, O and permission
                    // arrays through out parameters. Only the two password arrays are used below.
                    userDataSet = Core.Security.PdfStandardSecurityHandler.LoadSolution(
                        encrypt, fileID, currentAddress,
                        out userPassword, out ownerPassword,
                        out U, out O, out permFlags);

                    switch (nextLine)
                    {
                        case 1:
                            passwordValid = (userDataSet as Core.Security.PdfStandardSecurityHandler).ToggleServer(userPassword, ownerPassword);
                            break;
                        case 2:
                            passwordValid = (userDataSet as Core.Security.PdfStandardSecurityHandler).ConnectAssembly(userPassword, ownerPassword);
                            break;
                    }
                }
            }

            return passwordValid;
        }

        /// <summary>
        /// Loads the catalog named by the first trailer's /Root reference and wraps it in an
        /// ImageTable. Both a missing reference and an unresolvable object throw
        /// PdfInvalidDataException.
        /// </summary>
        internal void NavigateAction()
        {
            DockingPaneInfo rootPosition = activeLock[0][PdfNames.Root] as DockingPaneInfo;

            if (rootPosition == null)
                throw new PdfInvalidDataException("Root entry is missing in file trailer.");

            PdfCosDictionaryContainer root = HideDockingPane(rootPosition, userDataSet) as PdfCosDictionaryContainer;
            if (root == null)
                throw new PdfInvalidDataException("Root object is missing in Pdf file.");

            // The new table keeps the root's object number in both SelectDrive and
            // OriginalObjectNumber.
            filterEnabled = new ImageTable(root);
            filterEnabled.SelectDrive = root.SelectDrive;
            filterEnabled.OriginalObjectNumber = root.SelectDrive;
            // Putting the table into the root's xref entry means a later HideDockingPane on the
            // /Root reference returns this same ImageTable, not the plain container.
            variableAvailable[root.SelectDrive].ShowControl = filterEnabled;
        }


        /// <summary>
        /// Resolves the catalog's optional-content dictionary and, inside it, the D dictionary and
        /// its ON, OFF and Locked arrays. Each level may be stored directly or through a reference,
        /// so each lookup tries the direct type first and then resolves the reference.
        /// </summary>
        internal void OrderEmulator()
        {
            wrapperAvailable = filterEnabled[PdfNames.OCProperties] as PdfCosDictionary;
            if (wrapperAvailable == null)
            {
                DockingPaneInfo ocProperties = filterEnabled[PdfNames.OCProperties] as DockingPaneInfo;
                if (ocProperties != null)
                    wrapperAvailable = HideDockingPane(ocProperties, userDataSet) as PdfCosDictionary;
            }

            if (wrapperAvailable != null)
            {
                PdfCosDictionary bCA = wrapperAvailable[PdfNames.D] as PdfCosDictionary;
                if (bCA == null)
                {
                    DockingPaneInfo d = wrapperAvailable[PdfNames.D] as DockingPaneInfo;
                    if (d != null)
                    {
                        bCA = HideDockingPane(d, userDataSet) as PdfCosDictionary;
                        if (bCA != null)
                            wrapperAvailable[PdfNames.D] = bCA;
                    }
                }

                if (bCA != null)
                {
                    PdfCosArray on = bCA[PdfNames.ON] as PdfCosArray;
                    if (on == null)
                    {
                        DockingPaneInfo ocgon = bCA[PdfNames.ON] as DockingPaneInfo;
                        if (ocgon != null)
                        {
                            on = HideDockingPane(ocgon, userDataSet) as PdfCosArray;
                            if (on != null)
                                bCA[PdfNames.ON] = on;
                        }
                    }

                    PdfCosArray off = bCA[PdfNames.OFF] as PdfCosArray;
                    if (off == null)
                    {
                        DockingPaneInfo ocgoff = bCA[PdfNames.OFF] as DockingPaneInfo;
                        if (ocgoff != null)
                        {
                            off = HideDockingPane(ocgoff, userDataSet) as PdfCosArray;
                            if (off != null)
                                bCA[PdfNames.OFF] = off;
                        }
                    }

                    PdfCosArray locked = bCA[PdfNames.Locked] as PdfCosArray;
                    if (locked == null)
                    {
                        DockingPaneInfo ocglocked = bCA[PdfNames.Locked] as DockingPaneInfo;
                        if (ocglocked != null)
                        {
                            locked = HideDockingPane(ocglocked, userDataSet) as PdfCosArray;
                            if (locked != null)
                                bCA[PdfNames.Locked] = locked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves /AcroForm, then its /DR dictionary and that dictionary's /Font entry, and
        /// deep-resolves every font. A missing level stops the walk without an error.
        /// </summary>
        internal void SaveOutline()
        {
            lineLength = filterEnabled[PdfNames.AcroForm] as PdfCosDictionary;
            if (lineLength == null)
            {
                DockingPaneInfo acroform = filterEnabled[PdfNames.AcroForm] as DockingPaneInfo;
                if (acroform != null)
                    lineLength = HideDockingPane(acroform, userDataSet) as PdfCosDictionary;
            }

            if (lineLength != null)
            {
                PdfCosDictionary dr = lineLength[PdfNames.DR] as PdfCosDictionary;
                if (dr == null)
                {
                    DockingPaneInfo drPosition = lineLength[PdfNames.DR] as DockingPaneInfo;
                    if (drPosition != null)
                    {
                        dr = HideDockingPane(drPosition, userDataSet) as PdfCosDictionary;
                        if (dr != null)
                            lineLength[PdfNames.DR] = dr;
                    }
                }

                if (dr != null)
                {
                    PdfCosDictionary font = dr[PdfNames.Font] as PdfCosDictionary;
                    if (font == null)
                    {
                        DockingPaneInfo fontPosition = dr[PdfNames.Font] as DockingPaneInfo;
                        if (fontPosition != null)
                        {
                            font = HideDockingPane(fontPosition, userDataSet) as PdfCosDictionary;
                            if (font != null)
                                dr[PdfNames.Font] = font;
                        }
                    }

                    // The false flag makes NavigateMenu only resolve references, without the
                    // SelectDrive and ViewMemory reset that the true flag adds.
                    if (font != null)
                        NavigateMenu(font, false);
                }
            }
        }

        /// <summary>
        /// Resolves the first trailer's /Info reference into parentManager. A direct or missing
        /// /Info entry leaves the field unchanged.
        /// </summary>
        internal void LoadDatabase()
        {
            DockingPaneInfo infoPosition = activeLock[0][PdfNames.Info] as DockingPaneInfo;
            if (infoPosition != null)
                parentManager = HideDockingPane(infoPosition, userDataSet) as PdfCosDictionaryContainer;
        }

        /// <summary>
        /// Runs the page tree in two passes: OrderResource first resolves intermediate nodes, then
        /// SearchSymbol walks the tree again to list leaf pages and prune dead kids.
        /// </summary>
        internal void FindPath()
        {
            // The direct cast only succeeds once BatchBuildComponent has replaced the /Pages
            // reference in the catalog with the resolved node.
            PdfCosDictionary pages = filterEnabled[PdfNames.Pages] as PdfCosDictionary;

            OrderResource(pages);

            // The first pass also adds kids to keywordsSet, so the list is emptied before
            // SearchSymbol adds leaf pages.
            keywordsSet.Clear();
            SearchSymbol(pages);
        }

        /// <summary>
        /// Resolves the catalog's /Pages reference, stores the node back into the catalog and reads
        /// the page count from its /Count. The entry must be an indirect reference; a direct /Pages
        /// dictionary is rejected by the first check.
        /// </summary>
        internal PdfCosDictionary BatchBuildComponent()
        {
            DockingPaneInfo pagesPosition = filterEnabled[PdfNames.Pages] as DockingPaneInfo;
            if (pagesPosition == null)
                throw new PdfInvalidDataException("Pages entry is missing in document catalog.");

            PdfCosDictionaryContainer pages = null;
            PdfCosObject temp = HideDockingPane(pagesPosition, userDataSet);
            // Only a plain dictionary or a container of type Cos is accepted as the page-tree
            // root. Anything else, or a failed resolution, throws.
            if (temp == null || (temp.Type != PdfCosObjectType.Dictionary && temp.Type != PdfCosObjectType.Cos))
                throw new PdfInvalidDataException("Pages object is missing in Pdf file.");

            // A plain dictionary gets wrapped in a container carrying the referenced object
            // number, so later code can read OriginalObjectNumber from the root as from any other
            // node.
            if (temp.Type == PdfCosObjectType.Dictionary)
            {
                pages = new PdfCosDictionaryContainer(temp as PdfCosDictionary);
                pages.SelectDrive = pagesPosition.ConnectAssembly;
                pages.OriginalObjectNumber = pagesPosition.ConnectAssembly;
            }
            else
                pages = temp as PdfCosDictionaryContainer;

            filterEnabled[PdfNames.Pages] = pages;

            // A /Count stored as a reference is replaced by its resolved value, so AttachControl
            // below can read it as a number.
            if (pages[PdfNames.Count] != null && pages[PdfNames.Count].Type == PdfCosObjectType.IndirectReference)
            {
                PdfCosObject pCount = HideDockingPane(pages[PdfNames.Count] as DockingPaneInfo, userDataSet);
                pages[PdfNames.Count] = pCount;
            }

            // A missing or non-numeric /Count gives 0 pages, and every page-index check then
            // rejects all input.
            previousWindow = pages.AttachControl("/Count", 0);
            return pages;
        }

        /// <summary>
        /// First page-tree pass. It uses /Count to tell leaf groups from deeper nodes. When the
        /// number of kids equals the node's /Count, every kid is taken to be a page and is added to
        /// keywordsSet without being resolved. Otherwise each referenced kid is resolved, stored in
        /// place and walked.
        /// </summary>
        private void OrderResource(PdfCosDictionary currentAddress)
        {
            // Setting /Visited before descending makes a node reached again through its own
            // descendants return at once, so a cyclic tree cannot recurse without end.
            if (currentAddress["/Visited"] != null)
                return;

            currentAddress["/Visited"] = PdfCosNull.Instance;

            PdfCosArray kids = currentAddress[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                DockingPaneInfo kidsPosition = currentAddress[PdfNames.Kids] as DockingPaneInfo;
                if (kidsPosition != null)
                    kids = HideDockingPane(kidsPosition, userDataSet) as PdfCosArray;
            }

            // With a /Pages node of 3 kids and /Count 3, the else branch runs. With 2 kids and
            // /Count 5, at least one kid holds more pages, so the loop recurses. A missing /Count
            // reads as 0.
            int count = currentAddress.AttachControl("/Count", 0);

            if (kids != null)
            {
                if (kids.Length != count)
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        DockingPaneInfo kidPosition = kids[i] as DockingPaneInfo;
                        if (kidPosition != null)
                        {
                            PdfCosObject kid = HideDockingPane(kidPosition, userDataSet);
                            if (kid != null)
                            {
                                kids[i] = kid;
                                // The resolved kid is cast to a container. A resolved object of
                                // another type reaches the recursive call as null.
                                OrderResource(kid as PdfCosDictionaryContainer);
                            }
                        }
                    }
                    kids.ViewMemory = false;
                }
                else
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        keywordsSet.Add(kids[i]);
                    }
                }
            }

            currentAddress.NavigateMenu("/Visited");
            currentAddress.ViewMemory = false;
        }

        /// <summary>
        /// Second page-tree pass. Leaf nodes, meaning those without /Kids, are appended to
        /// keywordsSet and their object numbers to generatorCollection in tree order. That order
        /// becomes page order.
        /// </summary>
        private void SearchSymbol(PdfCosDictionary currentAddress)
        {
            if (currentAddress["/Visited"] != null)
                return;

            currentAddress["/Visited"] = PdfCosNull.Instance;

            PdfCosArray kids = currentAddress[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                DockingPaneInfo kidsPosition = currentAddress[PdfNames.Kids] as DockingPaneInfo;
                if (kidsPosition != null)
                    kids = HideDockingPane(kidsPosition, userDataSet) as PdfCosArray;
            }

            // The parent reference is replaced by the resolved node, so the upward /Count walk
            // below and the inheritance walks in ReplaceActivity can follow /Parent as a
            // dictionary.
            DockingPaneInfo parentPosition = currentAddress[PdfNames.Parent] as DockingPaneInfo;
            if (parentPosition != null)
                currentAddress[PdfNames.Parent] = HideDockingPane(parentPosition, userDataSet);

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        DockingPaneInfo kidPosition = kids[i] as DockingPaneInfo;
                        if (kidPosition != null)
                            kid = HideDockingPane(kidPosition, userDataSet) as PdfCosDictionary;
                    }

                    // A kid that resolves to a dictionary replaces its reference in the array and
                    // is walked depth-first, which keeps the leaf order equal to the page order.
                    if (kid != null)
                    {
                        kids[i] = kid;
                        SearchSymbol(kid as PdfCosDictionaryContainer);
                    }
                    else
                    {
                        // A kid that cannot be resolved is removed. Stepping i back makes the next
                        // pass look at the element that moved into this slot.
                        kids.RemoveAt(i);
                        i--;

                        // Walks from this node up the /Parent chain and lowers each non-zero
                        // /Count by one, keeping the counts in line with the removed kid. For
                        // example, a node with /Count 4 under a root with /Count 10 leaves them at
                        // 3 and 9.
                        PdfCosDictionary current = currentAddress;
                        PdfCosDictionary parent = currentAddress;
                        while (current != null)
                        {
                            int pCount = current.AttachControl(PdfNames.Count, 0);
                            if (pCount != 0)
                            {
                                pCount--;
                                current[PdfNames.Count] = new PdfCosNumber(pCount);
                            }
                            parent = current[PdfNames.Parent] as PdfCosDictionary;
                            if (parent == null)
                            {
                                DockingPaneInfo parentPos = current[PdfNames.Parent] as DockingPaneInfo;
                                if (parentPos != null)
                                    parent = HideDockingPane(parentPos, userDataSet) as PdfCosDictionary;
                            }
                            current = parent;
                        }
                    }
                }
                kids.ViewMemory = false;
            }
            else
            {
                // The cast assumes every leaf was wrapped as a container when it was resolved,
                // because OriginalObjectNumber is only on the container.
                keywordsSet.Add(currentAddress);
                generatorCollection.Add((currentAddress as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            currentAddress.NavigateMenu("/Visited");
            currentAddress.ViewMemory = false;
        }

        /// <summary>
        /// Lists page object numbers starting from the catalog's /Pages node, without the pruning
        /// that SearchSymbol does at the top level.
        /// </summary>
        internal void ListForm()
        {
            PdfCosDictionary pages = filterEnabled[PdfNames.Pages] as PdfCosDictionary;

            ListForm(pages);
        }

        /// <summary>
        /// Walks the top node's kids itself, but hands each resolved kid to SearchSymbol. Nodes
        /// below the top therefore get SearchSymbol's full treatment, including keywordsSet entries
        /// and the removal of unresolvable kids. A kid that cannot be resolved at this level is
        /// simply skipped.
        /// </summary>
        private void ListForm(PdfCosDictionary currentAddress)
        {
            if (currentAddress["/Visited"] != null)
                return;

            currentAddress["/Visited"] = PdfCosNull.Instance;

            PdfCosArray kids = currentAddress[PdfNames.Kids] as PdfCosArray;
            if (kids == null)
            {
                DockingPaneInfo kidsPosition = currentAddress[PdfNames.Kids] as DockingPaneInfo;
                if (kidsPosition != null)
                    kids = HideDockingPane(kidsPosition, userDataSet) as PdfCosArray;
            }

            if (kids != null)
            {
                for (int i = 0; i < kids.Length; i++)
                {
                    PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        DockingPaneInfo kidPosition = kids[i] as DockingPaneInfo;
                        if (kidPosition != null)
                            kid = HideDockingPane(kidPosition, userDataSet) as PdfCosDictionary;
                    }

                    if (kid != null)
                    {
                        kids[i] = kid;
                        SearchSymbol(kid as PdfCosDictionaryContainer);
                    }
                }
                kids.ViewMemory = false;
            }
            else
            {
                // A top node without /Kids is itself a single page, so only its number is
                // recorded.
                generatorCollection.Add((currentAddress as PdfCosDictionaryContainer).OriginalObjectNumber);
            }

            currentAddress.NavigateMenu("/Visited");
            currentAddress.ViewMemory = false;
        }

        /// <summary>
        /// Loads every xref entry that has no cached object yet, choosing the loader by the entry's
        /// type character. Entries already loaded, including those filled as a side effect of an
        /// earlier object-stream load in this loop, are skipped.
        /// </summary>
        internal void RebuildProcess()
        {
            for (int i = 0; i < variableAvailable.Length; i++)
            {
                if (variableAvailable[i] != null)
                {
                    if (variableAvailable[i].ShowControl == null)
                    {
                        switch (variableAvailable[i].DeployContext)
                        {
                            case 'n':
                                // For an 'n' entry, the stored offset is where the object starts
                                // in the file, so the parser reads it from there into the scratch
                                // buffer.
                                long streamPos = currentAddress.Seek(variableAvailable[i].OpenPane, System.IO.SeekOrigin.Begin);
                                variableAvailable[i].ShowControl = nextLine.DeployFunction(nameHandle);
                                PdfCosStream stream = variableAvailable[i].ShowControl as PdfCosStream;

                                if (stream != null)
                                {
                                    // A stream whose data has not been read yet and whose /Length
                                    // is a reference gets that length resolved first. The length
                                    // load moves the file position, so the code seeks back to the
                                    // data offset before reading.
                                    if (stream.SaveCommand > 0 && stream.InternalStream == null)
                                    {
                                        DockingPaneInfo streamLengthPosition = stream[PdfNames.Length] as DockingPaneInfo;
                                        if (streamLengthPosition != null)
                                        {
                                            PdfCosNumber streamLength = HideDockingPane(streamLengthPosition, userDataSet) as PdfCosNumber;
                                            if (streamLength != null)
                                            {
                                                streamPos = currentAddress.Seek(stream.SaveCommand, System.IO.SeekOrigin.Begin);
                                                stream.InternalStream = nextLine.DeleteSolution((int)streamLength.Value, (int)stream.SelectDrive, (int)stream.SplitQueue, userDataSet, nameHandle);
                                            }
                                            else
                                            {
                                                // When the length reference does not resolve to a
                                                // number, the byte count is estimated as Width ×
                                                // Height × 3. For example, Width 100 and Height 50
                                                // read 15000 bytes. Missing dimensions read as 0,
                                                // which gives a length of 0.
                                                int width = stream.AttachControl(PdfNames.Width, 0);
                                                int height = stream.AttachControl(PdfNames.Height, 0);
                                                streamLength = new PdfCosNumber(width * height * 3);
                                                if (streamLength != null)
                                                {
                                                    streamPos = currentAddress.Seek(stream.SaveCommand, System.IO.SeekOrigin.Begin);
                                                    stream.InternalStream = nextLine.DeleteSolution((int)streamLength.Value, (int)stream.SelectDrive, (int)stream.SplitQueue, userDataSet, nameHandle);
                                                }
                                            }
                                        }
                                    }
                                }

                                break;

                            // An 'o' entry stores the number of the object stream that holds it.
                            // Loading that stream with generation 0 and unpacking it fills every
                            // entry stored in that stream.
                            case 'o':
                                DockingPaneInfo streamPosition = new DockingPaneInfo((int)variableAvailable[i].OpenPane, 0);
                                PdfCosStream objStream = HideDockingPane(streamPosition, userDataSet) as PdfCosStream;
                                JoinDrive(objStream, i);
                                break;

                            // Free entries are cached as the null object, so they are not loaded
                            // again.
                            case 'f':
                                variableAvailable[i].ShowControl = PdfCosNull.Instance;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds a catalog entry by key, falling back to the /Names dictionary when the catalog has
        /// none. The value is resolved, written back into the dictionary where it was found, and
        /// deep-resolved when it is a dictionary, container or array.
        /// </summary>
        internal void CopyAssembly(string currentAddress)
        {
            PdfCosDictionary current = filterEnabled;
            PdfCosObject obj = current[currentAddress];

            if (obj == null)
            {
                PdfCosDictionary names = current[PdfNames.Names] as PdfCosDictionary;
                if (names == null)
                {
                    // The /Names reference is read from the catalog field itself. Its resolved
                    // dictionary is stored back, so later name lookups get the direct object.
                    DockingPaneInfo namesPosition = filterEnabled[PdfNames.Names] as DockingPaneInfo;
                    if (namesPosition != null)
                    {
                        names = HideDockingPane(namesPosition, userDataSet) as PdfCosDictionary;

                        if (names != null)
                            filterEnabled[PdfNames.Names] = names;
                    }
                }

                if (names != null)
                {
                    current = names;
                    obj = current[currentAddress];
                }
            }

            if (obj != null)
            {
                if (obj.Type == PdfCosObjectType.IndirectReference)
                {
                    obj = HideDockingPane(obj as DockingPaneInfo, userDataSet);
                }
            }

            if (obj != null)
            {
                // Writing back puts the resolved object in place of the reference. When the key
                // exists in neither dictionary, nothing is written.
                current[currentAddress] = obj;

                if (obj.Type == PdfCosObjectType.Cos || obj.Type == PdfCosObjectType.Dictionary || obj.Type == PdfCosObjectType.Array)
                    NavigateMenu(obj, false);
            }
        }

        /// <summary>
        /// Runs the first page-tree pass, then resolves the catalog's /Outlines and deep-resolves
        /// the whole outline tree. The return value is null when there is no outline.
        /// </summary>
        internal PdfCosDictionary UpdateProject()
        {
            OrderResource(filterEnabled[PdfNames.Pages] as PdfCosDictionary);

            PdfCosDictionary outlines = filterEnabled[PdfNames.Outlines] as PdfCosDictionary;
            if (outlines == null)
            {
                DockingPaneInfo outlinesPosition = filterEnabled[PdfNames.Outlines] as DockingPaneInfo;
                if (outlinesPosition != null)
                    outlines = HideDockingPane(outlinesPosition, userDataSet) as PdfCosDictionary;
            }

            // The true flag makes NavigateMenu set SelectDrive to 0 and ViewMemory to true on each
            // container it passes. Page and page-tree nodes reached by reference are left as
            // references and are not walked.
            if (outlines != null)
                NavigateMenu(outlines, true);

            return outlines;
        }

        /// <summary>
        /// Resolves /Names from the catalog, and its /JavaScript name tree, and deep-resolves that
        /// tree with the true flag. UncheckDevice and CloneToolbar below follow the same steps for
        /// /EmbeddedFiles and /Dests.
        /// </summary>
        internal void DeleteFunction()
        {
            PdfCosDictionary names = filterEnabled[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                DockingPaneInfo namesPosition = filterEnabled[PdfNames.Names] as DockingPaneInfo;
                if (namesPosition != null)
                {
                    names = HideDockingPane(namesPosition, userDataSet) as PdfCosDictionary;
                    if (names != null)
                        filterEnabled[PdfNames.Names] = names;
                }
            }

            if (names != null)
            {
                PdfCosDictionary javaScript = names[PdfNames.JavaScript] as PdfCosDictionary;
                if (javaScript == null)
                {
                    DockingPaneInfo jsPosition = names[PdfNames.JavaScript] as DockingPaneInfo;
                    if (jsPosition != null)
                        javaScript = HideDockingPane(jsPosition, userDataSet) as PdfCosDictionary;
                }

                if (javaScript != null)
                {
                    names[PdfNames.JavaScript] = javaScript;
                    NavigateMenu(javaScript, true);
                }
            }
        }

        internal void UncheckDevice()
        {
            PdfCosDictionary names = filterEnabled[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                DockingPaneInfo namesPosition = filterEnabled[PdfNames.Names] as DockingPaneInfo;
                if (namesPosition != null)
                {
                    names = HideDockingPane(namesPosition, userDataSet) as PdfCosDictionary;
                    if (names != null)
                        filterEnabled[PdfNames.Names] = names;
                }
            }

            if (names != null)
            {
                PdfCosDictionary embeddedFiles = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;
                if (embeddedFiles == null)
                {
                    DockingPaneInfo efPosition = names[PdfNames.EmbeddedFiles] as DockingPaneInfo;
                    if (efPosition != null)
                        embeddedFiles = HideDockingPane(efPosition, userDataSet) as PdfCosDictionary;
                }

                if (embeddedFiles != null)
                {
                    names[PdfNames.EmbeddedFiles] = embeddedFiles;
                    NavigateMenu(embeddedFiles, true);
                }
            }
        }

        internal void CloneToolbar()
        {
            PdfCosDictionary names = filterEnabled[PdfNames.Names] as PdfCosDictionary;
            if (names == null)
            {
                DockingPaneInfo namesPosition = filterEnabled[PdfNames.Names] as DockingPaneInfo;

                if (namesPosition != null)
                {
                    names = HideDockingPane(namesPosition, userDataSet) as PdfCosDictionary;
                    if (names != null)
                        filterEnabled[PdfNames.Names] = names;
                }
            }

            if (names != null)
            {
                PdfCosDictionary dest = names[PdfNames.Dests] as PdfCosDictionary;
                if (dest == null)
                {
                    DockingPaneInfo destPosition = names[PdfNames.Dests] as DockingPaneInfo;
                    if (destPosition != null)
                        dest = HideDockingPane(destPosition, userDataSet) as PdfCosDictionary;
                }

                if (dest != null)
                {
                    names[PdfNames.Dests] = dest;
                    NavigateMenu(dest, true);
                }
            }

        }

        /// <summary>
        /// Returns page number currentAddress, counted from 0, with its top-level indirect values
        /// resolved. The two flags choose whether /Annots is deep-resolved and whether /Contents is
        /// rewritten. The lookup goes through NavigateBuilder.
        /// </summary>
        internal PdfCosDictionary DetachConnection(int currentAddress, bool nextLine, bool userDataSet)
        {
            // The valid range is 0 to the /Count read by BatchBuildComponent, minus one. For a
            // 5-page file, 0 to 4 pass and 5 throws.
            if (currentAddress < 0 || currentAddress >= previousWindow)
                throw new ArgumentOutOfRangeException("pageNumber");

            PdfCosDictionary page = NavigateBuilder(currentAddress);

            foreach (string key in page.Keys)
            {
                switch (key)
                {
                    case "/Annots":
                        if (nextLine)
                        {
                            NavigateMenu(page[PdfNames.Annots], false);
                        }
                        break;

                    // When /Contents is a reference that resolves to a Cos object, the cached copy
                    // is dropped so the next resolution reads it from the file again. The page
                    // then gets a one-element array holding the original reference.
                    case "/Contents":
                        if (userDataSet)
                        {
                            PdfCosObject obj = page[PdfNames.Contents];
                            if (obj.Type == PdfCosObjectType.IndirectReference)
                            {
                                DockingPaneInfo info = obj as DockingPaneInfo;
                                long objNumber = info.ConnectAssembly;
                                obj = HideDockingPane(info, this.userDataSet);
                                if (obj.Type == PdfCosObjectType.Cos)
                                {
                                    variableAvailable[objNumber].ShowControl = null;

                                    var newContents = new PdfCosArray();
                                    newContents.Add(info);
                                    page[PdfNames.Contents] = newContents;
                                }
                            }
                        }
                        break;

                    // /Resources is resolved one level, and so are its Font, XObject, ColorSpace,
                    // Pattern, Shading and Properties entries. The values inside those
                    // sub-dictionaries stay references.
                    case "/Resources":
                        PdfCosObject resources = page[PdfNames.Resources];
                        if (resources.Type == PdfCosObjectType.IndirectReference)
                            resources = HideDockingPane(resources as DockingPaneInfo, this.userDataSet);

                        // A resources reference that does not resolve skips the rest of this key's
                        // handling and leaves the page entry as it was.
                        if (resources == null)
                            continue;

                        page[PdfNames.Resources] = resources;
                        PdfCosDictionary resourcesDictionary = resources as PdfCosDictionary;

                        DockingPaneInfo fontsPosition = resourcesDictionary[PdfNames.Font] as DockingPaneInfo;
                        if (fontsPosition != null)
                            resourcesDictionary[PdfNames.Font] = HideDockingPane(fontsPosition, this.userDataSet);

                        DockingPaneInfo xobjectsPosition = resourcesDictionary[PdfNames.XObject] as DockingPaneInfo;
                        if (xobjectsPosition != null)
                            resourcesDictionary[PdfNames.XObject] = HideDockingPane(xobjectsPosition, this.userDataSet);

                        DockingPaneInfo csPosition = resourcesDictionary[PdfNames.ColorSpace] as DockingPaneInfo;
                        if (csPosition != null)
                            resourcesDictionary[PdfNames.ColorSpace] = HideDockingPane(csPosition, this.userDataSet);

                        DockingPaneInfo pattemPosition = resourcesDictionary[PdfNames.Pattern] as DockingPaneInfo;
                        if (pattemPosition != null)
                            resourcesDictionary[PdfNames.Pattern] = HideDockingPane(pattemPosition, this.userDataSet);

                        DockingPaneInfo shadingsPosition = resourcesDictionary[PdfNames.Shading] as DockingPaneInfo;
                        if (shadingsPosition != null)
                            resourcesDictionary[PdfNames.Shading] = HideDockingPane(shadingsPosition, this.userDataSet);

                        DockingPaneInfo propertyPosition = resourcesDictionary[PdfNames.Properties] as DockingPaneInfo;
                        if (propertyPosition != null)
                            resourcesDictionary[PdfNames.Properties] = HideDockingPane(propertyPosition, this.userDataSet);

                        resourcesDictionary.ViewMemory = false;
                        break;

                    // Any other key, /Parent included, gets a referenced value resolved and stored
                    // directly. Values nested deeper are not touched.
                    default:
                        PdfCosObject item = page[key];
                        if (item.Type == PdfCosObjectType.IndirectReference)
                        {
                            item = HideDockingPane(item as DockingPaneInfo, this.userDataSet);
                            page[key] = item;
                        }
                        break;
                }
            }

            page.ViewMemory = false;
            return page;
        }

        /// <summary>
        /// Returns a page with its inheritable entries filled in from ancestors: Resources, the
        /// five boxes and Rotate. With nextLine set, the page is also passed through
        /// ProcessDictionary.SaveReference and deep-resolved, and its /Annots array is rebuilt.
        /// </summary>
        internal PdfCosDictionary FreeDisk(int currentAddress, bool nextLine, bool userDataSet)
        {
            if (currentAddress < 0 || currentAddress >= previousWindow)
                throw new ArgumentOutOfRangeException("pageNumber");

            // The current xref array is saved here and put back at the end, so objects cached into
            // a replacement array during this call do not stay in the shared table.
            FunctionDesigner[] variableAvailable = this.variableAvailable;

            // With nextLine set and userDataSet clear, each entry is rebuilt as a new
            // FunctionDesigner from the old one. Caching done during this call then lands in the
            // new entries, which are dropped when the saved array is restored.
            if (nextLine && !userDataSet)
            {
                FunctionDesigner[] newList = new FunctionDesigner[this.variableAvailable.Length];
                for (int i = 0; i < newList.Length; i++)
                {
                    if (this.variableAvailable[i] != null)
                        newList[i] = new FunctionDesigner(this.variableAvailable[i]);
                }
                this.variableAvailable = newList;
            }

            PdfCosDictionary page = NavigateBuilder(currentAddress);

            // Resources are inherited before the optional deep resolve, so the inherited
            // dictionary is included in that walk.
            HideNode(page);

            if (nextLine)
            {
                long pageNumber = (page as PdfCosDictionaryContainer).OriginalObjectNumber;

                // The object number is read before SaveReference and set on the returned page, so
                // the result still reports the source page's number.
                page = ProcessDictionary.SaveReference(page);

                (page as PdfCosDictionaryContainer).OriginalObjectNumber = pageNumber;
                NavigateMenu(page, true);

                // The annotation array is replaced by a new array holding the same elements.
                PdfCosArray annots = page[PdfNames.Annots] as PdfCosArray;
                if (annots != null)
                {
                    PdfCosArray newAnnots = new PdfCosArray();
                    for (int i = 0; i < annots.Length; i++)
                    {
                        newAnnots.Add(annots[i]);
                    }
                    page[PdfNames.Annots] = newAnnots;
                }
            }

            // Each missing box is looked up through the /Parent chain, and so is Rotate below.
            // Entries present on the page are kept.
            ReplaceActivity(page, PdfNames.MediaBox);
            ReplaceActivity(page, PdfNames.CropBox);
            ReplaceActivity(page, PdfNames.TrimBox);
            ReplaceActivity(page, PdfNames.BleedBox);
            ReplaceActivity(page, PdfNames.ArtBox);

            AddPath(page);

            this.variableAvailable = variableAvailable;

            return page;
        }

        /// <summary>
        /// Fills a missing array entry such as /MediaBox from the nearest ancestor that has it.
        /// When /Parent is a reference, the first loop walks references through the xref cache.
        /// When /Parent is already a resolved dictionary, the second loop walks dictionaries. A
        /// page's /Parent is one or the other, so only one loop does any work. Example: a page
        /// without /CropBox under a node with [0 0 612 792] gets that array.
        /// </summary>
        private void ReplaceActivity(PdfCosDictionary currentAddress, PdfCosName nextLine)
        {
            if (currentAddress[nextLine] == null)
            {
                PdfCosArray res = null;

                if (currentAddress[PdfNames.Parent] != null)
                {
                    DockingPaneInfo info = currentAddress[PdfNames.Parent] as DockingPaneInfo;

                    // This walk reads only objects that are already in the xref cache. An ancestor
                    // that is not loaded yet, or has no entry, ends the search.
                    while (info != null)
                    {
                        FunctionDesigner designer = ToggleServer[info.ConnectAssembly];

                        if (designer == null)
                            break;

                        PdfCosDictionary dictionary = designer.ShowControl as PdfCosDictionary;

                        if (dictionary == null)
                            break;

                        res = dictionary[nextLine] as PdfCosArray;
                        if (res != null)
                            break;

                        info = dictionary[PdfNames.Parent] as DockingPaneInfo;
                    }

                    PdfCosDictionary parent = currentAddress[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        res = parent[nextLine] as PdfCosArray;

                        if (res == null)
                        {
                            DockingPaneInfo valueInfo = parent[nextLine] as DockingPaneInfo;
                            if (valueInfo != null)
                            {
                                FunctionDesigner designer = ToggleServer[valueInfo.ConnectAssembly];
                                if (designer == null)
                                    break;
                                // In the dictionary walk, a referenced array value is loaded
                                // through HideDockingPane and cached in its entry when it is not
                                // cached yet.
                                if (designer.ShowControl == null)
                                    designer.ShowControl = HideDockingPane(valueInfo, userDataSet) as PdfCosArray;
                                res = designer.ShowControl as PdfCosArray;
                            }
                        }

                        if (res != null)
                            break;

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (res != null)
                    currentAddress[nextLine] = res;
            }
        }

        /// <summary>
        /// Same inheritance lookup as ReplaceActivity, for the numeric /Rotate entry. A page with
        /// its own /Rotate is left as it is.
        /// </summary>
        private void AddPath(PdfCosDictionary currentAddress)
        {
            if (currentAddress[PdfNames.Rotate] == null)
            {
                PdfCosNumber res = null;

                if (currentAddress[PdfNames.Parent] != null)
                {
                    DockingPaneInfo info = currentAddress[PdfNames.Parent] as DockingPaneInfo;

                    while (info != null)
                    {
                        FunctionDesigner designer = ToggleServer[info.ConnectAssembly];

                        if (designer == null)
                            break;

                        PdfCosDictionary dictionary = designer.ShowControl as PdfCosDictionary;

                        if (dictionary == null)
                            break;

                        res = dictionary[PdfNames.Rotate] as PdfCosNumber;
                        if (res != null)
                            break;

                        info = dictionary[PdfNames.Parent] as DockingPaneInfo;
                    }

                    PdfCosDictionary parent = currentAddress[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        res = parent[PdfNames.Rotate] as PdfCosNumber;

                        if (res == null)
                        {
                            DockingPaneInfo valueInfo = parent[PdfNames.Rotate] as DockingPaneInfo;
                            if (valueInfo != null)
                            {
                                FunctionDesigner designer = ToggleServer[valueInfo.ConnectAssembly];
                                if (designer == null)
                                    break;
                                if (designer.ShowControl == null)
                                    designer.ShowControl = HideDockingPane(valueInfo, userDataSet) as PdfCosNumber;
                                res = designer.ShowControl as PdfCosNumber;
                            }
                        }

                        if (res != null)
                            break;

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (res != null)
                    currentAddress[PdfNames.Rotate] = res;
            }
        }

        /// <summary>
        /// Same inheritance lookup for /Resources. In the dictionary walk, a parent's /Resources is
        /// only used when it is stored directly, because referenced values are not resolved there.
        /// </summary>
        private void HideNode(PdfCosDictionary currentAddress)
        {
            if (currentAddress[PdfNames.Resources] == null)
            {
                PdfCosDictionary res = null;

                if (currentAddress[PdfNames.Parent] != null)
                {
                    DockingPaneInfo info = currentAddress[PdfNames.Parent] as DockingPaneInfo;

                    while (info != null)
                    {
                        FunctionDesigner designer = ToggleServer[info.ConnectAssembly];

                        if (designer == null)
                            break;

                        PdfCosDictionary dictionary = designer.ShowControl as PdfCosDictionary;

                        if (dictionary == null)
                            break;

                        res = dictionary[PdfNames.Resources] as PdfCosDictionary;
                        if (res != null)
                            break;

                        info = dictionary[PdfNames.Parent] as DockingPaneInfo;
                    }

                    PdfCosDictionary parent = currentAddress[PdfNames.Parent] as PdfCosDictionary;
                    while (parent != null)
                    {
                        res = parent[PdfNames.Resources] as PdfCosDictionary;
                        if (res != null)
                            break;

                        parent = parent[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (res != null)
                    currentAddress[PdfNames.Resources] = res;
            }
        }

        /// <summary>
        /// Builds a reduced page dictionary holding MediaBox, CropBox, Rotate, Contents, Resources
        /// and Group from the given page. Only the two boxes are inherited from ancestors before
        /// the copy; Rotate and Resources are copied only as found on the page.
        /// </summary>
        internal PdfCosDictionary RemoveServer(int currentAddress)
        {
            if (currentAddress < 0 || currentAddress >= previousWindow)
                throw new ArgumentOutOfRangeException("pageNumber");

            var pageDict = NavigateBuilder(currentAddress);

            ReplaceActivity(pageDict, PdfNames.MediaBox);
            ReplaceActivity(pageDict, PdfNames.CropBox);

            // The new dictionary has no /Parent. The box lookups after the deep resolve therefore
            // find no ancestors and only keep what was copied.
            var resPage = new PdfCosDictionary();
            resPage[PdfNames.MediaBox] = pageDict[PdfNames.MediaBox];
            resPage[PdfNames.CropBox] = pageDict[PdfNames.CropBox];
            resPage[PdfNames.Rotate] = pageDict[PdfNames.Rotate];
            resPage[PdfNames.Contents] = pageDict[PdfNames.Contents];
            resPage[PdfNames.Resources] = pageDict[PdfNames.Resources];
            resPage[PdfNames.Group] = pageDict[PdfNames.Group];

            // Deep-resolves the copied entries with the true flag, so the contents and resources
            // reached from this page are loaded and their containers reset.
            NavigateMenu(resPage, true);

            ReplaceActivity(resPage, PdfNames.MediaBox);
            ReplaceActivity(resPage, PdfNames.CropBox);

            return resPage;
        }

        internal DatabaseConverter CheckControl
        {
            get { return nextLine; }
        }

        internal Core.Security.PdfSecurityHandler Deploy
        {
            get { return userDataSet; }
        }

        internal string CheckMenuItem
        {
            get { return messageHeader; }
        }

        internal long BatchBuildSolution
        {
            get { return valuesInstance; }
        }

        internal bool RemoveComponent
        {
            get { return syncObjectToken; }
        }

        internal ImageTable DetachImage
        {
            get { return filterEnabled; }
        }

        internal PdfCosDictionary AllocateFunction
        {
            get { return wrapperAvailable; }
        }

        internal PdfCosDictionary ChangeRegistry
        {
            get { return lineLength; }
        }

        internal PdfCosDictionaryContainer ExitResource
        {
            get { return parentManager; }
        }

        /// <summary>
        /// The live xref array. Callers index it by object number, and FreeDisk may swap it for the
        /// duration of one call.
        /// </summary>
        internal FunctionDesigner[] ToggleServer
        {
            get { return variableAvailable; }
        }

        internal System.Collections.Generic.List<PdfCosObject> ConnectAssembly
        {
            get { return keywordsSet; }
        }

        /// <summary>
        /// Page count read from the root /Count, 0 until BatchBuildComponent runs.
        /// </summary>
        internal int SplitQueue
        {
            get { return previousWindow; }
        }

        /// <summary>
        /// Size of the xref array, which is one more than the highest object number it can hold.
        /// </summary>
        internal long LoadSolution
        {
            get { return variableAvailable.Length; }
        }

        /// <summary>
        /// Reads the cross-reference data the normal way: header, startxref offset, then the
        /// section chain. It returns true only when all of these succeed and every in-use ('n')
        /// entry has an offset inside the file. False means the table should not be trusted.
        /// </summary>
        internal bool AttachImage()
        {
            bool handled = false;

            if (UnregisterRegistry())
            {
                valuesInstance = UnregisterToolbar();

                if (valuesInstance > 0)
                {
                    // ListMethod also fills activeLock and variableAvailable as it goes, so those
                    // fields are changed even when this method returns false.
                    if (ListMethod(nameHandle, valuesInstance))
                    {
                        handled = true;

                        for (int i = 0; i < variableAvailable.Length; i++)
                        {
                            if (variableAvailable[i] != null)
                            {
                                // For a 1000-byte file, an 'n' entry with offset 1200 or -5 makes
                                // the result false. Free and object-stream entries are not
                                // checked.
                                if (variableAvailable[i].DeployContext == 'n')
                                {
                                    if (variableAvailable[i].OpenPane >= 0)
                                    {
                                        if (variableAvailable[i].OpenPane < currentAddress.Length)
                                            continue;
                                    }

                                    handled = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return handled;
        }

        /// <summary>
        /// Uses the file length as an upper bound on object numbers and counts, so a table read
        /// from the file cannot demand more slots than the file has bytes. With a 1000-byte file,
        /// first 10 and count 990 pass; count 991 fails.
        /// </summary>
        private bool IsValidEntryRange(long first, long count)
        {
            return first >= 0 && count >= 0 && first + count <= currentAddress.Length;
        }

        /// <summary>
        /// Grows the xref array to hold currentAddress entries, copying the existing ones. Smaller
        /// requests change nothing: with 10 slots, a request for 8 keeps the array as it is.
        /// </summary>
        private void UnregisterSelection(long currentAddress)
        {
            if (variableAvailable == null)
            {
                variableAvailable = new FunctionDesigner[currentAddress];
            }
            else if (currentAddress > variableAvailable.Length)
            {
                FunctionDesigner[] new_xref = new FunctionDesigner[currentAddress];
                Array.Copy(variableAvailable, 0, new_xref, 0, variableAvailable.Length);
                variableAvailable = new_xref;
            }
        }

        /// <summary>
        /// Searches the first 1024 bytes for the %PDF- signature and, when found, keeps the
        /// following three bytes as the header version, as in a header such as %PDF-1.7. Returns
        /// whether the signature was found.
        /// </summary>
        internal bool UnregisterRegistry()
        {
            bool found = false;

            currentAddress.Seek(0, System.IO.SeekOrigin.Begin);

            // The read may return fewer than 1024 bytes for a short file. Bytes past the count
            // still hold earlier buffer contents.
            int nextAddress = currentAddress.Read(nameHandle, 0, 1024);
            byte[] header = { 0x25, 0x50, 0x44, 0x46, 0x2D };  // means: %PDF-

            int pdfHeaderPos = IconSettings.SaveReference(nameHandle, 0, header);
            if (pdfHeaderPos >= 0)
                messageHeader = RegistryInfo.DeleteSolution.RemoveAddin(nameHandle, pdfHeaderPos + 5, 3);

            found = pdfHeaderPos >= 0;

            return found;
        }

        /// <summary>
        /// Returns the number written after the last startxref keyword, found in the file's final
        /// 4096 bytes, or -1. For a 10000-byte file the read starts at 5904; a file of 4096 bytes
        /// or less is read from the start.
        /// </summary>
        internal long UnregisterToolbar()
        {
            byte[] nextAddress = new byte[4096];
            long value = -1;
            long position = currentAddress.Length < nextAddress.Length
                ? 0
                : currentAddress.Length - nextAddress.Length;

            long seekAct = currentAddress.Seek(position, System.IO.SeekOrigin.Begin);

            int nPos = currentAddress.Read(nextAddress, 0, nextAddress.Length);
            if (nPos > 0)
            {
                byte[] startxref = { 115, 116, 97, 114, 116, 120, 114, 101, 102 };  // means: startxref

                // Scanning backward from the end finds the last occurrence. Files with appended
                // updates have several, and the last one names the newest section.
                for (int i = nPos - startxref.Length; i >= 0; --i)
                {
                    if (IconSettings.LoadAction(nextAddress, i, startxref, 0, startxref.Length))
                    {
                        // Moves past the nine keyword bytes, then past the bytes that
                        // IconSettings.DeleteQueue accepts, then over the ASCII digits 48 to 57.
                        i += 9;
                        while (IconSettings.DeleteQueue(nextAddress[i]) && i < nPos)
                            ++i;

                        int startIndex = i;
                        while (nextAddress[i] >= 48 && nextAddress[i] <= 57 && i < nPos)
                            ++i;

                        // The digit run is handed to HideStream. For the bytes "startxref\n1234",
                        // startIndex points at '1' and four digits give 1234.
                        value = DatabaseHelper.HideStream(nextAddress, startIndex, i - startIndex);

                        break;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Reads the section at offset nextLine, then the sections it links to: /XRefStm first,
        /// then /Prev. Because entries are only stored in empty slots, the newest section, which is
        /// read first, decides each object's entry.
        /// </summary>
        internal bool ListMethod(byte[] currentAddress, long nextLine)
        {
            if (CloneOptions(currentAddress, nextLine))
            {
                // The section just read is the last trailer in activeLock, so the links come from
                // that section's own trailer.
                PdfCosStream xrefStm = activeLock[activeLock.Count - 1];

                long xrefStmValue = (long)xrefStm.GenerateAspect("/XRefStm", -1);
                if (xrefStmValue > 0)
                {
                    if (!ListMethod(currentAddress, xrefStmValue))
                        return false;
                }

                long prevValue = (long)xrefStm.GenerateAspect("/Prev", -1);
                if (prevValue > 0)
                {
                    if (!ListMethod(currentAddress, prevValue))
                        return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Chooses the section parser from the first byte that IconSettings.DeleteQueue does not
        /// accept at the given offset. After the check the stream is moved back one byte so the
        /// parser sees that byte.
        /// </summary>
        internal bool CloneOptions(byte[] currentAddress, long nextLine)
        {
            bool res = false;

            long new_position = this.currentAddress.Seek(nextLine, System.IO.SeekOrigin.Begin);
            int next = this.currentAddress.ReadByte();
            while (IconSettings.DeleteQueue(next))
                next = this.currentAddress.ReadByte();

            long position = this.currentAddress.Seek(-1, System.IO.SeekOrigin.Current);

            if (next == 'x') // xref table
                res = BatchBuildMemory(currentAddress);
            else if (next >= 48 && next <= 57)	// xref stream
                res = DeploySymbol(currentAddress);

            return res;
        }

        /// <summary>
        /// Parses a classic cross-reference table whose keyword starts at the current position. It
        /// then reads subsections, each a start number and a count followed by that many entries of
        /// offset, generation and type. The trailer dictionary after them is parsed and appended to
        /// activeLock.
        /// </summary>
        private bool BatchBuildMemory(byte[] currentAddress)
        {
            byte[] xref = { 120, 114, 101, 102 };               // means: xref
            // The first token is read into the buffer and must match the xref bytes. Otherwise the
            // section is rejected.
            int bytesRead = this.currentAddress.NavigateAction(currentAddress);
            if (IconSettings.SaveReference(currentAddress, 0, xref) == -1)
                return false;

            PdfCosDictionary nextAddress;
            PdfCosStream trailerStream;
            AspectQueue token;

            while (true)
            {
                nextLine.OpenPane.OpenPane();

                int next = this.currentAddress.Peek();

                // A subsection header starts with a digit, so any other byte ends the entry list
                // and leads to the trailer.
                if (next < 48 || next > 57)
                {
                    break;
                }

                bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
                if (token != AspectQueue.currentAddress)
                    return false;
                int start = (int)DatabaseHelper.HideStream(currentAddress, 0, bytesRead);

                bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
                if (token != AspectQueue.currentAddress)
                    return false;
                int xrefItemsCount = (int)DatabaseHelper.HideStream(currentAddress, 0, bytesRead);

                // For example, a header "0 6" in a 1000-byte file passes the check and grows the
                // table to at least 6 slots before any entry is stored.
                if (!IsValidEntryRange(start, xrefItemsCount))
                    return false;

                UnregisterSelection(start + xrefItemsCount);

                for (int i = start; i < start + xrefItemsCount; ++i)
                {
                    bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
                    if (token != AspectQueue.currentAddress)
                        return false;
                    long byteOffset = (long)DatabaseHelper.HideStream(currentAddress, 0, bytesRead);
                    bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
                    if (token != AspectQueue.currentAddress)
                        return false;
                    int generation = (int)DatabaseHelper.HideStream(currentAddress, 0, bytesRead);
                    bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
                    // The type is the first byte of the third token, for example 'n' or 'f'.
                    char type = (char)currentAddress[0];

                    // When the entry being read is numbered 1 and is offset 0, generation 65535,
                    // type 'f', the index is reset to 0. That entry is stored as object 0 and the
                    // following entries are numbered from 1.
                    if (byteOffset == 0 && generation == 65535 && type == 'f' && i == 1)
                        i = 0;

                    // Only empty slots are filled, so an entry already read from a newer section
                    // is kept.
                    if (variableAvailable[i] == null)
                    {
                        variableAvailable[i] = new FunctionDesigner(byteOffset, generation, type);
                    }
                }
            }

            // Two specific tokens must follow the entries before the trailer dictionary. Any other
            // token rejects the section.
            bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
            if (token != AspectQueue.syncObjectToken)
                return false;
            bytesRead = nextLine.OpenPane.DeployFunction(currentAddress, out token);
            if (token != AspectQueue.keywordsHandle)
                return false;

            nextAddress = nextLine.ShowControl(currentAddress, 0, 0);
            if (nextAddress == null)
                return false;

            // The trailer dictionary is turned into a stream object through its RebuildTreeNode
            // method, so xref streams and table trailers share the activeLock list type.
            trailerStream = nextAddress.RebuildTreeNode();
            activeLock.Add(trailerStream);

            return true;
        }

        /// <summary>
        /// Parses a cross-reference stream object at the current position and decodes its entries
        /// into the xref array. /W gives the byte width of the three fields, and /Index gives start
        /// and count pairs. Without /Index, one run from 0 with /Size entries is assumed.
        /// </summary>
        internal bool DeploySymbol(byte[] currentAddress)
        {
            bool done = false;

            PdfCosStream start = nextLine.DeployFunction(currentAddress) as PdfCosStream;

            if (start != null)
            {
                syncObjectToken = true;

                activeLock.Add(start);

                int size = start.AttachControl("/Size", 0);

                // Rejects a /Size or an object number for the stream itself that is larger than
                // the file could hold, before the table is grown.
                if (!IsValidEntryRange(0, size) || !IsValidEntryRange(start.SelectDrive, 1))
                    return false;

                UnregisterSelection(size);
                // The table must also have a slot for the stream's own object number, even when
                // /Size is smaller.
                if (start.SelectDrive >= variableAvailable.Length)
                    UnregisterSelection(start.SelectDrive + 1);

                PdfCosArray W = start["/W"] as PdfCosArray;

                if (W != null)
                {
                    int width1 = W.UnregisterToolbar(0);
                    int width2 = W.UnregisterToolbar(1);
                    int width3 = W.UnregisterToolbar(2);

                    PdfBlockStream blockStream = start.DecodedStream as PdfBlockStream;

                    PdfCosArray index = start["/Index"] as PdfCosArray;

                    // Without /W, done stays false and the section is rejected. With /Index, the
                    // result comes from the last pair.
                    if (index == null)
                    {
                        done = OpenNetwork(blockStream, 0, size, width1, width2, width3);
                    }
                    else
                    {
                        // /Index holds pairs such as [0 5 12 3], which mean objects 0 to 4 and 12
                        // to 14. Each run is read from the decoded data in order.
                        for (int i = 0; i < index.Length; i += 2)
                        {
                            int start1 = index.UnregisterToolbar(i);
                            int size1 = index.UnregisterToolbar(i + 1);

                            if (!IsValidEntryRange(start1, size1))
                                return false;

                            UnregisterSelection((long)start1 + size1);

                            done = OpenNetwork(blockStream, start1, size1, width1, width2, width3);
                        }
                    }
                }
            }
            return done;
        }


        /// <summary>
        /// Decodes userDataSet entries numbered from nextLine. Each field is read big-endian, using
        /// the three widths messageHeader, valuesInstance and syncObjectToken. Example with widths
        /// 1, 2, 1: the bytes 01 00 10 00 give type 1, field2 16 and field3 0, stored as an 'n'
        /// entry at offset 16. The bytes 02 00 05 03 give an 'o' entry for object stream 5, index
        /// 3.
        /// </summary>
        internal bool OpenNetwork(PdfBlockStream currentAddress, int nextLine, int userDataSet, int messageHeader, int valuesInstance, int syncObjectToken)
        {
            int i;
            int field1 = 0, field2 = 0, field3 = 0;
            for (int j = nextLine; j < nextLine + userDataSet; j++)
            {
                field3 = field2 = field1 = 0;
                // The bytes are always consumed, even when the slot is already filled, so the next
                // entry starts at the right place.
                for (i = 0; i < messageHeader; ++i)
                    field1 = (field1 << 8) + currentAddress.ReadByte();

                for (i = 0; i < valuesInstance; ++i)
                    field2 = (field2 << 8) + currentAddress.ReadByte();

                for (i = 0; i < syncObjectToken; ++i)
                    field3 = (field3 << 8) + currentAddress.ReadByte();

                if (variableAvailable[j] == null)
                {
                    // A zero width for the first field means every entry is type 1 ('n'). Values
                    // 1, 2 and 0 map to 'n', 'o' and 'f', and any other value maps to '\0', which
                    // HideDockingPane does not load.
                    char type = (messageHeader != 0) ? ((field1 == 1) ? 'n' : ((field1 == 2) ? 'o' : ((field1 == 0) ? 'f' : '\0'))) : 'n';
                    long field2Value = (valuesInstance != 0) ? field2 : 0;
                    int field3Value = (syncObjectToken != 0) ? field3 : 0;
                    variableAvailable[j] = new FunctionDesigner(field2Value, field3Value, type);
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves an indirect reference to its object through the xref array, loading and caching
        /// it on first use. It returns null when the number is 0, out of range, has no entry, or
        /// has a type other than 'n', 'o' or 'f'. Nested references are not resolved here.
        /// </summary>
        internal Core.Cos.PdfCosObject HideDockingPane(DockingPaneInfo currentAddress, Core.Security.PdfSecurityHandler nextLine)
        {
            PdfCosObject value = null;

            long indirOffset = currentAddress.ConnectAssembly;
            // Object 0 is never resolved, because it is the head of the free list.
            if (indirOffset > 0 && indirOffset < variableAvailable.Length)
            {
                FunctionDesigner xe = variableAvailable[indirOffset];
                if (xe != null)
                {
                    // A cached object is returned at once, so each object is parsed from the file
                    // at most once while its entry keeps it.
                    value = xe.ShowControl;

                    if (value == null)
                    {
                        char type = xe.DeployContext;

                        switch (type)
                        {
                            case 'n':
                                long streamPos = this.currentAddress.Seek(xe.OpenPane, System.IO.SeekOrigin.Begin);
                                value = this.nextLine.DeployFunction(nameHandle);
                                PdfCosStream objStream = value as PdfCosStream;
                                if (objStream != null)
                                {
                                    // When a stream's /Length is itself a reference, that number
                                    // is resolved recursively first. That read moves the file
                                    // position, so the data is read after seeking back to the
                                    // stream's data offset.
                                    if (objStream.SaveCommand > 0 && objStream.InternalStream == null)
                                    {
                                        DockingPaneInfo streamLengthPosition = objStream[PdfNames.Length] as DockingPaneInfo;
                                        if (streamLengthPosition != null)
                                        {
                                            PdfCosNumber streamLength = HideDockingPane(streamLengthPosition, nextLine) as PdfCosNumber;
                                            if (streamLength != null)
                                            {
                                                streamPos = this.currentAddress.Seek(objStream.SaveCommand, System.IO.SeekOrigin.Begin);
                                                objStream.InternalStream = this.nextLine.DeleteSolution((int)streamLength.Value, (int)objStream.SelectDrive, (int)objStream.SplitQueue, nextLine, nameHandle);
                                            }
                                        }
                                    }
                                }
                                break;

                            // The entry's stored value is the number of the object stream holding
                            // this object. The stream is resolved through this same method and
                            // then unpacked by JoinDrive, which fills the entries of every object
                            // it contains.
                            case 'o':
                                DockingPaneInfo objectStreamRef = new DockingPaneInfo((int)xe.OpenPane, 0);
                                PdfCosStream objStreamRef = HideDockingPane(objectStreamRef, nextLine) as PdfCosStream;
                                JoinDrive(objStreamRef, (int)indirOffset);
                                value = variableAvailable[indirOffset].ShowControl;

                                // Dictionaries from object streams are wrapped in a container
                                // carrying their object number, which matches how directly stored
                                // objects are numbered, and the wrapper replaces the cached value.
                                PdfCosDictionary dictValue = value as PdfCosDictionary;
                                if (dictValue != null)
                                {
                                    PdfCosDictionaryContainer temp = new PdfCosDictionaryContainer(dictValue);
                                    temp.SelectDrive = indirOffset;
                                    temp.OriginalObjectNumber = indirOffset;
                                    variableAvailable[indirOffset].ShowControl = temp;
                                    value = temp;
                                }
                                break;

                            case 'f':
                                value = PdfCosNull.Instance;
                                break;
                        }

                        // For types with no loader, value is still null here, so the entry stays
                        // unloaded.
                        xe.ShowControl = value;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Unpacks object stream currentAddress. Its decoded data starts with /N pairs of object
        /// number and relative offset, and the objects follow from byte /First. Example: with
        /// /First 20, the pair (12, 35) has object 12 parsed at byte 55 of the decoded data.
        /// </summary>
        private void JoinDrive(PdfCosStream currentAddress, int nextLine)
        {
            int numObjs = currentAddress.AttachControl("/N", 0);
            int first = currentAddress.AttachControl("/First", 0);

            int[] objOffset = new int[numObjs];
            int[] pairOffset = new int[numObjs];

            PdfBlockStream objectStream = currentAddress.DecodedStream as PdfBlockStream;

            DatabaseConverter objReader = new DatabaseConverter(objectStream);
            AspectQueue token = AspectQueue.wrapperAvailable;

            // All header pairs are read before any object, because parsing an object moves the
            // position in the decoded stream.
            for (int i = 0; i < numObjs; i++)
            {
                int numBytes = objReader.OpenPane.DeployFunction(nameHandle, out token);
                if (token == AspectQueue.currentAddress)
                    objOffset[i] = (int)DatabaseHelper.HideStream(nameHandle, 0, numBytes);

                numBytes = objReader.OpenPane.DeployFunction(nameHandle, out token);
                if (token == AspectQueue.currentAddress)
                    pairOffset[i] = (int)DatabaseHelper.HideStream(nameHandle, 0, numBytes);
            }

            for (int i = 0; i < numObjs; i++)
            {
                // Every listed number must be a valid slot above 0. Otherwise the whole stream is
                // rejected with an exception naming the allowed range.
                if (objOffset[i] <= 0 || objOffset[i] >= variableAvailable.Length)
                    throw new PdfInvalidDataException(string.Format("Object {0} is out of range (1..{1})", objOffset[i], variableAvailable.Length - 1));

                long pos = objectStream.Seek(first + pairOffset[i], System.IO.SeekOrigin.Begin);
                PdfCosObject Object = objReader.AddMethod(nameHandle, objOffset[i]);
                // The parsed object is stored only when the table still says this object lives in
                // an object stream with this stream's number. An entry replaced by a newer section
                // keeps its own value.
                if (variableAvailable[objOffset[i]].DeployContext == 'o')
                {
                    if (variableAvailable[objOffset[i]].OpenPane == currentAddress.SelectDrive)
                    {
                        variableAvailable[objOffset[i]].ShowControl = Object;
                    }
                }
            }
        }

        /// <summary>
        /// Walks every xref entry that holds a loaded dictionary, container or array, and replaces
        /// nested indirect references with their objects. A reference that cannot be resolved
        /// becomes the null object.
        /// </summary>
        internal void GenerateBookmark()
        {
            for (int i = 0; i < variableAvailable.Length; ++i)
            {
                if (variableAvailable[i] != null && variableAvailable[i].ShowControl != null)
                {
                    switch (variableAvailable[i].ShowControl.Type)
                    {
                        case PdfCosObjectType.Cos:
                        case PdfCosObjectType.Dictionary:
                            GenerateAspect(variableAvailable[i].ShowControl as PdfCosDictionary);
                            break;

                        case PdfCosObjectType.Array:
                            UncheckAssistant(variableAvailable[i].ShowControl as PdfCosArray);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each value one level: references are replaced, and direct Dictionary and Array
        /// values are walked recursively. Objects that come from a resolved reference are not
        /// walked here. They are handled when the outer loop reaches their own entry, if that entry
        /// lies later in the table.
        /// </summary>
        private void GenerateAspect(PdfCosDictionary currentAddress)
        {
            foreach (string key in currentAddress.Keys)
            {
                PdfCosObjectType type = currentAddress[key].Type;

                switch (type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject obj = HideDockingPane(currentAddress[key] as DockingPaneInfo, userDataSet);
                        if (obj == null)
                            obj = PdfCosNull.Instance;
                        currentAddress[key] = obj;
                        break;

                    case PdfCosObjectType.Dictionary:
                        GenerateAspect(currentAddress[key] as PdfCosDictionary);
                        break;

                    case PdfCosObjectType.Array:
                        UncheckAssistant(currentAddress[key] as PdfCosArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Array counterpart of GenerateAspect, with the same handling per element.
        /// </summary>
        private void UncheckAssistant(PdfCosArray currentAddress)
        {
            for (int i = 0; i < currentAddress.Length; ++i)
            {
                PdfCosObjectType type = currentAddress[i].Type;

                switch (type)
                {
                    case PdfCosObjectType.IndirectReference:
                        PdfCosObject obj = HideDockingPane(currentAddress[i] as DockingPaneInfo, userDataSet);
                        if (obj == null)
                            obj = PdfCosNull.Instance;
                        currentAddress[i] = obj;
                        break;

                    case PdfCosObjectType.Dictionary:
                        GenerateAspect(currentAddress[i] as PdfCosDictionary);
                        break;

                    case PdfCosObjectType.Array:
                        UncheckAssistant(currentAddress[i] as PdfCosArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a page object number to its page index through the order SearchSymbol recorded, or
        /// -1 when it is absent. With the list [4, 9, 15], object 9 gives index 1.
        /// </summary>
        internal int DeployToolbox(long currentAddress)
        {
            return generatorCollection.IndexOf(currentAddress);
        }

        /// <summary>
        /// Finds the page with the given index, counted from 0, by descending the page tree. A
        /// running counter carries the index of the next unvisited page.
        /// </summary>
        internal PdfCosDictionary NavigateBuilder(int currentAddress)
        {
            if (currentAddress < 0 || currentAddress >= previousWindow)
                throw new ArgumentOutOfRangeException("pageNumber");

            PdfCosDictionary pages = filterEnabled[PdfNames.Pages] as PdfCosDictionary;

            PdfCosArray kids = new PdfCosArray();
            kids.Add(pages);

            int number = 0;

            return NavigateBuilder(pages, currentAddress, ref number);
        }

        /// <summary>
        /// Recursive step. A leaf is a node typed /Page or one without /Kids, and it matches when
        /// the counter equals the target. A node whose page range [counter, counter + /Count) holds
        /// the target is descended kid by kid, and any other node adds its /Count to the counter
        /// and is skipped.
        /// </summary>
        private PdfCosDictionary NavigateBuilder(PdfCosDictionary currentAddress, int nextLine, ref int userDataSet)
        {
            if (currentAddress.ExtractRegistry("/Type", "") == "/Page" ||
                currentAddress[PdfNames.Kids] == null)
            {
                if (nextLine == userDataSet)
                    return currentAddress;
            }

            // A leaf has no /Count, so the default 1 makes a non-matching leaf advance the counter
            // by one page.
            int count = currentAddress.AttachControl("/Count", 1);

            // Example: the root has /Count 5, with kid A (/Count 2) and kid B (/Count 3). For
            // target 3, A covers [0, 2) and is skipped, so the counter becomes 2. B covers [2, 5)
            // and is descended: its first leaf advances the counter to 3, and its second leaf
            // matches.
            if (nextLine >= userDataSet && nextLine < userDataSet + count)
            {
                PdfCosArray kids = currentAddress[PdfNames.Kids] as PdfCosArray;
                if (kids == null)
                {
                    DockingPaneInfo kidsPosition = currentAddress[PdfNames.Kids] as DockingPaneInfo;
                    if (kidsPosition != null)
                        kids = HideDockingPane(kidsPosition, this.userDataSet) as PdfCosArray;
                }

                if (kids == null)
                    return null;

                PdfCosDictionary kid = null;

                for (int i = 0; i < kids.Length; i++)
                {
                    kid = kids[i] as PdfCosDictionary;
                    if (kid == null)
                    {
                        DockingPaneInfo kidPosition = kids[i] as DockingPaneInfo;
                        if (kidPosition != null)
                            kid = HideDockingPane(kidPosition, this.userDataSet) as PdfCosDictionary;
                    }

                    kid = NavigateBuilder(kid, nextLine, ref userDataSet);

                    if (kid != null)
                        return kid;
                }
            }
            else
                userDataSet = userDataSet + count;

            return null;
        }

        /// <summary>
        /// Deep-resolves the structure under currentAddress without recursion, using an explicit
        /// stack. References inside dictionaries and arrays are replaced by their objects, and
        /// nested dictionaries and arrays are pushed to be walked. With nextLine set, each popped
        /// container also gets SelectDrive 0 and ViewMemory true.
        /// </summary>
        private void NavigateMenu(PdfCosObject currentAddress, bool nextLine)
        {
            var stack = new System.Collections.Generic.Stack<PdfCosObject>();
            stack.Push(currentAddress);

            var bbFix = new System.Collections.Generic.Dictionary<PdfCosDictionaryContainer, bool>();

            while (stack.Count > 0)
            {
                PdfCosObject item = stack.Pop();

                switch (item.Type)
                {
                    case PdfCosObjectType.Dictionary:
                    case PdfCosObjectType.Cos:

                        if (item.Type == PdfCosObjectType.Cos && nextLine)
                        {
                            (item as PdfCosDictionaryContainer).SelectDrive = 0;
                            (item as PdfCosDictionaryContainer).ViewMemory = true;
                        }

                        PdfCosDictionary object_dict = item as PdfCosDictionary;

                        string[] keys = object_dict.Keys;
                        for (int i = 0; i < keys.Length; i++)
                        {
                            item = object_dict[keys[i]];

                            PdfCosObjectType type = item.Type;

                            // A reference that does not resolve stays in place and is not walked.
                            if (type == PdfCosObjectType.IndirectReference)
                            {
                                item = HideDockingPane(item as DockingPaneInfo, userDataSet);

                                if (item != null)
                                {
                                    PdfCosObject oldValue = object_dict[keys[i]];
                                    type = item.Type;

                                    object_dict[keys[i]] = item;

                                    if (item.Type == PdfCosObjectType.Cos)
                                    {
                                        item = item as PdfCosDictionaryContainer;
                                        type = PdfCosObjectType.Dictionary;

                                        string stringOf = (item as PdfCosDictionary).ExtractRegistry("/Type", "");

                                        // Resolved /Page and /Pages containers are put back as the
                                        // original reference and not walked. Otherwise the /Parent
                                        // links would pull the whole page tree into the walk.
                                        if (stringOf == "/Page" || stringOf == "/Pages")
                                        {
                                            type = PdfCosObjectType.IndirectReference;
                                            object_dict[keys[i]] = oldValue;
                                        }
                                    }
                                }
                            }

                            // Only direct dictionaries and arrays, and containers recast as
                            // dictionaries above, are pushed. A resolved stream of another type is
                            // stored but not walked.
                            if (type == PdfCosObjectType.Array || type == PdfCosObjectType.Dictionary)
                            {
                                stack.Push(item);
                            }
                        }

                        object_dict.ViewMemory = false;
                        break;

                    // In arrays, only containers typed /Page stay as references. A resolved /Pages
                    // container is stored and walked, unlike in dictionaries.
                    case PdfCosObjectType.Array:

                        PdfCosArray array = item as PdfCosArray;

                        for (int i = 0; i < array.Length; i++)
                        {
                            item = array[i];

                            PdfCosObjectType type = item.Type;

                            if (type == PdfCosObjectType.IndirectReference)
                            {
                                item = HideDockingPane(item as DockingPaneInfo, userDataSet);

                                if (item != null)
                                {
                                    if (item.Type == PdfCosObjectType.Cos)
                                    {
                                        if ((item as PdfCosDictionary).ExtractRegistry("/Type", "") != "/Page")
                                        {
                                            array[i] = item;
                                            type = PdfCosObjectType.Dictionary;
                                        }
                                    }
                                    else
                                    {
                                        type = item.Type;
                                        array[i] = item;
                                    }
                                }
                            }

                            if (type == PdfCosObjectType.Array || type == PdfCosObjectType.Dictionary)
                            {
                                stack.Push(item);
                            }
                        }

                        array.ViewMemory = false;

                        break;
                }
            }

            bbFix.Clear();
        }

        /// <summary>
        /// Rebuilds the xref table by scanning the file token by token from offset currentAddress.
        /// It records every numbered object header it sees and builds trailers from any trailer
        /// dictionaries and /XRef stream dictionaries it meets. The method always returns true.
        /// </summary>
        internal bool NavigateResource(long currentAddress)
        {
            this.currentAddress.Position = currentAddress;

            long resStreamPos = this.currentAddress.Position;

            int bytesRead = this.currentAddress.Read(nameHandle, 0, 1024);

            this.currentAddress.Position = resStreamPos;

            byte[] signature = { 0x25, 0x50, 0x44, 0x46, 0x2D };    // %PDF-
            int pos = IconSettings.SaveReference(nameHandle, 0, signature);
            if (pos >= 0)
            {
                // The scan starts 8 bytes past the signature, which is the five signature bytes
                // plus three version bytes. A header at offset 0 starts the scan at 8.
                this.currentAddress.Position = resStreamPos + (pos + 8);
            }

            PdfCosObject encrypt = null;
            PdfCosObject id = null;
            PdfCosObject root = null;
            PdfCosObject info = null;
            PdfCosObject prev = null;

            long objOffset = 0;
            long objGeneration = 0;
            long maxObjectNumber = 0;
            long field2 = 0;
            long field3 = 0;
            long validFlags = 0;
            var validEntryList = new System.Collections.Generic.List<long[]>();

            AspectQueue token;

            int bytesRead2 = 0;

            do
            {
                objOffset = this.currentAddress.Position;
                bytesRead2 = nextLine.OpenPane.DeployFunction(nameHandle, out token);
                // The last two numbers and their start positions are kept in a shifting window.
                // For the header "12 0" followed by the header token, objGeneration ends as 12
                // (the object number), field2 as 0 and validFlags as the position before "12".
                if (token == AspectQueue.currentAddress)
                {
                    validFlags = field3;
                    objGeneration = field2;
                    field3 = objOffset;
                    field2 = (int)DatabaseHelper.HideStream(nameHandle, 0, bytesRead2);
                }

                // The recorded entry is {object number, generation, offset}. Numbers at or above
                // the file length are dropped, which keeps the final table size bounded.
                if (token == AspectQueue.activeLock)
                {
                    long[] entry = new long[] { objGeneration, field2, validFlags };
                    if (IsValidEntryRange(objGeneration, 1))
                    {
                        validEntryList.Add(entry);

                        if (objGeneration > maxObjectNumber)
                            maxObjectNumber = objGeneration;
                    }

                    // Parses the object body after the header. It returns its dictionary, if any,
                    // and moves the scan past the stream data, so bytes inside streams are not
                    // read as tokens.
                    var creator = RebuildTreeNode(ref encrypt, ref id);

                    if (creator != null)
                    {
                        // An /XRef stream found by the scan acts as a trailer. Its entries update
                        // the running values, and a trailer stream built from them goes to the
                        // front of activeLock.
                        if (creator.GetKeyValueAsString(PdfNames.Type, "") == "/XRef")
                        {
                            if (creator[PdfNames.Encrypt] != null)
                                encrypt = creator[PdfNames.Encrypt];
                            if (creator[PdfNames.ID] != null)
                                id = creator[PdfNames.ID];
                            if (creator[PdfNames.Root] != null)
                                root = creator[PdfNames.Root];
                            if (creator[PdfNames.Info] != null)
                                info = creator[PdfNames.Info];
                            if (creator[PdfNames.Prev] != null)
                                prev = creator[PdfNames.Prev];

                            var trailer = new PdfCosStream();
                            trailer[PdfNames.Size] = new PdfCosNumber(maxObjectNumber + 1);
                            // Values from earlier trailers carry over, so a later trailer without
                            // /Root still gets the last /Root seen. /Size is the highest object
                            // number so far plus one.
                            trailer[PdfNames.Root] = root;
                            trailer[PdfNames.Encrypt] = encrypt;
                            trailer[PdfNames.Info] = info;
                            trailer[PdfNames.Prev] = prev;
                            trailer[PdfNames.ID] = id;
                            activeLock.Insert(0, trailer);
                        }
                    }
                }

                // A dictionary that is not inside an object is read as a trailer dictionary and
                // handled like an /XRef stream dictionary above.
                if (token == AspectQueue.keywordsHandle)
                {
                    var xrefStream = nextLine.ShowControl(nameHandle, 0, 0);
                    if (xrefStream[PdfNames.Encrypt] != null)
                        encrypt = xrefStream[PdfNames.Encrypt];
                    if (xrefStream[PdfNames.ID] != null)
                        id = xrefStream[PdfNames.ID];
                    if (xrefStream[PdfNames.Root] != null)
                        root = xrefStream[PdfNames.Root];
                    if (xrefStream[PdfNames.Info] != null)
                        info = xrefStream[PdfNames.Info];
                    if (xrefStream[PdfNames.Prev] != null)
                        prev = xrefStream[PdfNames.Prev];

                    var trailer = new PdfCosStream();
                    trailer[PdfNames.Size] = new PdfCosNumber(maxObjectNumber + 1);
                    trailer[PdfNames.Root] = root;
                    trailer[PdfNames.Encrypt] = encrypt;
                    trailer[PdfNames.Info] = info;
                    trailer[PdfNames.Prev] = prev;
                    trailer[PdfNames.ID] = id;
                    activeLock.Insert(0, trailer);
                }

                // This token kind has one byte consumed after it, so the scan moves on.
                if (token == AspectQueue.nameHandle)
                {
                    int nextAddress = this.currentAddress.ReadByte();
                }
            }
            while (token != AspectQueue.previousWindow);

            // One slot per object number up to the highest one recorded.
            UnregisterSelection(maxObjectNumber + 1);

            // Entries are written in file order, so when an object number appears twice, the later
            // definition in the file wins.
            for (int i = 0; i < validEntryList.Count; i++)
            {
                long[] Entry = validEntryList[i];

                objGeneration = Entry[0];
                field2 = Entry[1];
                field3 = Entry[2];

                variableAvailable[objGeneration] = new FunctionDesigner(field3, (int)field2, 'n');
            }

            // Slot 0 is set as a free entry with generation 65536, so HideDockingPane and the
            // free-list checks see a valid head.
            variableAvailable[0] = new FunctionDesigner(0, 65536, 'f');

            return true;
        }

        /// <summary>
        /// Parses an object body in the recovery scan and moves the file position past any stream
        /// data. When the body starts with a dictionary of type /XRef, its /Encrypt and /ID values
        /// are written to the two ref parameters. Returns the dictionary, or null when the body
        /// does not start with one.
        /// </summary>
        private PdfCosDictionary RebuildTreeNode(ref PdfCosObject currentAddress, ref PdfCosObject nextLine)
        {
            AspectQueue token;
            long streamLength = 0;
            long streamPos = 0;
            PdfCosDictionary dict = null;

            int numbytes = this.nextLine.OpenPane.DeployFunction(nameHandle, out token);
            if (token == AspectQueue.keywordsHandle)
            {
                dict = this.nextLine.ShowControl(nameHandle, 0, 0);
                if (dict == null)
                    throw new PdfInvalidDataException("Cannot parse dictionary.");

                if (dict.ExtractRegistry("/Type", "") == "/XRef")
                {
                    if (dict[PdfNames.Encrypt] != null)
                        currentAddress = dict[PdfNames.Encrypt];
                    if (dict[PdfNames.ID] != null)
                        nextLine = dict[PdfNames.ID];
                }

                // A /Length stored as a reference cannot be read here. It becomes 1 so the stream
                // branch below still runs; if the token after that one byte is not the expected
                // one, the byte scan finds the end.
                streamLength = dict.AttachControl("/Length", 0);

                if (streamLength == 0 && dict[PdfNames.Length] is DockingPaneInfo)
                    ++streamLength;
            }

            // Tokens are skipped until one of four kinds ends the body. Only the first of them
            // starts stream handling.
            while (token != AspectQueue.lineLength && token != AspectQueue.filterEnabled && token != AspectQueue.nameHandle && token != AspectQueue.previousWindow)
            {
                this.nextLine.OpenPane.DeployFunction(nameHandle, out token);
            }


            if (token == AspectQueue.lineLength)
            {
                // Consumes one byte, and when that byte is CR (0x0D) followed by LF (0x0A), the LF
                // as well, so streamPos points past the line end.
                int nextAddress = this.currentAddress.ReadByte();
                if (nextAddress == 0x0D)
                {
                    nextAddress = this.currentAddress.Peek();
                    if (nextAddress == 0x0A)
                    {
                        int temp = this.currentAddress.ReadByte();
                    }
                }

                streamPos = this.currentAddress.Position;

                // Jumps to where /Length says the data ends and checks the next token. When the
                // length is wrong, the code rewinds to the data start and searches byte by byte.
                if (streamLength > 0)
                {
                    this.currentAddress.Position = streamPos + streamLength;
                    this.nextLine.OpenPane.DeployFunction(nameHandle, out token);
                    if (token != AspectQueue.parentManager) // endstream
                    {
                        this.currentAddress.Position = streamPos;
                        byte[] keywordEndstream = { 0x65, 0x6E, 0x64, 0x73, 0x74, 0x72, 0x65, 0x61, 0x6D };
                        byte[] keywordEndobj = { 0x65, 0x6E, 0x64, 0x6F, 0x62, 0x6A };
                        int keyLength = keywordEndobj.Length;

                        // The window is keyLength bytes wide, which is the length of
                        // keywordEndobj. Only the first keyLength bytes of keywordEndstream are
                        // compared.
                        this.currentAddress.Read(nameHandle, 0, keyLength);

                        // Each step shifts the window left by one byte and appends the next file
                        // byte. The search stops at a match or at end of file, which leaves the
                        // position just past the matched bytes.
                        while (!IconSettings.LoadAction(nameHandle, 0, keywordEndstream, 0, keyLength) && !IconSettings.LoadAction(nameHandle, 0, keywordEndobj, 0, keyLength))
                        {
                            nextAddress = this.currentAddress.ReadByte();
                            if (nextAddress == -1)
                                break;
                            int j;
                            for (j = 0; j < keyLength - 1; ++j)
                            {
                                nameHandle[j] = nameHandle[j + 1];
                            }
                            nameHandle[j] = (byte)nextAddress;
                        }

                        streamLength = this.currentAddress.Position - streamPos - keyLength;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Rebuilds the catalog table from the cached object in the /Root entry of the first
        /// trailer. It reads the entry's ShowControl directly and does not call HideDockingPane.
        /// </summary>
        internal void RebuildImage()
        {
            DockingPaneInfo rootPos = activeLock[0][PdfNames.Root] as DockingPaneInfo;

            if (rootPos != null)
            {
                FunctionDesigner xeroot = ToggleServer[rootPos.ConnectAssembly];

                filterEnabled = new ImageTable(xeroot.ShowControl as PdfCosDictionary);
            }
        }
    }
}
