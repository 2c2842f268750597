/*
 * Collects the set of objects reachable from a dictionary, using an explicit stack for an
 * iterative depth-first walk. Nodes of type Cos and CosContainer become keys of the returned
 * dictionary, each with the value true. Plain arrays and dictionaries are walked through but not
 * recorded, and other kinds are ignored. FormatMemory starts from this dictionary and follows
 * everything. DisconnectDomain starts from a given dictionary and stops at Cos nodes whose /Type
 * is /Page or /Pages, neither recording nor entering them.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ImageTable : PdfCosDictionaryContainer
    {
        #region Internal Constructors

        internal ImageTable() : base()
        {
        }

        internal ImageTable(PdfCosDictionary currentAddress) : base(currentAddress)
        {
        }
        #endregion Internal Constructors

        #region Internal Methods

        /// <summary>
        /// Starts from this dictionary; the result includes the dictionary itself only if its own
        /// Type is Cos, since starts of type Dictionary are searched but not recorded.
        /// </summary>
        internal Dictionary<GroupAttribute, bool> FormatMemory()
        {
            // An explicit stack keeps deep or long chains of nested objects from growing the call
            // stack.
            Stack<PdfCosObject> openSubType = new Stack<PdfCosObject>();

            openSubType.Push(this);

            Dictionary<GroupAttribute, bool> changeHash = new Dictionary<GroupAttribute, bool>();

            while (openSubType.Count > 0)
            {
                PdfCosObject pdfObject = openSubType.Pop();
                PdfCosObjectType pdfObjectType = pdfObject.Type;

                switch (pdfObjectType)
                {
                    // A CosContainer is recorded, but its contents are not pushed, so the walk
                    // does not pass through it.
                    case PdfCosObjectType.CosContainer:
                        {
                            StreamCollection cosContainer = pdfObject as StreamCollection;

                            // Only the first sighting adds the key, and the stored value is always
                            // true, so the result serves as a set.
                            if (!changeHash.ContainsKey(cosContainer))
                            {
                                changeHash[cosContainer] = true;
                            }

                            break;
                        }
                    case PdfCosObjectType.Cos:
                        {
                            PdfCosDictionaryContainer cos = pdfObject as PdfCosDictionaryContainer;
                            
                            // The visited check on pop is needed as well as the one before
                            // pushing. A Cos node can be pushed from two parents before either
                            // copy is popped, and cycles between Cos nodes would otherwise loop
                            // forever.
                            if (!changeHash.ContainsKey(cos))
                            {
                                changeHash[cos] = true;

                                foreach(string key in cos.Keys)
                                {
                                    pdfObject = cos[key];
                                    PdfCosObjectType cosObjectType = pdfObject.Type;

                                    // Arrays, dictionaries and CosContainers are pushed without a
                                    // visited check; only Cos nodes are filtered here, and scalars
                                    // such as numbers and names are dropped.
                                    if (cosObjectType == PdfCosObjectType.Array || cosObjectType == PdfCosObjectType.CosContainer || cosObjectType == PdfCosObjectType.Dictionary )
                                    {
                                        openSubType.Push(pdfObject);
                                    }
                                    else if (cosObjectType == PdfCosObjectType.Cos)
                                    {
                                        if (!changeHash.ContainsKey(pdfObject as PdfCosDictionaryContainer))
                                        {
                                            openSubType.Push(pdfObject);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    // Plain dictionaries are not recorded, only searched for children, so one
                    // reached twice is walked twice.
                    case PdfCosObjectType.Dictionary:
                        {
                            PdfCosDictionary pdfDictionary = pdfObject as PdfCosDictionary;
                            foreach (string key in pdfDictionary.Keys)
                            {
                                pdfObject = pdfDictionary[key];
                                PdfCosObjectType cosObjectType = pdfObject.Type;

                                if (cosObjectType == PdfCosObjectType.Array
                                    || cosObjectType == PdfCosObjectType.CosContainer
                                    || cosObjectType == PdfCosObjectType.Dictionary)
                                {
                                    openSubType.Push(pdfObject);
                                }
                                else if (cosObjectType == PdfCosObjectType.Cos)
                                {
                                    if (!changeHash.ContainsKey(pdfObject as PdfCosDictionaryContainer))
                                    {
                                        openSubType.Push(pdfObject);
                                    }
                                }
                            }
                            break;
                        }
                    // Array elements go through the same filter as dictionary values.
                    case PdfCosObjectType.Array:
                        {
                            PdfCosArray pdfArray = pdfObject as PdfCosArray;
                            for (int i = 0; i < pdfArray.Length; i++)
                            {
                                pdfObject = pdfArray[i];
                                PdfCosObjectType cosObjectType = pdfObject.Type;

                                if (cosObjectType == PdfCosObjectType.Array
                                    || cosObjectType == PdfCosObjectType.CosContainer
                                    || cosObjectType == PdfCosObjectType.Dictionary)
                                {
                                    openSubType.Push(pdfObject);
                                }
                                else if (cosObjectType == PdfCosObjectType.Cos)
                                {
                                    if (!changeHash.ContainsKey(pdfObject as PdfCosDictionaryContainer))
                                    {
                                        openSubType.Push(pdfObject);
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            return changeHash;
        }

        /// <summary>
        /// Same walk as FormatMemory, except that Cos nodes typed /Page or /Pages are skipped, so
        /// the walk does not pass into other pages or the page tree through them.
        /// </summary>
        internal Dictionary<GroupAttribute, bool> DisconnectDomain(PdfCosDictionary currentAddress)
        {
            Stack<PdfCosObject> openSubType = new Stack<PdfCosObject>();

            openSubType.Push(currentAddress);
            // Clearing Type first means a Cos start node cannot be caught by the /Page filter
            // below, so its own entries are still walked.
            currentAddress[PdfNames.Type] = null;

            Dictionary<GroupAttribute, bool> changeHash = new Dictionary<GroupAttribute, bool>();

            while (openSubType.Count > 0)
            {
                PdfCosObject pdfObject = openSubType.Pop();
                PdfCosObjectType pdfObjectType = pdfObject.Type;

                switch (pdfObjectType)
                {
                    case PdfCosObjectType.CosContainer:
                        {
                            StreamCollection cosContainer = pdfObject as StreamCollection;

                            if (!changeHash.ContainsKey(cosContainer))
                            {
                                changeHash[cosContainer] = true;
                            }

                            break;
                        }
                    case PdfCosObjectType.Cos:
                        {
                            PdfCosDictionaryContainer cos = pdfObject as PdfCosDictionaryContainer;

                            string typeName = cos.ExtractRegistry("/Type", "");

                            // Only a /Type of exactly /Page or /Pages stops a node, and such nodes
                            // are neither recorded nor searched; a node of any other type is
                            // handled as in FormatMemory.
                            if ( typeName != "/Page" && typeName != "/Pages" )
                            {
                                if (!changeHash.ContainsKey(cos))
                                {
                                    // Marking the node before pushing its children keeps a Cos
                                    // node that refers back to itself from being entered again.
                                    changeHash[cos] = true;

                                    foreach (string key in cos.Keys)
                                    {
                                        pdfObject = cos[key];
                                        PdfCosObjectType cosObjectType = pdfObject.Type;

                                        if (cosObjectType == PdfCosObjectType.Array || cosObjectType == PdfCosObjectType.CosContainer || cosObjectType == PdfCosObjectType.Dictionary)
                                        {
                                            openSubType.Push(pdfObject);
                                        }
                                        else if (cosObjectType == PdfCosObjectType.Cos)
                                        {
                                            if (!changeHash.ContainsKey(pdfObject as PdfCosDictionaryContainer))
                                            {
                                                openSubType.Push(pdfObject);
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        }
                    case PdfCosObjectType.Dictionary:
                        {
                            PdfCosDictionary pdfDictionary = pdfObject as PdfCosDictionary;
                            // Entries of a plain dictionary can still reach Cos nodes, which then
                            // go through the /Page check when popped.
                            foreach (string key in pdfDictionary.Keys)
                            {
                                pdfObject = pdfDictionary[key];
                                PdfCosObjectType cosObjectType = pdfObject.Type;

                                if (cosObjectType == PdfCosObjectType.Array
                                    || cosObjectType == PdfCosObjectType.CosContainer
                                    || cosObjectType == PdfCosObjectType.Dictionary)
                                {
                                    openSubType.Push(pdfObject);
                                }
                                else if (cosObjectType == PdfCosObjectType.Cos)
                                {
                                    if (!changeHash.ContainsKey(pdfObject as PdfCosDictionaryContainer))
                                    {
                                        openSubType.Push(pdfObject);
                                    }
                                }
                            }
                            break;
                        }
                    case PdfCosObjectType.Array:
                        {
                            PdfCosArray pdfArray = pdfObject as PdfCosArray;
                            for (int i = 0; i < pdfArray.Length; i++)
                            {
                                pdfObject = pdfArray[i];
                                PdfCosObjectType cosObjectType = pdfObject.Type;

                                if (cosObjectType == PdfCosObjectType.Array
                                    || cosObjectType == PdfCosObjectType.CosContainer
                                    || cosObjectType == PdfCosObjectType.Dictionary)
                                {
                                    openSubType.Push(pdfObject);
                                }
                                else if (cosObjectType == PdfCosObjectType.Cos)
                                {
                                    if (!changeHash.ContainsKey(pdfObject as PdfCosDictionaryContainer))
                                    {
                                        openSubType.Push(pdfObject);
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            // Type is set to /Page after the walk whatever it held before, so a start dictionary
            // of another type comes back typed as a page.
            currentAddress[PdfNames.Type] = PdfNames.Page;

            return changeHash;
        }

        #endregion Internal Methods
    }
}
