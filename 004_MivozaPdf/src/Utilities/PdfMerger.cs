/*
 * Combines several PDF documents into one. The first appended file becomes the output document,
 * and the objects of each later file are grafted into its catalog. AppendFile loads each input
 * into a PdfFile. The first input gets a new root page-tree node; for each later input, its page
 * tree, outlines, optional content and AcroForm fields are attached to the first file's catalog.
 * Destinations, JavaScript and embedded-file name trees from every input are gathered in three
 * DriveSet accumulators, and Save builds them into one Names dictionary just before writing. At
 * least one AppendFile call must come before Save or before setting DocumentInformation, because
 * both use the first file's handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Utilities
{
    /// <summary>
    /// Core class responsible for merging multiple PDF into one.
    /// </summary>
    public class PdfMerger
    {
        /// <summary>
        /// The first appended file, which is also the output document. It is null until the first
        /// AppendFile call, and every later input is merged into its catalog.
        /// </summary>
        private PdfFile _handler;

        /// <summary>
        /// Accumulates the Dests name trees of all appended files in append order.
        /// BuildNamesDictionary reads it at save time.
        /// </summary>
        private DriveSet _destsNames;

        /// <summary>
        /// Accumulates the JavaScript name trees of all appended files, in the same way as
        /// _destsNames.
        /// </summary>
        private DriveSet _javaScriptNames;

        /// <summary>
        /// Accumulates the EmbeddedFiles name trees of all appended files, in the same way as
        /// _destsNames.
        /// </summary>
        private DriveSet _embeddedFilesNames;

        /// <summary>
        /// The wrapper last assigned through DocumentInformation. Only its CosDictionary reaches
        /// the output, and it is written into _handler when the property is set, not at save time.
        /// </summary>
        private PdfDocumentInformation _documentInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfMerger"/> class.
        /// </summary>
        public PdfMerger()
        {
            // Each accumulator starts from a fresh container whose Names entry is an empty array,
            // so the three trees share no state.
            _destsNames = new DriveSet(new PdfCosDictionaryContainer(PdfNames.Names, new PdfCosArray()));
            _javaScriptNames = new DriveSet(new PdfCosDictionaryContainer(PdfNames.Names, new PdfCosArray()));
            _embeddedFilesNames = new DriveSet(new PdfCosDictionaryContainer(PdfNames.Names, new PdfCosArray()));
        }

        /// <summary>
        /// Gets or sets document information.
        /// </summary>
        public PdfDocumentInformation DocumentInformation
        {
            get
            {
                return _documentInformation;
            }

            set
            {
                _documentInformation = value;

                // Setting the property writes straight into _handler, so AppendFile must already
                // have run. If it has not, _handler is null here.
                if (_documentInformation != null)
                {
                    _handler.DocumentInformation = _documentInformation.CosDictionary;
                }
                else
                {
                    // Clearing the info dictionary also removes the catalog's Metadata entry, so
                    // the output carries no document metadata from either source.
                    _handler.DocumentInformation = null;
                    _handler.Catalog[PdfNames.Metadata] = null;
                }
            }
        }

        /// <summary>
        /// Merges PDF files.
        /// </summary>
        /// <param name="output">Output stream.</param>
        /// <param name="input">Array of streams containing PDF files.</param>
        public static void MergeFiles(Stream output, params Stream[] input)
        {
            // Both a null array and a zero-length array are rejected before any merger is created.
            if (input == null || input.Length == 0)
            {
                throw new ArgumentException("inputFiles cannot be null or empty");
            }

            PdfMerger m = new PdfMerger();

            // Append order decides the page order of the result. For example, inputs A (2 pages)
            // and B (3 pages) produce A's pages 1–2 followed by B's pages as 3–5.
            for (int i = 0; i < input.Length; i++)
            {
                m.AppendFile(input[i]);
            }

            m.Save(output);
        }

        /// <summary>
        /// Saves document into the stream.
        /// </summary>
        /// <param name="output">Output stream.</param>
        /// <param name="securityHandler">PDF security handler.</param>
        /// <param name="enableObjectCompression">Gets or sets value indicating if object stream compression should be enabled.</param>
        public void Save(Stream output, PdfSecurityHandler securityHandler = null, bool enableObjectCompression = false)
        {
            // Sixteen random bytes are produced for each save. The same value goes to the security
            // handler and to ShowBitmap, so both work with one identifier.
            byte[] id = new byte[16];
            using (RandomNumberGenerator r = RandomNumberGenerator.Create())
            {
                r.GetBytes(id);
            }

            // The merged name trees are built here, before writing, so that the catalog already
            // holds them when ShowBitmap serializes it.
            PdfCosDictionary dictionary = BuildNamesDictionary();

            // The catalog's Names entry is replaced only when the built dictionary is non-empty.
            // Otherwise the first file's own Names entry, if it had one, is left as it was.
            if (dictionary.RebuildMenuItem.Count != 0)
            {
                _handler.Catalog[PdfNames.Names] = dictionary;
            }

            if (securityHandler != null)
            {
                // The security handler gets the identifier and has DisableDisk called before
                // ShowBitmap receives it. This step is skipped when no handler is passed.
                securityHandler.AddDomain = id;
                securityHandler.DisableDisk();
            }

            _handler.ShowBitmap(output, id, securityHandler, enableObjectCompression);
        }

        /// <summary>
        /// Appends the PDF file to the current mergings.
        /// </summary>
        /// <param name="input">Input Stream.</param>
        /// <param name="password">The password that is required to access the PDF file.</param>
        public void AppendFile(Stream input, string password = null)
        {
            PdfFile mergedHandler = new PdfFile(input, password, null);

            // The first call adopts the loaded file as the output document. Outlines, optional
            // content and AcroForm are already in its catalog, so only the page root and the name
            // trees need setting up.
            if (_handler == null)
            {
                _handler = mergedHandler;

                // The original page-tree root is pushed one level down under a new Pages node.
                // This gives later files a Kids array on the root that MergePages can append to,
                // without changing the first file's own tree.
                PdfCosDictionary pages = _handler.Catalog[PdfNames.Pages] as PdfCosDictionary;

                PdfCosDictionaryContainer parent = new PdfCosDictionaryContainer();
                parent[PdfNames.Type] = PdfNames.Pages;
                // The new root's Count starts from the value AttachControl returns for the
                // original root's Count (called with a default of 0). MergePages then adds to this
                // value for each later file.
                parent[PdfNames.Count] = new PdfCosNumber(pages.AttachControl(PdfNames.Count, 0));
                PdfCosArray kids = new PdfCosArray();
                kids.Add(pages);
                parent[PdfNames.Kids] = kids;
                // Parent links are set in both directions. Without them, the original root would
                // remain a detached top-level node under the new root.
                pages[PdfNames.Parent] = parent;

                _handler.Catalog[PdfNames.Pages] = parent;

                // The first file's name trees are read from _handler itself. MergeNames ignores a
                // missing Names dictionary or a missing key.
                PdfCosDictionary names = _handler.Catalog[PdfNames.Names] as PdfCosDictionary;

                MergeNames(_destsNames, names, PdfNames.Dests);
                MergeNames(_javaScriptNames, names, PdfNames.JavaScript);
                MergeNames(_embeddedFilesNames, names, PdfNames.EmbeddedFiles);
            }
            else
            {
                // Later files are merged in this order: pages, outlines, optional content, name
                // trees, then AcroForm fields. Each step reads mergedHandler's catalog and writes
                // into _handler's catalog.
                MergePages(_handler, mergedHandler);
                MergeOutlines(_handler, mergedHandler);
                MergeOCProperties(_handler, mergedHandler);

                // Name trees come from the incoming file's catalog and go into the shared
                // accumulators, not into _handler. Save writes them later.
                PdfCosDictionary names = mergedHandler.Catalog[PdfNames.Names] as PdfCosDictionary;

                MergeNames(_destsNames, names, PdfNames.Dests);
                MergeNames(_javaScriptNames, names, PdfNames.JavaScript);
                MergeNames(_embeddedFilesNames, names, PdfNames.EmbeddedFiles);

                MergeAcroForms(_handler, mergedHandler);
            }
        }

        /// <summary>
        /// Merges the PDF pages.
        /// </summary>
        /// <param name="object0">The object0.</param>
        /// <param name="object1">The object1.</param>
        private void MergePages(PdfFile object0, PdfFile object1)
        {
            // pages0 is the synthetic root created by the first AppendFile call, so its Kids entry
            // is the array made there. The incoming file's whole page root is added as a single
            // kid.
            PdfCosDictionary pages0 = object0.Catalog[PdfNames.Pages] as PdfCosDictionary;
            PdfCosDictionary pages1 = object1.Catalog[PdfNames.Pages] as PdfCosDictionary;
            int count0 = pages0.AttachControl(PdfNames.Count, 0);
            int count1 = pages1.AttachControl(PdfNames.Count, 0);

            // The counts are summed. For example, a root holding 3 pages plus an incoming tree of
            // 5 gives Count 8.
            count0 += count1;

            pages0[PdfNames.Count] = new PdfCosNumber(count0);

            // The new total is also assigned to AllocateReference of object0's SelectMenuItem,
            // keeping it equal to the root's Count after each merge.
            object0.SelectMenuItem.AllocateReference = count0;
            (pages0[PdfNames.Kids] as PdfCosArray).Add(pages1);
            // The incoming root is re-parented under the destination root, so the two trees form
            // one.
            pages1[PdfNames.Parent] = pages0;
        }

        /// <summary>
        /// Merges the PDF outlines.
        /// </summary>
        /// <param name="object0">The object0.</param>
        /// <param name="object1">The object1.</param>
        private void MergeOutlines(PdfFile object0, PdfFile object1)
        {
            PdfCosDictionary outlines0 = object0.Catalog[PdfNames.Outlines] as PdfCosDictionary;
            PdfCosDictionary outlines1 = object1.Catalog[PdfNames.Outlines] as PdfCosDictionary;

            // If the destination has no outline root, the incoming one is adopted as is. When both
            // are missing, this just stores null.
            if (outlines0 == null)
            {
                object0.Catalog[PdfNames.Outlines] = outlines1;
                return;
            }

            if (outlines1 != null)
            {
                PdfCosDictionary last0 = outlines0[PdfNames.Last] as PdfCosDictionary;

                // An outline root with no Last item is treated as empty, so the incoming root
                // replaces it.
                if (last0 == null)
                {
                    object0.Catalog[PdfNames.Outlines] = outlines1;
                }
                else
                {
                    // The incoming top-level list is spliced after the destination's last item.
                    // First and Last of outlines0 end up spanning both lists.
                    PdfCosDictionary first1 = outlines1[PdfNames.First] as PdfCosDictionary;

                    if (first1 != null)
                    {
                        // Both counts come from AttachControl with a default of 0, and their sum
                        // is stored on the destination root. For example, 4 and 2 give 6.
                        int count0 = outlines0.AttachControl(PdfNames.Count, 0);
                        int count1 = outlines1.AttachControl(PdfNames.Count, 0);

                        count0 += count1;
                        outlines0[PdfNames.Count] = new PdfCosNumber(count0);
                        last0[PdfNames.Next] = first1;
                        first1[PdfNames.Prev] = last0;
                        outlines0[PdfNames.Last] = outlines1[PdfNames.Last];

                        // Each top-level item of the incoming list is walked through its Next
                        // links and re-pointed to outlines0. Otherwise those items would still
                        // name the discarded incoming root as their parent.
                        while (first1 != null)
                        {
                            first1[PdfNames.Parent] = outlines0;
                            first1 = first1[PdfNames.Next] as PdfCosDictionary;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the PDF ocp.
        /// </summary>
        /// <param name="object0">The object0.</param>
        /// <param name="object1">The object1.</param>
        private void MergeOCProperties(PdfFile object0, PdfFile object1)
        {
            PdfCosDictionary ocProperties0 = object0.Catalog[PdfNames.OCProperties] as PdfCosDictionary;
            PdfCosDictionary ocProperties1 = object1.Catalog[PdfNames.OCProperties] as PdfCosDictionary;

            // Nothing is done when the incoming file has no OCProperties. When only the incoming
            // file has them, its whole dictionary is taken over.
            if (ocProperties1 != null)
            {

                if (ocProperties0 == null)
                {

                    object0.Catalog[PdfNames.OCProperties] = ocProperties1;
                }
                else
                {
                    // The OCGs arrays are concatenated, with the destination's groups first. A
                    // group present in both files appears twice.
                    PdfCosArray oCGs0 = ocProperties0[PdfNames.OCGs] as PdfCosArray;
                    PdfCosArray oCGs1 = ocProperties1[PdfNames.OCGs] as PdfCosArray;

                    if (oCGs1 != null)
                    {
                        if (oCGs0 == null)
                        {
                            ocProperties0[PdfNames.OCGs] = oCGs1;
                        }
                        else
                        {
                            oCGs0.AddRange(oCGs1);
                        }
                    }

                    PdfCosDictionary d0 = ocProperties0[PdfNames.D] as PdfCosDictionary;
                    PdfCosDictionary d1 = ocProperties1[PdfNames.D] as PdfCosDictionary;

                    // When both files have a default configuration D, the two are merged entry by
                    // entry in MergeOCPropertiesD rather than one replacing the other.
                    if (d1 != null)
                    {
                        if (d0 == null)
                        {
                            ocProperties0[PdfNames.D] = d1;
                        }
                        else
                        {
                            MergeOCPropertiesD(d0, d1);
                        }
                    }
                    // Alternate configurations are concatenated in the same way as OCGs.
                    PdfCosArray configs0 = ocProperties0[PdfNames.Configs] as PdfCosArray;
                    PdfCosArray configs1 = ocProperties1[PdfNames.Configs] as PdfCosArray;

                    if (configs1 != null)
                    {
                        if (configs0 == null)
                        {
                            ocProperties0[PdfNames.Configs] = configs1;
                        }
                        else
                        {
                            configs0.AddRange(configs1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the PDF ocp d.
        /// </summary>
        /// <param name="ocprops0">The ocprops0.</param>
        /// <param name="ocprops1">The ocprops1.</param>
        private void MergeOCPropertiesD(PdfCosDictionary ocprops0, PdfCosDictionary ocprops1)
        {
            // Single-value entries keep the destination's value when it exists, so the first file
            // wins for Name, Creator, BaseState, Intent and ListMode. Array entries are
            // concatenated.
            MergeValues(ocprops0, ocprops1, PdfNames.Name);
            MergeValues(ocprops0, ocprops1, PdfNames.Creator);
            MergeValues(ocprops0, ocprops1, PdfNames.BaseState);
            MergeArrays(ocprops0, ocprops1, PdfNames.ON);
            MergeArrays(ocprops0, ocprops1, PdfNames.OFF);
            MergeValues(ocprops0, ocprops1, PdfNames.Intent);
            MergeArrays(ocprops0, ocprops1, PdfNames.AS);
            MergeArrays(ocprops0, ocprops1, PdfNames.Order);
            MergeValues(ocprops0, ocprops1, PdfNames.ListMode);
            MergeArrays(ocprops0, ocprops1, PdfNames.RBGroups);
            MergeArrays(ocprops0, ocprops1, PdfNames.Locked);
        }

        /// <summary>
        /// Merges a single PDF dictionary entry.
        /// </summary>
        /// <param name="ocProperties0">The ocprops0.</param>
        /// <param name="ocProperties1">The ocprops1.</param>
        /// <param name="key">The key.</param>
        private void MergeValues(PdfCosDictionary ocProperties0, PdfCosDictionary ocProperties1, PdfCosName key)
        {
            PdfCosObject value = ocProperties0[key];
            PdfCosObject value2 = ocProperties1[key];

            // The incoming value is used only when the destination has no entry for the key. An
            // existing value is never overwritten.
            if (value2 != null)
            {
                if (value == null)
                {
                    ocProperties0[key] = value2;
                }
            }
        }

        /// <summary>
        /// Merges the PDF arrays.
        /// </summary>
        /// <param name="ocProperties0">The ocprops0.</param>
        /// <param name="ocProperties1">The ocprops1.</param>
        /// <param name="key">The key.</param>
        private void MergeArrays(PdfCosDictionary ocProperties0, PdfCosDictionary ocProperties1, PdfCosName key)
        {
            PdfCosArray val0 = ocProperties0[key] as PdfCosArray;
            PdfCosArray val1 = ocProperties1[key] as PdfCosArray;

            if (val1 != null)
            {
                // A missing destination array is replaced by the incoming array object itself.
                // Otherwise the incoming items are appended after the existing ones.
                if (val0 == null)
                {
                    ocProperties0[key] = val1;
                }
                else
                {
                    val0.AddRange(val1);
                }
            }
        }

        /// <summary>
        /// Merges the PDF names.
        /// </summary>
        /// <param name="driveSet">Merge drive.</param>
        /// <param name="names">Names dictionary.</param>
        /// <param name="name">Name to merge.</param>
        private void MergeNames(DriveSet driveSet, PdfCosDictionary names, PdfCosName name)
        {
            // A null Names dictionary, or a key whose value is not a dictionary, leaves the
            // accumulator unchanged.
            if (names != null)
            {
                PdfCosDictionary sourceNameDictionary = names[name] as PdfCosDictionary;

                if (sourceNameDictionary != null)
                {
                    // The source name dictionary is wrapped in its own DriveSet, has IncreasePath
                    // called on it, and is then passed to the accumulator's SplitMenu.
                    DriveSet sourceDictionaryTree = new DriveSet(sourceNameDictionary);
                    sourceDictionaryTree.IncreasePath();

                    driveSet.SplitMenu(sourceDictionaryTree);
                }
            }
        }

        /// <summary>
        /// Builds the names dictionary from the merged name trees.
        /// </summary>
        /// <returns>The names dictionary.</returns>
        private PdfCosDictionary BuildNamesDictionary()
        {
            PdfCosDictionary names = new PdfCosDictionary();

            // Each accumulator is written only when its SelectMenuItem() returns false. In that
            // case CopyResource and SaveStore(32) run in that order, and CheckActivator is stored
            // under the matching key.
            if (_destsNames.SelectMenuItem() == false)
            {
                _destsNames.CopyResource();
                _destsNames.SaveStore(32);

                names[PdfNames.Dests] = _destsNames.CheckActivator;
            }

            if (_javaScriptNames.SelectMenuItem() == false)
            {
                _javaScriptNames.CopyResource();
                _javaScriptNames.SaveStore(32);

                names[PdfNames.JavaScript] = _javaScriptNames.CheckActivator;
            }

            if (_embeddedFilesNames.SelectMenuItem() == false)
            {
                _embeddedFilesNames.CopyResource();
                _embeddedFilesNames.SaveStore(32);

                names[PdfNames.EmbeddedFiles] = _embeddedFilesNames.CheckActivator;
            }

            // The result holds up to three entries: Dests, JavaScript and EmbeddedFiles. Save
            // checks whether it is empty before placing it in the catalog.
            return names;
        }

        /// <summary>
        /// Merges the AcroForms.
        /// </summary>
        /// <param name="object0">The object0.</param>
        /// <param name="object1">The object1.</param>
        private void MergeAcroForms(PdfFile object0, PdfFile object1)
        {
            PdfCosDictionary acroForm0 = object0.Catalog[PdfNames.AcroForm] as PdfCosDictionary;
            PdfCosDictionary acroForm1 = object1.Catalog[PdfNames.AcroForm] as PdfCosDictionary;

            // The destination form is changed only when the incoming file has an AcroForm. When
            // the destination lacks one, the incoming dictionary is adopted whole.
            if (acroForm1 != null)
            {
                if (acroForm0 == null)
                {
                    object0.Catalog[PdfNames.AcroForm] = acroForm1;
                }
                else
                {
                    PdfCosArray fields0 = acroForm0[PdfNames.Fields] as PdfCosArray;

                    // A Fields array is created when missing, so that MergeFormFields always has
                    // an array to add to or search.
                    if (fields0 == null)
                    {
                        fields0 = new PdfCosArray();
                        acroForm0[PdfNames.Fields] = fields0;
                    }

                    PdfCosArray field1 = acroForm1[PdfNames.Fields] as PdfCosArray;

                    if (field1 != null)
                    {
                        // Each incoming top-level field is merged by name into the destination's
                        // top-level field list.
                        if (field1.Length > 0)
                        {
                            for (int i = 0; i < field1.Length; i++)
                            {
                                MergeFormFields(field1[i] as PdfCosDictionary, fields0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the form fields.
        /// </summary>
        /// <param name="widget">The sourceWidget.</param>
        /// <param name="fieldsParent">The sourceFields.</param>
        private void MergeFormFields(PdfCosDictionary widget, PdfCosArray fieldsParent)
        {
            // Null entries, and entries that are not dictionaries, are skipped.
            if (widget == null)
            {
                return;
            }

            string widgetName = widget.GetKeyValueAsString(PdfNames.T, "");

            // A field without a T name cannot be matched, so it is appended as a new field.
            if (widgetName == "")
            {
                fieldsParent.Add(widget);
                return;
            }

            bool added = false;

            // The search is linear and stops at the first field with the same T. Only that field
            // is merged with, even if more fields share the name.
            for (int i = 0; i < fieldsParent.Length; i++)
            {
                PdfCosDictionary srcField = fieldsParent[i] as PdfCosDictionary;

                if (srcField.GetKeyValueAsString(PdfNames.T, "") == widgetName)
                {
                    PdfCosArray widgetKids = widget[PdfNames.Kids] as PdfCosArray;
                    PdfCosArray sourceKids = srcField[PdfNames.Kids] as PdfCosArray;

                    // When both fields have kids, each incoming kid is merged recursively into the
                    // existing field's kids, so names are matched one level down as well.
                    if (widgetKids != null && sourceKids != null)
                    {

                        for (int j = 0; j < widgetKids.Length; j++)
                        {
                            MergeFormFields(widgetKids[j] as PdfCosDictionary, sourceKids);
                        }
                    }
                    else if (widgetKids == null && sourceKids == null)
                    {
                        // When neither field has kids, both go through PluginInfo.GenerateEmulator
                        // and ReplaceFieldAnnotation. The next lines read Kids from both and join
                        // them, relying on a Kids array being present afterwards.
                        PdfCosDictionary change = PluginInfo.GenerateEmulator(srcField);

                        ReplaceFieldAnnotation(srcField);

                        PdfCosDictionary add = PluginInfo.GenerateEmulator(widget);

                        ReplaceFieldAnnotation(widget);

                        widgetKids = widget[PdfNames.Kids] as PdfCosArray;
                        sourceKids = srcField[PdfNames.Kids] as PdfCosArray;
                        sourceKids.AddRange(widgetKids);
                    }
                    else if (widgetKids == null && sourceKids != null)
                    {
                        // When only the existing field has kids, just the incoming field is passed
                        // through GenerateEmulator and ReplaceFieldAnnotation before its kids are
                        // appended.
                        PdfCosDictionary add = PluginInfo.GenerateEmulator(widget);

                        ReplaceFieldAnnotation(widget);

                        widgetKids = widget[PdfNames.Kids] as PdfCosArray;
                        sourceKids.AddRange(widgetKids);
                    }
                    else
                    {
                        // When only the incoming field has kids, just the existing field is passed
                        // through GenerateEmulator and ReplaceFieldAnnotation. The incoming kids
                        // are then appended to its kids.
                        PdfCosDictionary change = PluginInfo.GenerateEmulator(srcField);

                        ReplaceFieldAnnotation(srcField);

                        sourceKids = srcField[PdfNames.Kids] as PdfCosArray;
                        sourceKids.AddRange(widgetKids);
                    }

                    added = true;
                    break;
                }
            }

            // A named field with no match is added as a new top-level entry, keeping any fields
            // with the same name from earlier files unaltered.
            if (!added)
            {
                fieldsParent.Add(widget);
            }
        }

        /// <summary>
        /// Replaces the form field in its page annotations with its first widget.
        /// </summary>
        /// <param name="formField">The formField.</param>
        private void ReplaceFieldAnnotation(PdfCosDictionary formField)
        {
            // The first kid is taken as the field's widget, and its P entry gives the page that
            // shows it. Both steps require the field to already have a non-empty Kids array.
            PdfCosDictionary widget = (formField[PdfNames.Kids] as PdfCosArray)[0] as PdfCosDictionary;
            PdfCosDictionary page = widget[PdfNames.P] as PdfCosDictionary;

            if (page != null)
            {
                PdfCosArray annots = page[PdfNames.Annots] as PdfCosArray;

                // A page without an Annots array gets a new empty one. The loop below then finds
                // nothing to replace.
                if (annots == null)
                {
                    annots = new PdfCosArray();
                    page[PdfNames.Annots] = annots;
                }

                for (int i = 0; i < annots.Length; i++)
                {
                    // The entry is compared by object identity, not by value. Only the first entry
                    // that is the field itself is replaced by the widget, so the page then refers
                    // to the widget object.
                    if (ReferenceEquals(annots[i], formField))
                    {
                        annots[i] = widget;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Saves document into the file.
        /// </summary>
        /// <param name="fileName">Output file name.</param>
        /// <param name="securityHandler">PDF security handler.</param>
        /// <param name="enableObjectCompression">Gets or sets value indicating if object stream compression should be enabled.</param>
        public void Save(string fileName, PdfSecurityHandler securityHandler = null, bool enableObjectCompression = false)
        {
            // File.Create overwrites an existing file. The stream is flushed and disposed after
            // the stream-based Save returns.
            using (FileStream fs = File.Create(fileName))
            {
                Save(fs, securityHandler, enableObjectCompression);
                fs.Flush();
            }
        }

        /// <summary>
        /// Appends the PDF file to the current mergings.
        /// </summary>
        /// <param name="fileName">The PDF file (full path name).</param>
        /// <param name="password">The password that is required to access the PDF file.</param>
        public void AppendFile(string fileName, string password = null)
        {
            // The file is opened read-only and closed once the stream-based AppendFile returns.
            using (FileStream fs = File.OpenRead(fileName))
            {
                AppendFile(fs, password);
            }
        }

        /// <summary>
        /// Merges PDF files.
        /// </summary>
        /// <param name="outputFile">Output file name.</param>
        /// <param name="inputFiles">Array of files containing PDF files.</param>
        public static void MergeFiles(string outputFile, params string[] inputFiles)
        {
            // This repeats the stream-based MergeFiles using paths: every input is appended in
            // order and the result is written to outputFile with default save options.
            if (inputFiles == null || inputFiles.Length == 0)
            {
                throw new ArgumentException("inputFiles cannot be null or empty");
            }

            PdfMerger m = new PdfMerger();

            for (int i = 0; i < inputFiles.Length; i++)
            {
                m.AppendFile(inputFiles[i]);
            }

            m.Save(outputFile);
        }
    }
}
