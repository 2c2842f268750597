/*
 * Keeps a PDF's XMP metadata packet inside a COS stream and can regenerate that packet from
 * document information. The public constructor creates a Metadata/XML stream with an empty block
 * stream and defaults of part "1" and conformance "B". The internal constructor wraps a stream
 * that already exists. Metadata reads or replaces the raw UTF-8 bytes directly. BatchBuildEmulator
 * parses the current bytes, merges document information into Dublin Core, PDF and XMP basic
 * descriptions, and optionally adds PDF/UA and PDF/A identification controlled by SelectMenuItem
 * and SplitProject, then rewrites the whole stream. Its private helpers share one XmlNameCache per
 * rebuild and use a find-or-create pattern, so a rebuild over earlier output updates the nodes it
 * finds.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.NetStandard;
using System;
using System.Collections.Generic;
using System.Text;
using XmlWriter = System.Xml.XmlWriter;
using XmlWriterSettings = System.Xml.XmlWriterSettings;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Holds the metadata stream along with the flags and values that BatchBuildEmulator reads when
    /// it rebuilds the packet. Setting a property only stores a field; the stream does not change
    /// until the next rebuild.
    /// </summary>
    public class PdfXmpMetadata
    {
        /// <summary>
        /// The stream whose body is parsed at the start of a rebuild and overwritten at its end.
        /// SplitPackage returns this same instance.
        /// </summary>
        private PdfCosStream stream;
        /// <summary>
        /// When true, BatchBuildEmulator adds or updates the PDF/A identification and
        /// extension-schema descriptions.
        /// </summary>
        private bool pdfAEnabled;
        /// <summary>
        /// Written into pdfaid:part and also into pdfuaid:part. The public constructor sets it to
        /// "1"; the stream-wrapping constructor leaves it null.
        /// </summary>
        private string partNumber;
        /// <summary>
        /// Written into pdfaid:conformance. It defaults to "B" only in the public constructor.
        /// </summary>
        private string conformanceLevel;
        /// <summary>
        /// When true, BatchBuildEmulator ensures a pdfuaid description exists and sets its part.
        /// </summary>
        private bool pdfUaEnabled;
        /// <summary>
        /// Raw RDF for a packet that has no extension description yet: one description that
        /// declares the extension schemas and their properties, then a separate pdfaid description.
        /// string.Format fills {0} with partNumber and {1} with conformanceLevel, and the literal
        /// has no other braces. For example, part "2" and level "U" produce a pdfaid:part of 2 and
        /// a pdfaid:conformance of U.
        /// </summary>
        private const string PdfAExtensionTemplate = @"<rdf:Description rdf:about=""""
    xmlns:pdfaExtension=""http://www.aiim.org/pdfa/ns/extension/""    xmlns:pdfaSchema=""http://www.aiim.org/pdfa/ns/schema#""    xmlns:pdfaProperty=""http://www.aiim.org/pdfa/ns/property#"">
<pdfaExtension:schemas>
   <rdf:Bag>
      <rdf:li rdf:parseType=""Resource"">
         <pdfaSchema:namespaceURI>http://ns.adobe.com/pdf/1.3/</pdfaSchema:namespaceURI>
         <pdfaSchema:prefix>pdf</pdfaSchema:prefix>
         <pdfaSchema:schema>Adobe PDF Schema</pdfaSchema:schema>
         <pdfaSchema:property>
            <rdf:Seq>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>A name object indicating whether the document has been modified to include trapping information</pdfaProperty:description>
                  <pdfaProperty:name>Trapped</pdfaProperty:name>
                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>
               </rdf:li>
            </rdf:Seq>
         </pdfaSchema:property>
      </rdf:li>
      <rdf:li rdf:parseType=""Resource"">
         <pdfaSchema:namespaceURI>http://ns.adobe.com/xap/1.0/mm/</pdfaSchema:namespaceURI>
         <pdfaSchema:prefix>xmpMM</pdfaSchema:prefix>
         <pdfaSchema:schema>XMP Media Management Schema</pdfaSchema:schema>
         <pdfaSchema:property>
            <rdf:Seq>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>UUID based identifier for specific incarnation of a document</pdfaProperty:description>
                  <pdfaProperty:name>InstanceID</pdfaProperty:name>
                  <pdfaProperty:valueType>URI</pdfaProperty:valueType>
               </rdf:li>
            </rdf:Seq>
         </pdfaSchema:property>
      </rdf:li>
      <rdf:li rdf:parseType=""Resource"">
         <pdfaSchema:namespaceURI>http://www.aiim.org/pdfa/ns/id/</pdfaSchema:namespaceURI>
         <pdfaSchema:prefix>pdfaid</pdfaSchema:prefix>
         <pdfaSchema:schema>PDF/A ID Schema</pdfaSchema:schema>
         <pdfaSchema:property>
            <rdf:Seq>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>Part of PDF/A standard</pdfaProperty:description>
                  <pdfaProperty:name>part</pdfaProperty:name>
                  <pdfaProperty:valueType>Integer</pdfaProperty:valueType>
               </rdf:li>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>Amendment of PDF/A standard</pdfaProperty:description>
                  <pdfaProperty:name>amd</pdfaProperty:name>
                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>
               </rdf:li>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>Conformance level of PDF/A standard</pdfaProperty:description>
                  <pdfaProperty:name>conformance</pdfaProperty:name>
                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>
               </rdf:li>
            </rdf:Seq>
         </pdfaSchema:property>
      </rdf:li>
   </rdf:Bag>
</pdfaExtension:schemas>
</rdf:Description>
<rdf:Description rdf:about="""" xmlns:pdfaid=""http://www.aiim.org/pdfa/ns/id/"">
    <pdfaid:part>{0}</pdfaid:part>
    <pdfaid:conformance>{1}</pdfaid:conformance>
</rdf:Description>
";
        private string copyResourceValue;
        private string saveStoreValue;
        private string detachDockingPaneValue;
        /// <summary>
        /// Format text with a single {0} placeholder for a pdfuaid part description.
        /// </summary>
        private const string PdfUaTemplate = @"<rdf:Description rdf:about="""" xmlns:pdfuaid=""http://www.aiim.org/pdfua/ns/id/"">
    <pdfuaid:part>{0}</pdfuaid:part>
</rdf:Description>
";

        /// <summary>
        /// Makes a writable, empty metadata stream tagged Type Metadata and Subtype XML. Metadata
        /// and BatchBuildEmulator therefore have an InternalStream from the start.
        /// </summary>
        public PdfXmpMetadata()
        {
            this.stream = new PdfCosStream();
            this.stream[PdfNames.Type] = PdfNames.Metadata;
            this.stream[PdfNames.Subtype] = PdfNames.XML;

            // A PdfBlockStream body matches the cast that the Metadata getter applies to
            // DecodedStream.
            this.stream.InternalStream = new PdfBlockStream();

            this.partNumber = "1";
            this.conformanceLevel = "B";
        }

        /// <summary>
        /// Wraps an existing stream without touching its dictionary. partNumber and
        /// conformanceLevel stay null until IncreasePath and ShowReference set them. A PDF/A or
        /// PDF/UA rebuild writes those values as node content.
        /// </summary>
        internal PdfXmpMetadata(PdfCosStream cosStream)
        {
            this.stream = cosStream;
        }

        /// <summary>
        /// Returns the stored stream instance itself, the same one that rebuilds write into.
        /// </summary>
        internal PdfCosStream SplitPackage
        {
            get { return this.stream; }
        }

        /// <summary>
        /// Backs pdfAEnabled and turns PDF/A identification on or off for the next
        /// BatchBuildEmulator call.
        /// </summary>
        internal bool SplitProject
        {
            get { return this.pdfAEnabled; }
            set { this.pdfAEnabled = value; }
        }

        /// <summary>
        /// Backs partNumber, which both the PDF/A and the PDF/UA identification use.
        /// </summary>
        internal string IncreasePath
        {
            get { return this.partNumber; }
            set { this.partNumber = value; }
        }

        /// <summary>
        /// Backs conformanceLevel, which is written only into pdfaid:conformance.
        /// </summary>
        internal string ShowReference
        {
            get { return this.conformanceLevel; }
            set { this.conformanceLevel = value; }
        }

        /// <summary>
        /// Backs pdfUaEnabled, which enables the pdfuaid description on rebuild.
        /// </summary>
        internal bool SelectMenuItem
        {
            get { return this.pdfUaEnabled; }
            set { this.pdfUaEnabled = value; }
        }

        internal string CopyResource
        {
            get { return this.copyResourceValue; }
            set { this.copyResourceValue = value; }
        }

        internal string SaveStore
        {
            get { return this.saveStoreValue; }
            set { this.saveStoreValue = value; }
        }

        internal string DetachDockingPane
        {
            get { return this.detachDockingPaneValue; }
            set { this.detachDockingPaneValue = value; }
        }

        /// <summary>
        /// Raw text access to the packet that bypasses the XML model entirely.
        /// </summary>
        public string Metadata
        {
            get
            {
                // Takes the bytes from DecodedStream, the same source that BatchBuildEmulator
                // parses, and decodes them as UTF-8.
                byte[] bytes = (this.stream.DecodedStream as PdfBlockStream).ToArray();
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }

            set
            {
                // Null is treated as an empty string, so the stream body becomes zero bytes long.
                if (value == null)
                {
                    value = "";
                }

                byte[] bytes = Encoding.UTF8.GetBytes(value);
                // The Filter entry is cleared because the new bytes are written unencoded. A
                // leftover filter entry would describe plain text as encoded.
                this.stream[PdfNames.Filter] = null;

                // Truncating first makes the new bytes the whole body instead of mixing them with
                // the old content.
                this.stream.InternalStream.SetLength(0);
                this.stream.InternalStream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Regenerates the full packet from the stream's current XML plus documentInformation. Any
        /// exception from parsing, node handling or writing is caught and discarded. A failure
        /// after the truncation near the end therefore leaves the stream with whatever had been
        /// written by then.
        /// </summary>
        internal void BatchBuildEmulator(PdfDocumentInformation documentInformation)
        {
            // xmlDocument becomes the result tree. xmlDocument2 holds what is parsed from the
            // stream until the code knows whether its root is already an xmpmeta element.
            XmlDocument xmlDocument = new XmlDocument();
            XmlDocument xmlDocument2 = new XmlDocument();

            try
            {
                // One cache serves every helper in this rebuild, so all element and attribute
                // names come from the same cache.
                XmlNameCache xmlNameCache = new XmlNameCache();

                // An empty body skips parsing, so a fresh instance starts from an empty tree.
                if (this.stream.InternalStream.Length > 0)
                {
                    xmlDocument2.Load(this.stream.DecodedStream);
                    if (xmlDocument2.Root != null)
                    {
                        // Only the local name is compared, so an xmpmeta root under any prefix is
                        // adopted as it is.
                        if (xmlDocument2.Root.Name.LocalName == "xmpmeta")
                        {
                            xmlDocument = xmlDocument2;
                            xmlDocument2 = null;
                        }
                    }
                }

                // Reached with no root when the stream was empty, when parsing gave no root, or
                // when the parsed root was not xmpmeta. In each case a new x:xmpmeta wrapper is
                // built.
                if (xmlDocument.Root == null)
                {
                    xmlDocument.Root = new XmlNode(xmlNameCache.GetName("x:xmpmeta"));
                    xmlDocument.Root.Attributes = new Dictionary<XmlName, string>();
                    xmlDocument.Root.Attributes[xmlNameCache.GetName("xmlns:x")] = "adobe:ns:meta/";
                    xmlDocument.Root.XmlNamespace = xmlNameCache.GetName("xmlns:x");

                    // A parsed document with some other root, such as a bare rdf:RDF, is moved
                    // under the new wrapper rather than dropped.
                    if (xmlDocument2 != null)
                    {
                        if (xmlDocument2.Root != null)
                        {
                            xmlDocument.Root.ChildNodes.Add(xmlDocument2.Root);
                            xmlDocument2.Root.ParentNode = xmlDocument.Root;
                            xmlDocument2 = null;
                        }
                    }
                }

                // rdf:RDF is looked up under the xmpmeta root and created with its own namespace
                // declaration when it is absent.
                XmlNode rdfNode = xmlDocument.Root.SelectSingleNode("rdf:RDF");
                if (rdfNode == null)
                {
                    rdfNode = new XmlNode(xmlNameCache.GetName("rdf:RDF"));
                    rdfNode.Attributes = new Dictionary<XmlName, string>();
                    rdfNode.Attributes[xmlNameCache.GetName("xmlns:rdf")] = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
                    rdfNode.XmlNamespace = xmlNameCache.GetName("xmlns:rdf");

                    xmlDocument.Root.ChildNodes.Add(rdfNode);
                    rdfNode.ParentNode = xmlDocument.Root;
                }

                // This overload is called with rdf:Description, an xmlns attribute name and null.
                // The code treats the result as the description declaring that prefix; when the
                // result is null, a new description carrying the declaration is created.
                XmlNode dcNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:dc", null);
                XmlNode formatNode;

                // dc:format is added only when the description is new. An existing dc description
                // keeps whatever format it already has.
                if (dcNode == null)
                {
                    dcNode = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                    dcNode.Attributes = new Dictionary<XmlName, string>();
                    dcNode.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                    dcNode.Attributes[xmlNameCache.GetName("xmlns:dc")] = "http://purl.org/dc/elements/1.1/";
                    rdfNode.ChildNodes.Add(dcNode);
                    dcNode.ParentNode = rdfNode;

                    formatNode = new XmlNode(xmlNameCache.GetName("dc:format"));
                    formatNode.Content = "application/pdf";
                    dcNode.ChildNodes.Add(formatNode);
                    formatNode.ParentNode = dcNode;
                }

                // Runs on both found and new descriptions, so title, description, subject and
                // creator are refreshed from documentInformation on every rebuild.
                this.UpdateDublinCore(dcNode, xmlNameCache, documentInformation);
                XmlNode pdfNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdf", null);

                if (pdfNode == null)
                {
                    pdfNode = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                    pdfNode.Attributes = new Dictionary<XmlName, string>();
                    pdfNode.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                    pdfNode.Attributes[xmlNameCache.GetName("xmlns:pdf")] = "http://ns.adobe.com/pdf/1.3/";
                    rdfNode.ChildNodes.Add(pdfNode);
                    pdfNode.ParentNode = rdfNode;
                }

                // Sets the PDF-schema properties Keywords and Producer on the found or new
                // description.
                this.UpdatePdfSchema(pdfNode, xmlNameCache, documentInformation);
                XmlNode xmpNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:xmp", null);

                if (xmpNode == null)
                {
                    xmpNode = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                    xmpNode.Attributes = new Dictionary<XmlName, string>();
                    xmpNode.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                    xmpNode.Attributes[xmlNameCache.GetName("xmlns:xmp")] = "http://ns.adobe.com/xap/1.0/";
                    rdfNode.ChildNodes.Add(xmpNode);
                    xmpNode.ParentNode = rdfNode;
                }

                // Sets CreatorTool and the creation and modification dates on the xmp description.
                this.UpdateXmpBasic(xmpNode, xmlNameCache, documentInformation);

                // Nothing in this method deletes a pdfuaid description. Switching the flag off
                // later leaves an existing one in the packet.
                if (this.pdfUaEnabled)
                {
                    XmlNode pdfuaidNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdfuaid", null);
                    if (pdfuaidNode == null)
                    {
                        pdfuaidNode = new XmlNode(xmlNameCache.GetName("rdf:Description"));
                        pdfuaidNode.Attributes = new Dictionary<XmlName, string>();
                        pdfuaidNode.Attributes[xmlNameCache.GetName("rdf:about")] = "";
                        pdfuaidNode.Attributes[xmlNameCache.GetName("xmlns:pdfuaid")] = "http://www.aiim.org/pdfua/ns/id/";
                        rdfNode.ChildNodes.Add(pdfuaidNode);
                        pdfuaidNode.ParentNode = rdfNode;
                    }

                    // pdfuaid:part takes its content from partNumber, the same field that feeds
                    // pdfaid:part.
                    this.UpdatePdfUaId(pdfuaidNode, xmlNameCache);
                }

                // PDF/A handling branches on whether an extension-schema description is already
                // present.
                if (this.pdfAEnabled)
                {
                    XmlNode pdfaExtensionNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdfaExtension", null);
                    if (pdfaExtensionNode != null)
                    {
                        XmlNode pdfaidNode = rdfNode.SelectSingleNode("rdf:Description", "xmlns:pdfaid", null);
                        // Example: the first PDF/A rebuild inserts the template, so the packet
                        // holds an extension description and a separate pdfaid description. On a
                        // later rebuild the extension is found, that pdfaid description is
                        // removed, and part and conformance are written onto the extension
                        // description instead. Without the removal there would be two sets of
                        // identification values. The inequality check keeps the node when both
                        // lookups return the same description.
                        if (pdfaidNode != null && pdfaidNode != pdfaExtensionNode)
                        {
                            rdfNode.ChildNodes.Remove(pdfaidNode);
                        }
                        this.UpdatePdfAExtension(pdfaExtensionNode, xmlNameCache);
                    }
                    else
                    {
                        // With no extension description, the whole template goes in as a single
                        // raw node. partNumber and conformanceLevel are fixed into its text at
                        // this point.
                        pdfaExtensionNode = new XmlRawNode(string.Format(PdfAExtensionTemplate, this.partNumber, this.conformanceLevel));

                        rdfNode.ChildNodes.Add(pdfaExtensionNode);
                        pdfaExtensionNode.ParentNode = rdfNode;
                    }
                }

                // The body is rebuilt from scratch in a fixed order. The stream is truncated, the
                // xpacket begin text goes to StreamSite.CheckActivator with the stream, then the
                // tree is serialized, then the end text goes through the same call.
                this.stream.InternalStream.SetLength(0);
                StreamSite.CheckActivator(this.stream.InternalStream, "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\r\n");

                // Output is UTF-8 and indented. The XML declaration is omitted because the xpacket
                // instruction leads the packet. Character checking is off, so characters outside
                // the XML range in document information do not make the writer throw.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;
                settings.CheckCharacters = false;
                settings.OmitXmlDeclaration = true;
                XmlWriter writer = XmlWriter.Create(this.stream.InternalStream, settings);

                xmlDocument.Root.Save(writer);

                // Flushing pushes buffered XML into the stream before the end text is added.
                // Without it, the end text could land before the tail of the XML.
                writer.Flush();

                StreamSite.CheckActivator(this.stream.InternalStream, "\r\n<?xpacket end=\"w\"?>");
            }
            catch { }
        }

        /// <summary>
        /// dc:title and dc:description are each reused or created, emptied, and given one rdf:Alt
        /// holding a single x-default rdf:li with Title or Subject. Clearing first drops any
        /// earlier value, including other language alternatives.
        /// </summary>
        private void UpdateDublinCore(XmlNode descriptionNode, XmlNameCache nameCache, PdfDocumentInformation info)
        {
            XmlNode titleNode = descriptionNode.SelectSingleNode("dc:title");
            if (titleNode == null)
            {
                titleNode = new XmlNode(nameCache.GetName("dc:title"));
                descriptionNode.ChildNodes.Add(titleNode);
                titleNode.ParentNode = descriptionNode;
            }
            titleNode.ChildNodes.Clear();

            XmlNode node = new XmlNode(nameCache.GetName("rdf:Alt"));
            titleNode.ChildNodes.Add(node);
            node.ParentNode = titleNode;

            XmlNode node2 = new XmlNode(nameCache.GetName("rdf:li"));
            node.ChildNodes.Add(node2);
            node2.ParentNode = node;
            node2.Attributes = new Dictionary<XmlName, string>();
            node2.Attributes[nameCache.GetName("xml:lang")] = "x-default";
            node2.Content = info.Title;

            XmlNode subjectNode = descriptionNode.SelectSingleNode("dc:description");
            if (subjectNode == null)
            {
                subjectNode = new XmlNode(nameCache.GetName("dc:description"));
                descriptionNode.ChildNodes.Add(subjectNode);
                subjectNode.ParentNode = descriptionNode;
            }
            subjectNode.ChildNodes.Clear();

            node = new XmlNode(nameCache.GetName("rdf:Alt"));
            subjectNode.ChildNodes.Add(node);
            node.ParentNode = subjectNode;

            node2 = new XmlNode(nameCache.GetName("rdf:li"));
            node.ChildNodes.Add(node2);
            node2.ParentNode = node;
            node2.Attributes = new Dictionary<XmlName, string>();
            node2.Attributes[nameCache.GetName("xml:lang")] = "x-default";
            node2.Content = info.Subject;

            // dc:subject is touched only when Keywords is non-empty, so with empty keywords an
            // existing dc:subject keeps its old items. Keywords must be non-null here because its
            // Length is read.
            if (info.Keywords.Length > 0)
            {
                XmlNode keywordsNode = descriptionNode.SelectSingleNode("dc:subject");
                if (keywordsNode == null)
                {
                    keywordsNode = new XmlNode(nameCache.GetName("dc:subject"));
                    descriptionNode.ChildNodes.Add(keywordsNode);
                    keywordsNode.ParentNode = descriptionNode;
                }
                keywordsNode.ChildNodes.Clear();

                XmlNode node6 = new XmlNode(nameCache.GetName("rdf:Bag"));
                keywordsNode.ChildNodes.Add(node6);
                node6.ParentNode = keywordsNode;

                // The string is split on commas and semicolons, and each piece is trimmed. For
                // example, "pdf; xmp, report" gives three items: "pdf", "xmp" and "report". Empty
                // pieces are kept, so "a,,b" yields an empty middle item.
                var keywords = info.Keywords.Split(new char[] { ',', ';' });
                for (int i = 0; i < keywords.Length; i++)
                {
                    node2 = new XmlNode(nameCache.GetName("rdf:li"));
                    node6.ChildNodes.Add(node2);
                    node2.ParentNode = node6;
                    node2.Content = keywords[i].Trim();
                }
            }

            // dc:creator is rebuilt as an rdf:Seq with one rdf:li holding the whole Author string.
            // Several names in that string therefore stay in a single item.
            XmlNode authorNode = descriptionNode.SelectSingleNode("dc:creator");
            if (authorNode == null)
            {
                authorNode = new XmlNode(nameCache.GetName("dc:creator"));
                descriptionNode.ChildNodes.Add(authorNode);
                authorNode.ParentNode = descriptionNode;
            }
            authorNode.ChildNodes.Clear();

            node = new XmlNode(nameCache.GetName("rdf:Seq"));
            authorNode.ChildNodes.Add(node);
            node.ParentNode = authorNode;

            node2 = new XmlNode(nameCache.GetName("rdf:li"));
            node.ChildNodes.Add(node2);
            node2.ParentNode = node;
            node2.Content = info.Author;
        }

        /// <summary>
        /// Unlike the Dublin Core properties, these are plain text elements whose Content is
        /// replaced directly. pdf:Keywords keeps the unsplit keywords string.
        /// </summary>
        private void UpdatePdfSchema(XmlNode descriptionNode, XmlNameCache nameCache, PdfDocumentInformation info)
        {
            XmlNode keywordsNode = descriptionNode.SelectSingleNode("pdf:Keywords");
            if (keywordsNode == null)
            {
                keywordsNode = new XmlNode(nameCache.GetName("pdf:Keywords"));
                descriptionNode.ChildNodes.Add(keywordsNode);
                keywordsNode.ParentNode = descriptionNode;
            }
            keywordsNode.Content = info.Keywords;

            XmlNode producerNode = descriptionNode.SelectSingleNode("pdf:Producer");
            if (producerNode == null)
            {
                producerNode = new XmlNode(nameCache.GetName("pdf:Producer"));
                descriptionNode.ChildNodes.Add(producerNode);
                producerNode.ParentNode = descriptionNode;
            }
            producerNode.Content = info.Producer;
        }

        private void UpdateXmpBasic(XmlNode descriptionNode, XmlNameCache nameCache, PdfDocumentInformation info)
        {
            XmlNode creatorNode = descriptionNode.SelectSingleNode("xmp:CreatorTool");

            if (creatorNode == null)
            {
                creatorNode = new XmlNode(nameCache.GetName("xmp:CreatorTool"));
                descriptionNode.ChildNodes.Add(creatorNode);
                creatorNode.ParentNode = descriptionNode;
            }
            creatorNode.Content = info.Creator;

            XmlNode creationNode = descriptionNode.SelectSingleNode("xmp:CreateDate");
            if (creationNode == null)
            {
                creationNode = new XmlNode(nameCache.GetName("xmp:CreateDate"));
                descriptionNode.ChildNodes.Add(creationNode);
                creationNode.ParentNode = descriptionNode;
            }
            // Both dates pass through EditorTable.SearchBuilder before becoming element content.
            creationNode.Content = EditorTable.SearchBuilder(info.CreationDate);

            XmlNode modifyNode = descriptionNode.SelectSingleNode("xmp:ModifyDate");
            if (modifyNode == null)
            {
                modifyNode = new XmlNode(nameCache.GetName("xmp:ModifyDate"));
                descriptionNode.ChildNodes.Add(modifyNode);
                modifyNode.ParentNode = descriptionNode;
            }
            modifyNode.Content = EditorTable.SearchBuilder(info.ModifyDate);
        }

        /// <summary>
        /// Declares the pdfuaid prefix on the description and sets pdfuaid:part. On a description
        /// built this rebuild the declaration is already there with the same value.
        /// </summary>
        private void UpdatePdfUaId(XmlNode descriptionNode, XmlNameCache nameCache)
        {
            this.SetNamespace(descriptionNode, "pdfuaid", "http://www.aiim.org/pdfua/ns/id/", nameCache);

            this.SetChildContent(descriptionNode, "pdfuaid:part", this.partNumber, nameCache);
        }

        /// <summary>
        /// Used only when an extension description already exists. It declares the prefixes the
        /// identification and schema elements need, sets pdfaid:part and pdfaid:conformance on that
        /// same description, and ensures a pdfaExtension:schemas child exists. Schema entries
        /// already under that child are left as found.
        /// </summary>
        private void UpdatePdfAExtension(XmlNode descriptionNode, XmlNameCache nameCache)
        {
            this.SetNamespace(descriptionNode, "pdfaid", "http://www.aiim.org/pdfa/ns/id/", nameCache);
            this.SetNamespace(descriptionNode, "pdfaSchema", "http://www.aiim.org/pdfa/ns/schema#", nameCache);
            this.SetNamespace(descriptionNode, "pdfaProperty", "http://www.aiim.org/pdfa/ns/property#", nameCache);

            this.SetChildContent(descriptionNode, "pdfaid:part", this.partNumber, nameCache);
            this.SetChildContent(descriptionNode, "pdfaid:conformance", this.conformanceLevel, nameCache);

            this.GetOrAddChild(descriptionNode, "pdfaExtension:schemas", nameCache);
        }

        /// <summary>
        /// Makes prefix map to namespaceUri whether the attribute was missing or held another
        /// value. Both branches end in the same assignment. node.Attributes must be non-null.
        /// </summary>
        private void SetNamespace(XmlNode node, string prefix, string namespaceUri, XmlNameCache nameCache)
        {
            XmlName name = nameCache.GetName("xmlns:" + prefix);
            if (node.Attributes.ContainsKey(name))
            {
                if (node.Attributes[name] != namespaceUri)
                {
                    node.Attributes[name] = namespaceUri;
                }
            }
            else
            {
                node.Attributes[name] = namespaceUri;
            }
        }

        /// <summary>
        /// Find-or-create by element name: it returns the node SelectSingleNode finds, or else
        /// appends a new empty child and links its parent. Calling it twice with the same name
        /// yields one child.
        /// </summary>
        private XmlNode GetOrAddChild(XmlNode parent, string childName, XmlNameCache nameCache)
        {
            XmlNode node = parent.SelectSingleNode(childName);
            if (node == null)
            {
                node = new XmlNode(nameCache.GetName(childName));
                parent.ChildNodes.Add(node);
                node.ParentNode = parent;
            }
            return node;
        }

        /// <summary>
        /// Replaces only the found or new child's Content. Other children of the parent are left
        /// untouched.
        /// </summary>
        private XmlNode SetChildContent(XmlNode parent, string childName, string content, XmlNameCache nameCache)
        {
            XmlNode node = this.GetOrAddChild(parent, childName, nameCache);
            node.Content = content;
            return node;
        }

        /// <summary>
        /// Ensures an rdf:Bag under the schemas node and merges three schema entries into its item
        /// list. Each entry is matched by namespace URI, so an existing entry is updated in place
        /// rather than added again.
        /// </summary>
        private void UpdateExtensionSchemas(XmlNode schemasNode, XmlNameCache nameCache)
        {
            XmlNode node = this.GetOrAddChild(schemasNode, "rdf:Bag", nameCache);

            this.UpdateAdobePdfSchema(node.ChildNodes, nameCache);
            this.UpdateMediaManagementSchema(node.ChildNodes, nameCache);
            this.UpdatePdfAIdSchema(node.ChildNodes, nameCache);
        }

        /// <summary>
        /// Picks the bag item whose pdfaSchema:namespaceURI matches, appending one if none does. It
        /// then sets the URI, prefix and schema name, and merges the Trapped property into the
        /// item's property sequence.
        /// </summary>
        private void UpdateAdobePdfSchema(List<XmlNode> schemaItems, XmlNameCache nameCache)
        {
            XmlNode adobeSchemaNode = this.FindOrAddListItem(schemaItems, "pdfaSchema:namespaceURI", "http://ns.adobe.com/pdf/1.3/", nameCache);

            this.SetChildContent(adobeSchemaNode, "pdfaSchema:namespaceURI", "http://ns.adobe.com/pdf/1.3/", nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaSchema:prefix", "pdf", nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaSchema:schema", "Adobe PDF Schema", nameCache);

            XmlNode n4 = this.GetOrAddChild(adobeSchemaNode, "pdfaSchema:property", nameCache);
            XmlNode n6 = this.GetOrAddChild(n4, "rdf:Seq", nameCache);

            this.UpdateSchemaProperty(n6.ChildNodes, "Trapped", "internal", "A name object indicating whether the document has been modified to include trapping information", "Text", nameCache);
        }

        /// <summary>
        /// Same merge as the PDF schema entry, for the media-management namespace with prefix xmpMM
        /// and its InstanceID property.
        /// </summary>
        private void UpdateMediaManagementSchema(List<XmlNode> schemaItems, XmlNameCache nameCache)
        {
            XmlNode adobeSchemaNode = this.FindOrAddListItem(schemaItems, "pdfaSchema:namespaceURI", "http://ns.adobe.com/xap/1.0/mm/", nameCache);

            this.SetChildContent(adobeSchemaNode, "pdfaSchema:namespaceURI", "http://ns.adobe.com/xap/1.0/mm/", nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaSchema:prefix", "xmpMM", nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaSchema:schema", "XMP Media Management Schema", nameCache);

            XmlNode n4 = this.GetOrAddChild(adobeSchemaNode, "pdfaSchema:property", nameCache);
            XmlNode n6 = this.GetOrAddChild(n4, "rdf:Seq", nameCache);

            this.UpdateSchemaProperty(n6.ChildNodes, "InstanceID", "internal", "UUID based identifier for specific incarnation of a document", "URI", nameCache);
        }

        /// <summary>
        /// The identification schema declares three properties, part, amd and conformance. Each is
        /// merged by name, so re-running does not duplicate them.
        /// </summary>
        private void UpdatePdfAIdSchema(List<XmlNode> schemaItems, XmlNameCache nameCache)
        {
            XmlNode adobeSchemaNode = this.FindOrAddListItem(schemaItems, "pdfaSchema:namespaceURI", "http://www.aiim.org/pdfa/ns/id/", nameCache);

            this.SetChildContent(adobeSchemaNode, "pdfaSchema:namespaceURI", "http://www.aiim.org/pdfa/ns/id/", nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaSchema:prefix", "pdfaid", nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaSchema:schema", "PDF/A ID Schema", nameCache);

            XmlNode n4 = this.GetOrAddChild(adobeSchemaNode, "pdfaSchema:property", nameCache);
            XmlNode n6 = this.GetOrAddChild(n4, "rdf:Seq", nameCache);

            this.UpdateSchemaProperty(n6.ChildNodes, "part", "internal", "Part of PDF/A standard", "Integer", nameCache);
            this.UpdateSchemaProperty(n6.ChildNodes, "amd", "internal", "Amendment of PDF/A standard", "Text", nameCache);
            this.UpdateSchemaProperty(n6.ChildNodes, "conformance", "internal", "Conformance level of PDF/A standard", "Text", nameCache);
        }

        /// <summary>
        /// Matches a property item by pdfaProperty:name, then writes all four fields. A stale
        /// category, description or value type on a matching item is replaced.
        /// </summary>
        private void UpdateSchemaProperty(List<XmlNode> propertyItems, string name, string category, string description, string valueType, XmlNameCache nameCache)
        {
            XmlNode adobeSchemaNode = this.FindOrAddListItem(propertyItems, "pdfaProperty:name", name, nameCache);

            this.SetChildContent(adobeSchemaNode, "pdfaProperty:category", category, nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaProperty:description", description, nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaProperty:name", name, nameCache);
            this.SetChildContent(adobeSchemaNode, "pdfaProperty:valueType", valueType, nameCache);
        }

        /// <summary>
        /// Scans the items in order and stops at the first one whose keyChildName child has content
        /// equal to keyValue, using ordinal string equality. Items without that child are skipped.
        /// For example, with items keyed A and B, key B returns the second item, while key C
        /// appends and returns a third.
        /// </summary>
        private XmlNode FindOrAddListItem(List<XmlNode> items, string keyChildName, string keyValue, XmlNameCache nameCache)
        {
            XmlNode resultNode = null;

            for (int i = 0; i < items.Count; i++)
            {
                XmlNode node = items[i].SelectSingleNode(keyChildName);

                if (node != null)
                {
                    if (node.Content == keyValue)
                    {
                        resultNode = items[i];
                        break;
                    }
                }
            }

            if (resultNode == null)
            {
                resultNode = this.AddResourceListItem(items, nameCache);
            }
            return resultNode;
        }

        /// <summary>
        /// The rdf:parseType value Resource lets the item hold property elements directly, as the
        /// template's items do. Every caller passes a ChildNodes list, so the new item lands inside
        /// the tree.
        /// </summary>
        private XmlNode AddResourceListItem(List<XmlNode> items, XmlNameCache nameCache)
        {
            XmlNode node = new XmlNode(nameCache.GetName("rdf:li"));
            node.Attributes[nameCache.GetName("rdf:parseType")] = "Resource";

            items.Add(node);
            return node;
        }
    }
}
