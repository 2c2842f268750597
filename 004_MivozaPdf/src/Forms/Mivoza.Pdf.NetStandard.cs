/*
 * Wraps a document's AcroForm dictionary and keeps its /Fields tree in step with a
 * PdfFieldCollection. The constructor finds or creates the /AcroForm entry. IncreasePath rebuilds
 * the collection from /Fields, links each widget to the page whose /Annots holds it, and then
 * clears the ViewMemory flags through SelectMenuItem. SplitPackage grafts field dictionaries into
 * the tree and SplitProject prunes them. Field values move in and out as FDF, XFDF or plain XML,
 * with fields looked up by name on import. Flattening hands widgets or pages their own work and
 * can replace the AcroForm with an empty one.
 */
namespace Mivoza.Pdf.Forms
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Xml;
    using Mivoza.Pdf.LogicalStructure;
    using Mivoza.Pdf.NetStandard;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using XmlWriter = System.Xml.XmlWriter;
    using XmlWriterSettings = System.Xml.XmlWriterSettings;

    /// <summary>
    /// Holds the form-level dictionary, the owning document and the field collections built on top
    /// of them.
    /// </summary>
    public class PdfForm
    {
        /// <summary>
        /// Backs the internal DisposePane property.
        /// </summary>
        private bool formFlag;
        /// <summary>
        /// Backs IncreaseDrive; starts empty and can be replaced whole through that property.
        /// </summary>
        private Dictionary<string, object> customValues;
        private PdfFormFillOptions formFillOptions;
        /// <summary>
        /// The /AcroForm dictionary itself; ShowReference and the CosDictionary setter replace it,
        /// and most methods expect its /Fields entry to be a PdfCosArray.
        /// </summary>
        private PdfCosDictionary cosDictionary;
        private PdfFixedDocument document;
        private PdfFieldCollection fields;
        private PdfCalculatedFieldCollection calculatedFields;

        /// <summary>
        /// cosAcroForm is the dictionary that owns the /AcroForm entry, not the AcroForm itself. If
        /// that entry is missing, a new AcroForm with an empty /Fields array is made and stored
        /// back, so later code always finds a dictionary to work on.
        /// </summary>
        internal PdfForm(PdfFixedDocument document, PdfCosDictionary cosAcroForm)
        {
            this.document = document;
            // Because of the as cast, any value that is not a PdfCosDictionary counts as missing
            // and is overwritten by the new container below.
            this.cosDictionary = cosAcroForm[PdfNames.AcroForm] as PdfCosDictionary;
            if (this.cosDictionary == null)
            {
                this.cosDictionary = new PdfCosDictionaryContainer();
                this.cosDictionary[PdfNames.Fields] = new PdfCosArray();
                cosAcroForm[PdfNames.AcroForm] = this.cosDictionary;
            }
            // Both collections are created after cosDictionary is settled, since they receive this
            // form and may read it.
            this.fields = new PdfFieldCollection(this);
            this.calculatedFields = new PdfCalculatedFieldCollection(this);
            this.customValues = new Dictionary<string, object>();
            this.formFillOptions = new PdfFormFillOptions();
        }

        /// <summary>
        /// Adds a field under name. If a field with that name already exists, the new field's
        /// widgets are moved onto it. Otherwise the first dictionary from field.DetachDockingPane
        /// is grafted into /Fields, either merged with a top-level entry that has the same /T or
        /// appended as a new top-level field.
        /// </summary>
        internal void SplitPackage(PdfField field, string name)
        {
            if (this.fields[name] != null)
            {
                PdfField existingField = this.fields[name];
                // Both fields go through BatchBuildTemplate before any widget changes owner.
                existingField.BatchBuildTemplate();
                field.BatchBuildTemplate();
                for (int i = 0; i < field.Widgets.Count; i++)
                {
                    // The widget's link to its old field is cleared before it joins
                    // existingField's widget list.
                    field.Widgets[i].Field = null;
                    existingField.Widgets.Add(field.Widgets[i]);
                }
            }
            else
            {
                PdfCosDictionary dictionary = null;
                PdfCosArray resource = this.cosDictionary[PdfNames.Fields] as PdfCosArray;
                // Only the first dictionary of the list is inserted, so an empty list makes the
                // [0] index throw ArgumentOutOfRangeException.
                List<PdfCosDictionary> dictionaryList = field.DetachDockingPane;
                // A root already present in /Fields is left as it is, so adding the same field
                // twice does not duplicate it.
                if (resource.IndexOf(dictionaryList[0]) == -1)
                {
                    bool flag = false;
                    // ExtractRegistry returns "" when /T is missing, so two untitled entries
                    // compare as equal here.
                    string str = dictionaryList[0].ExtractRegistry("/T", "");
                    for (int k = 0; k < resource.Length; k++)
                    {
                        PdfCosDictionary dictionary2 = resource[k] as PdfCosDictionary;
                        if (dictionary2.ExtractRegistry("/T", "") == str)
                        {
                            flag = true;
                            dictionary = dictionary2;
                            resource = dictionary[PdfNames.Kids] as PdfCosArray;
                            break;
                        }
                    }
                    // Example: if the new root has /T "a" and /Fields already holds a dictionary
                    // with /T "a", the new root is not added; its kids are appended to the
                    // existing one's /Kids instead.
                    if (flag)
                    {
                        PluginInfo.GenerateEmulator(dictionary);
                        PluginInfo.GenerateEmulator(dictionaryList[0]);
                        PdfCosArray acos2 = dictionary[PdfNames.Kids] as PdfCosArray;
                        PdfCosArray array2 = dictionaryList[0][PdfNames.Kids] as PdfCosArray;
                        for (int m = 0; m < array2.Length; m++)
                        {
                            PdfCosDictionary dictionary3 = array2[m] as PdfCosDictionary;
                            acos2.Add(dictionary3);
                            // Each moved kid's /Parent is repointed at the surviving dictionary,
                            // so an upward walk such as the one in SplitProject reaches the merged
                            // node and not the discarded root.
                            dictionary3[PdfNames.Parent] = dictionary;
                        }
                    }
                    else
                    {
                        // dictionary is only assigned together with flag, so on this path the root
                        // always goes in as a top-level field with its /Parent set to null.
                        if (dictionary != null)
                        {
                            dictionaryList[0][PdfNames.Parent] = dictionary;
                        }
                        else
                        {
                            dictionaryList[0][PdfNames.Parent] = null;
                        }
                        resource.Add(dictionaryList[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a field from the tree and prunes every ancestor the removal leaves without kids.
        /// Starting at field.CopyResource, each node is detached from its parent's /Kids. The walk
        /// stops early when the parent still has other kids; otherwise the parent becomes the next
        /// node to remove.
        /// </summary>
        internal void SplitProject(PdfField field)
        {
            PdfCosDictionary copyResource = field.CopyResource;
            for (PdfCosDictionary parent = copyResource[PdfNames.Parent] as PdfCosDictionary; parent != null; parent = copyResource[PdfNames.Parent] as PdfCosDictionary)
            {
                PdfCosArray kids = parent[PdfNames.Kids] as PdfCosArray;
                // The walk stops at a parent with no /Kids array. This is how a top-level field is
                // reached, because IncreasePath sets its /Parent to the AcroForm dictionary, which
                // has /Fields but no /Kids.
                if (kids == null)
                {
                    break;
                }
                // /Parent is cleared before the node leaves the kids array, so the detached node
                // no longer points back into the tree.
                copyResource[PdfNames.Parent] = null;
                kids.Remove(copyResource);
                if (kids.Length > 0)
                {
                    // Setting copyResource to null marks that an ancestor still has other kids, so
                    // nothing is removed from /Fields below.
                    copyResource = null;
                    break;
                }
                copyResource = parent;
            }
            // Example: /Fields [A], A /Kids [B], B /Kids [C]. Removing C empties B, then removing
            // B empties A. A's parent is the AcroForm, which has no /Kids, so the walk stops and A
            // is removed from /Fields.
            if (copyResource != null)
            {
                (this.CosDictionary[PdfNames.Fields] as PdfCosArray).Remove(copyResource);
            }
        }

        /// <summary>
        /// Rebuilds the field collection from the /Fields array and attaches each widget to its
        /// page. The collection is cleared first, so repeated calls do not leave duplicates.
        /// </summary>
        internal void IncreasePath()
        {
            if (this.cosDictionary != null)
            {
                this.fields.Clear();
                PdfCosArray array = this.cosDictionary[PdfNames.Fields] as PdfCosArray;
                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosDictionary dictionary = array[i] as PdfCosDictionary;
                    // Top-level entries without a /Parent are pointed at the AcroForm dictionary.
                    // SplitProject relies on this to recognise where the upward walk must stop.
                    if ((dictionary != null) && (dictionary[PdfNames.Parent] == null))
                    {
                        dictionary[PdfNames.Parent] = this.cosDictionary;
                        dictionary.ViewMemory = false;
                    }
                }
                if (array != null)
                {
                    // The loop below reads this.fields after this call, which receives the field
                    // array and the freshly cleared collection.
                    PluginInfo.SplitMenu(array, this.fields);
                }
                for (int j = 0; j < this.fields.Count; j++)
                {
                    PdfField field = this.fields[j];
                    // Every field collected here is tied back to this form before its widgets are
                    // placed.
                    field.Form = this;
                    for (int k = 0; k < field.Widgets.Count; k++)
                    {
                        // A value of -1 means no page has claimed the widget yet. Pages are
                        // scanned in order and the first match ends the scan.
                        int num5 = -1;
                        for (int m = 0; m < this.document.Pages.Count; m++)
                        {
                            PdfCosDictionary contentStreamContainer = this.document.Pages[m].ContentStreamContainer;
                            PdfCosArray array3 = contentStreamContainer[PdfNames.Annots] as PdfCosArray;
                            if (array3 == null)
                            {
                                // /Annots may be an indirect reference rather than an inline
                                // array; in that case it is resolved through the document's object
                                // reader before the search.
                                PdfCosIndirectReference cosObject = contentStreamContainer[PdfNames.Annots] as PdfCosIndirectReference;
                                if (cosObject != null)
                                {
                                    array3 = this.document.CloseFile.SelectMenuItem.ExtractCommand(cosObject, this.document.CloseFile.SelectMenuItem.GenerateAssistant, true, "") as PdfCosArray;
                                }
                            }
                            if (array3 != null)
                            {
                                // The first test is the widget's own dictionary found in the
                                // annotation array by IndexOf.
                                if (array3.IndexOf(field.Widgets[k].NavigateConfig) != -1)
                                {
                                    num5 = m;
                                }
                                else if (field.Widgets[k].NavigateConfig is PdfCosDictionaryContainer containerConfig)
                                {
                                    PdfCosIndirectReference item = null;
                                    for (int num7 = 0; num7 < array3.Length; num7++)
                                    {
                                        item = array3[num7] as PdfCosIndirectReference;
                                        if (item != null)
                                        {
                                            if (item.ObjectNumber == containerConfig.OpenSelection)
                                            {
                                                num5 = m;
                                            }
                                        }
                                    }
                                }
                                if (num5 != -1)
                                {
                                    break;
                                }
                            }
                        }
                        // Example: a widget listed in the /Annots of page 2 (zero-based) sets num5
                        // to 2, and that page's Fields and the widget's Page are updated. A widget
                        // that no page lists keeps whatever Page it already had.
                        if (num5 >= 0)
                        {
                            this.document.Pages[num5].Fields.DisposePane(field);
                            field.Widgets[k].Page = this.document.Pages[num5];
                        }
                    }
                }
                // /Fields is read again before a recursive pass sets ViewMemory to false across
                // the whole tree. A new Random gives each call its own seed for the appearance
                // dictionaries.
                array = this.cosDictionary[PdfNames.Fields] as PdfCosArray;
                Dictionary<PdfCosDictionary, bool> quotes = new Dictionary<PdfCosDictionary, bool>();
                Random random = new Random();
                this.SelectMenuItem(array, false, quotes, random.Next());
            }
        }

        /// <summary>
        /// Drops every field and installs a new, empty AcroForm in the document catalog.
        /// FlattenFields calls this after the pages have been flattened.
        /// </summary>
        internal void ShowReference()
        {
            this.fields.Clear();
            this.cosDictionary = new PdfCosDictionaryContainer();
            this.cosDictionary[PdfNames.Fields] = new PdfCosArray();
            this.document.CloseFile.Catalog[PdfNames.AcroForm] = this.cosDictionary;
        }

        /// <summary>
        /// Walks a field array depth-first through /Kids, setting ViewMemory on each field
        /// dictionary. It also passes viewMemory and seed to JoinPackage on the /AP dictionary and
        /// on its /N entry when that entry is a dictionary. Only /N, not /AP itself, also gets
        /// ViewMemory set.
        /// </summary>
        internal void SelectMenuItem(PdfCosArray fieldArray, bool viewMemory, Dictionary<PdfCosDictionary, bool> visited, int seed)
        {
            for (int i = 0; i < fieldArray.Length; i++)
            {
                if (fieldArray[i] is PdfCosDictionary dictionary)
                {
                    // visited makes each dictionary be handled once, even when it is reachable
                    // from two places, which also stops the recursion from looping on a cyclic
                    // /Kids chain.
                    if (!visited.ContainsKey(dictionary))
                    {
                        dictionary.ViewMemory = viewMemory;
                        visited[dictionary] = true;
                        PdfCosArray array = dictionary[PdfNames.Kids] as PdfCosArray;
                        if (array != null)
                        {
                            this.SelectMenuItem(array, viewMemory, visited, seed);
                        }
                        PdfCosDictionary dictionary2 = dictionary[PdfNames.AP] as PdfCosDictionary;
                        if (dictionary2 != null)
                        {
                            dictionary2.JoinPackage(viewMemory, seed);
                            if (dictionary2[PdfNames.N] is PdfCosDictionary dictionary3)
                            {
                                dictionary3.ViewMemory = viewMemory;
                                dictionary3.JoinPackage(viewMemory, seed);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads field values from stream in the chosen format. The three checks are independent,
        /// so an unrecognised format reads nothing and changes nothing.
        /// </summary>
        public void ImportData(Stream stream, PdfFormDataFormat dataFormat)
        {
            if (dataFormat == PdfFormDataFormat.FDF)
            {
                MenuHelper fdf = MenuHelper.RemoveIcon(stream);
                this.CopyResource(fdf);
            }
            if (dataFormat == PdfFormDataFormat.XFDF)
            {
                VectorSet xfdf = VectorSet.DisposePane(stream);
                this.CopyResource(xfdf);
            }
            if (dataFormat == PdfFormDataFormat.XML)
            {
                this.ImportXml(stream);
            }
        }

        /// <summary>
        /// Applies each FDF field entry to the form field whose name equals its SplitPackage value.
        /// Unknown names are skipped.
        /// </summary>
        internal void CopyResource(MenuHelper fdf)
        {
            for (int i = 0; i < fdf.SearchBuilder.Count; i++)
            {
                DeviceDictionary dictionary = fdf.SearchBuilder[i];
                PdfField field = this.fields[dictionary.SplitPackage];
                if (field != null)
                {
                    try
                    {
                        // Any exception while one field takes its value is swallowed, so the
                        // import carries on with the remaining entries.
                        field.IncreasePath(dictionary);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the FDF overload for XFDF data. A null RemoveIcon list means nothing is
        /// imported.
        /// </summary>
        internal void CopyResource(VectorSet xfdf)
        {
            ActivityContext json = xfdf.RemoveIcon;
            if (json != null)
            {
                for (int i = 0; i < json.Count; i++)
                {
                    PdfField field = this.fields[json[i].SearchBuilder];
                    if (field != null)
                    {
                        try
                        {
                            field.ShowReference(json[i]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private void ImportXml(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            // The root element must be named fields, which is the root ExportXml writes; anything
            // else raises ArgumentException before any field is touched.
            if (document.Root.Name.Value != "fields")
            {
                throw new ArgumentException("The XML form data stream is not valid");
            }
            this.ImportXmlFields(document.Root.ChildNodes);
        }

        /// <summary>
        /// Walks XML elements recursively and assigns values to the fields named by their position
        /// under the root. A node with value children is a leaf whose values are those children's
        /// contents; any other node offers its own content as a single value.
        /// </summary>
        private void ImportXmlFields(List<XmlNode> nodes)
        {
            XmlName name = new XmlName("xfdf:original");
            for (int i = 0; i < nodes.Count; i++)
            {
                bool flag = false;
                string content = nodes[i].Content;
                string[] strArray2 = new string[] { content };
                if (nodes[i].ChildNodes.Count > 0)
                {
                    List<string> list = new List<string>();
                    for (int j = 0; j < nodes[i].ChildNodes.Count; j++)
                    {
                        if (nodes[i].ChildNodes[j].Name.LocalName == "value")
                        {
                            list.Add(nodes[i].ChildNodes[j].Content);
                        }
                    }
                    if (list.Count > 0)
                    {
                        strArray2 = list.ToArray();
                        flag = true;
                    }
                }
                XmlNode parentNode = nodes[i].ParentNode;
                // Only a leaf's own local name starts the path; for any other node the path is
                // built from its ancestors alone.
                string decrease = flag ? nodes[i].Name.LocalName : "";
                // The path is built by walking up to the fields root, joining names with dots. An
                // ancestor's xfdf:original attribute, as written by WriteXmlField for names that
                // start with a digit, replaces the element name.
                while (parentNode.Name.Value != "fields")
                {
                    if (decrease.Length > 0)
                    {
                        decrease = "." + decrease;
                    }
                    if (parentNode.Attributes.ContainsKey(name))
                    {
                        decrease = parentNode.Attributes[name] + decrease;
                    }
                    else
                    {
                        decrease = parentNode.Name.Value + decrease;
                    }
                    parentNode = parentNode.ParentNode;
                }
                // Example: in
                // <fields><person><name><value>A</value><value>B</value></name></person></fields>,
                // the name node is a leaf, its path becomes "person.name", and that field receives
                // ["A", "B"].
                PdfField field = this.fields[decrease];
                if (field != null)
                {
                    try
                    {
                        field.SelectMenuItem(strArray2);
                    }
                    catch
                    {
                    }
                }
                // Recursion happens only for nodes without value children, so value elements are
                // never looked up as fields themselves.
                if ((nodes[i].ChildNodes != null) && !flag)
                {
                    this.ImportXmlFields(nodes[i].ChildNodes);
                }
            }
        }

        /// <summary>
        /// Writes the form's values in the chosen format. pdfFileName goes into the FDF /F entry or
        /// the XFDF href; XML output does not use it.
        /// </summary>
        public void ExportData(Stream stream, PdfFormDataFormat format, string pdfFileName)
        {
            if (format == PdfFormDataFormat.FDF)
            {
                this.ExportFdf(stream, pdfFileName);
            }
            if (format == PdfFormDataFormat.XFDF)
            {
                this.ExportXfdf(stream, pdfFileName);
            }
            if (format == PdfFormDataFormat.XML)
            {
                this.ExportXml(stream);
            }
        }

        /// <summary>
        /// Writes a minimal FDF file: the header line, a single object numbered 1 holding the /FDF
        /// dictionary, and a trailer whose /Root points at that object. The stream is flushed but
        /// not closed.
        /// </summary>
        private void ExportFdf(Stream stream, string pdfFileName)
        {
            MenuContext context = new MenuContext(1, stream, new BookmarkScope(), false) {
                SplitProject = new long[2]
            };
            StreamSite.CheckActivator(stream, "%FDF-1.2\n");
            PdfCosDictionaryContainer container = new PdfCosDictionaryContainer();
            long num = container.GenerateAssistant(context, 1L);
            PdfCosDictionary dictionary = new PdfCosDictionary();
            dictionary[PdfNames.F] = new PdfCosString(pdfFileName);
            PdfCosArray array = new PdfCosArray();
            // The document ID is stored twice, filling both slots of the two-element /ID array
            // with the same string.
            PdfCosRawString item = new PdfCosRawString(EditorTable.ReduceTreeNode(this.document.ID));
            array.Add(item);
            array.Add(item);
            dictionary[PdfNames.ID] = array;
            PdfCosArray array2 = new PdfCosArray();
            dictionary[PdfNames.Fields] = array2;
            if (this.cosDictionary[PdfNames.Fields] is PdfCosArray array3)
            {
                for (int i = 0; i < array3.Length; i++)
                {
                    PdfCosDictionary dictionary2 = array3[i] as PdfCosDictionary;
                    this.CopyFdfField(array2, dictionary2);
                }
            }
            container[PdfNames.FDF] = dictionary;
            container.Save(context, 1L);
            StreamSite.CheckActivator(stream, "trailer\n<</Root 1 0 R>>\n");
            stream.Flush();
        }

        /// <summary>
        /// Copies a field subtree into target, keeping only /T, /Kids and /V. An entry without /T
        /// is skipped together with all of its kids.
        /// </summary>
        private void CopyFdfField(PdfCosArray target, PdfCosDictionary source)
        {
            PdfCosObject obj2 = source[PdfNames.T];
            if (obj2 != null)
            {
                PdfCosDictionary dictionary = new PdfCosDictionary();
                dictionary[PdfNames.T] = obj2;
                if (source[PdfNames.Kids] is PdfCosArray array)
                {
                    PdfCosArray array2 = new PdfCosArray();
                    dictionary[PdfNames.Kids] = array2;
                    for (int i = 0; i < array.Length; i++)
                    {
                        PdfCosDictionary dictionary2 = array[i] as PdfCosDictionary;
                        this.CopyFdfField(array2, dictionary2);
                    }
                }
                if (source[PdfNames.V] != null)
                {
                    dictionary[PdfNames.V] = source[PdfNames.V];
                }
                target.Add(dictionary);
            }
        }

        /// <summary>
        /// Writes an XFDF document: the xfdf root in its namespace, an f element with the file
        /// name, an ids element, and the fields tree. The writer is flushed but not closed, so the
        /// stream stays open for the caller.
        /// </summary>
        private void ExportXfdf(Stream stream, string pdfFileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings {
                Encoding = Encoding.UTF8
            };
            XmlWriter writer = XmlWriter.Create(stream, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement("", "xfdf", "http://ns.adobe.com/xfdf/");
            writer.WriteAttributeString("xmlns", "http://ns.adobe.com/xfdf/");
            writer.WriteStartElement("f");
            writer.WriteAttributeString("href", pdfFileName);
            writer.WriteEndElement();
            writer.WriteStartElement("ids");
            string str = EditorTable.ReduceTreeNode(this.document.ID);
            // The first and last characters of the ID string are dropped. A result shorter than
            // two characters makes Substring throw.
            str = str.Substring(1, str.Length - 2);
            writer.WriteAttributeString("original", str);
            writer.WriteAttributeString("modified", str);
            writer.WriteEndElement();
            writer.WriteStartElement("fields");
            if (this.CosDictionary[PdfNames.Fields] is PdfCosArray array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosDictionary dictionary = array[i] as PdfCosDictionary;
                    this.WriteXfdfField(writer, dictionary);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Writes one field element per entry that has a /T or /Kids, nesting the kids inside it. A
        /// parent with kids but no /T is still written, with an empty name.
        /// </summary>
        private void WriteXfdfField(XmlWriter writer, PdfCosDictionary fieldDictionary)
        {
            string str = fieldDictionary.ExtractRegistry("/T", "");
            string str2 = fieldDictionary.ExtractRegistry("/V", "");
            PdfCosArray array = fieldDictionary[PdfNames.V] as PdfCosArray;
            PdfCosArray array2 = fieldDictionary[PdfNames.Kids] as PdfCosArray;
            if ((str != "") || (array2 != null))
            {
                writer.WriteStartElement("field");
                writer.WriteAttributeString("name", str);
                if (array2 != null)
                {
                    for (int i = 0; i < array2.Length; i++)
                    {
                        PdfCosDictionary dictionary = array2[i] as PdfCosDictionary;
                        this.WriteXfdfField(writer, dictionary);
                    }
                }
                // An array /V yields one value element per item through ToString. Otherwise a
                // non-empty string /V yields a single value element.
                if (array != null)
                {
                    for (int j = 0; j < array.Length; j++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(array[j].ToString());
                        writer.WriteEndElement();
                    }
                }
                else if (str2 != "")
                {
                    writer.WriteStartElement("value");
                    // A /V that is a PDF name loses its leading slash and goes through
                    // OutlineResolver.SplitMenu. For example, "/Yes" becomes "Yes" before that
                    // call.
                    if (str2.StartsWith("/"))
                    {
                        str2 = str2.Substring(1);
                        str2 = OutlineResolver.SplitMenu(str2);
                    }
                    writer.WriteString(str2);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a fields root containing one element per top-level field. This is the layout
        /// ImportXml reads back.
        /// </summary>
        private void ExportXml(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings {
                Encoding = Encoding.UTF8
            };
            XmlWriter writer = XmlWriter.Create(stream, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement("fields");
            if (this.CosDictionary[PdfNames.Fields] is PdfCosArray array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosDictionary dictionary = array[i] as PdfCosDictionary;
                    this.WriteXmlField(writer, dictionary);
                }
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Writes a field as an element named after its /T. Fields without /T are skipped along
        /// with their kids.
        /// </summary>
        private void WriteXmlField(XmlWriter writer, PdfCosDictionary fieldDictionary)
        {
            string resource = fieldDictionary.ExtractRegistry("/T", "");
            string str2 = fieldDictionary.ExtractRegistry("/V", "");
            PdfCosArray array = fieldDictionary[PdfNames.V] as PdfCosArray;
            PdfCosArray array2 = fieldDictionary[PdfNames.Kids] as PdfCosArray;
            if (resource != "")
            {
                // XML element names cannot begin with a digit, so such a field is written as a
                // field element carrying its real name in xfdf:original. ImportXmlFields reads
                // that attribute back when building paths.
                if (char.IsDigit(resource[0]))
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("xfdf:original", resource);
                }
                else
                {
                    writer.WriteStartElement(resource);
                }
                if (array2 != null)
                {
                    for (int i = 0; i < array2.Length; i++)
                    {
                        PdfCosDictionary dictionary = array2[i] as PdfCosDictionary;
                        this.WriteXmlField(writer, dictionary);
                    }
                }
                // Array values become value children, which ImportXmlFields treats as a leaf. A
                // single value is written as plain text, which the import reads as the node's
                // content.
                if (array != null)
                {
                    for (int j = 0; j < array.Length; j++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(array[j].ToString());
                        writer.WriteEndElement();
                    }
                }
                else if (str2 != "")
                {
                    if (str2.StartsWith("/"))
                    {
                        str2 = str2.Substring(1);
                        str2 = OutlineResolver.SplitMenu(str2);
                    }
                    writer.WriteString(str2);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Hands each page its flattening step, then replaces the AcroForm with an empty one
        /// through ShowReference, so the form no longer lists any fields.
        /// </summary>
        public void FlattenFields()
        {
            bool formFields = false;
            for (int i = 0; i < this.document.Pages.Count; i++)
            {
                this.document.Pages[i].ExtractXmlFile(formFields);
            }
            this.ShowReference();
        }

        public void FlattenField(PdfField field)
        {
            this.FlattenField(field, null);
        }

        /// <summary>
        /// Widgets are visited from the last index down, which keeps the loop valid if Flatten
        /// removes the widget from the list. structureElement may be null, as the one-argument
        /// overload passes.
        /// </summary>
        public void FlattenField(PdfField field, PdfStructureElement structureElement)
        {
            for (int i = field.Widgets.Count - 1; i >= 0; i--)
            {
                field.Widgets[i].Flatten(structureElement);
            }
        }

        internal bool DisposePane
        {
            get
            {
                return this.formFlag;
            }
            set
            {
                this.formFlag = value;
            }
        }

        internal Dictionary<string, object> IncreaseDrive
        {
            get
            {
                return this.customValues;
            }
            set
            {
                this.customValues = value;
            }
        }

        /// <summary>
        /// The constructor sets a default and the setter rejects null, so this property never
        /// returns null.
        /// </summary>
        public PdfFormFillOptions FormFillOptions
        {
            get
            {
                return this.formFillOptions;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("FormFillOptions");
                }
                this.formFillOptions = value;
            }
        }

        /// <summary>
        /// The internal setter swaps the dictionary without touching the catalog or the field
        /// collection.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return this.cosDictionary;
            }
            internal set
            {
                this.cosDictionary = value;
            }
        }

        internal PdfFixedDocument SelectReference
        {
            get
            {
                return this.document;
            }
        }

        public PdfFieldCollection Fields
        {
            get
            {
                return this.fields;
            }
        }

        public PdfCalculatedFieldCollection CalculatedFields
        {
            get
            {
                return this.calculatedFields;
            }
        }

        /// <summary>
        /// Reads /NeedAppearances with false as the default when the key is absent. The setter
        /// always writes an explicit boolean, so setting false stores false instead of removing the
        /// key.
        /// </summary>
        public bool NeedAppearances
        {
            get
            {
                return this.cosDictionary.GetKeyValueAsBool(PdfNames.NeedAppearances, false);
            }
            set
            {
                this.cosDictionary[PdfNames.NeedAppearances] = new PdfCosBoolean(value);
            }
        }
    }
}
