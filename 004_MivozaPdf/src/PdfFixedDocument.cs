/*
 * Wraps a loaded or newly created PDF file as an editable document. InitDocument reads the catalog
 * into collections for pages, outline, form, named destinations, JavaScript blocks, attachments,
 * actions, optional content and metadata, several of them gated by a PdfDocumentFeatures set. Most
 * property setters write straight back into the catalog dictionary. The name trees,
 * optional-content usage data and signature entries are written only in the preparation steps
 * shared by Save and EndSave. InsertFile and AppendFile merge another file's pages, outline,
 * destinations, scripts and attachments, then rebind links and outline targets to the inserted
 * pages; after the body is written, WriteSignatures seeks back into the output to fill byte ranges
 * and signature contents.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Mivoza.Pdf;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a PDF document with fixed layout.
	/// </summary>
	public class PdfFixedDocument: PdfDocument
	{
		#region Fields

		/// <summary>
		/// Writer context returned by pdfFile.DisposeEmulator in BeginSave; EndSave reads it, so it
		/// is null until BeginSave has run.
		/// </summary>
		private MenuContext m_handler;
		/// <summary>
		/// Features passed by the caller at load; null means InitDocument builds an all-enabled
		/// default set, and Save then takes the ShowBitmap path instead of SortComponent.
		/// </summary>
		private PdfDocumentFeatures m_documentFeatures;
		/// <summary>
		/// Object number passed to SortComponent and DisposeEmulator; InitDocument sets it to 1, or
		/// to pdfFile.SelectMenuItem.ExtractXmlFile when document features were supplied.
		/// </summary>
		private long m_firstCosObjectNumber;
		/// <summary>
		/// Cache of loaded COS objects indexed by object number, sized and filled once in
		/// InitDocument and read by GetCosObjectCount and GetCosObjectByNumber.
		/// </summary>
		private PdfCosObject[] m_cosObjectCollection;
		/// <summary>
		/// Map from structure element dictionaries to their wrapper objects, created empty in
		/// InitDocument and exposed internally through JoinPackage.
		/// </summary>
		private Dictionary<PdfCosDictionary, PdfStructureElement> m_structureElementCollection;
		private PdfVersionExtension m_pdfVersionExtension;
		/// <summary>
		/// Null when the document features disable pages; InitPageLinks, InitOptionalContent and
		/// ToggleMemory all read it.
		/// </summary>
		private PdfPageCollection m_pagesCollection;
		private PdfOutlineItemCollection m_outline;
		private PdfForm m_form;
		private PdfNamedDestinationCollection m_namedDestinations;
		private PdfJavaScriptBlockCollection m_javaScriptBlocks;
		private PdfDocumentFileAttachmentCollection m_attachments;
		private PdfOutputIntentCollection m_outputIntents;
		/// <summary>
		/// Always created in InitDocument, so RemoveEmptyPageLabels can read its Count without a
		/// null check.
		/// </summary>
		private PdfPageLabelingRangeCollection m_pageLabelingRanges;
		private PdfOptionalContentProperties m_optionalContentProperties;
		private PdfXmpMetadata m_xmpMetadata;
		private PdfAction m_openAction;
		private PdfJavaScriptAction m_beforeCloseAction;
		private PdfJavaScriptAction m_beforeSaveAction;
		private PdfJavaScriptAction m_afterSaveAction;
		private PdfJavaScriptAction m_beforePrintAction;
		private PdfJavaScriptAction m_afterPrintAction;
		private PdfDocumentInformation m_documentInformation;
		private PdfViewerPreferences m_viewerPreferences;
		private PdfStructureTree m_structureTree;
		private PdfMarkInformation m_pdfMarkInformation;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of PdfFixedDocument class.
		/// </summary>
		public PdfFixedDocument()
		{
			// A new empty PdfFile is assigned before InitDocument, which reads this.pdfFile;
			// m_documentFeatures stays null, so every feature is initialized.
			pdfFile = new PdfFile();
			this.InitDocument(pdfFile);
		}

		/// <summary>
		/// Creates a new instance of PdfFixedDocument class.
		/// </summary>
		/// <param name="stream">The input stream from which to load the PDF document.</param>
		public PdfFixedDocument(Stream stream)
			: this(stream, null, null)
		{



		}

		/// <summary>
		/// Creates a new instance of PdfFixedDocument class.
		/// </summary>
		/// <param name="stream">The input stream from which to load the PDF document.</param>
		/// <param name="documentFeatures">The document features.</param>
		public PdfFixedDocument(Stream stream, PdfDocumentFeatures documentFeatures)
			: this(stream, null, documentFeatures)
		{


		}

		/// <summary>
		/// Creates a new instance of PdfFixedDocument class.
		/// </summary>
		/// <param name="stream">The input stream from which to load the PDF document.</param>
		/// <param name="password">The document password.</param>
		public PdfFixedDocument(Stream stream, string password)
			: this(stream, password, null)
		{


		}
		
		/// <summary>
		/// Creates a new instance of PdfFixedDocument class.
		/// </summary>
		/// <param name="stream">The input stream from which to load the PDF document.</param>
		/// <param name="password">The document password.</param>
		/// <param name="documentFeatures">The document features.</param>
		public PdfFixedDocument(Stream stream, string password, PdfDocumentFeatures documentFeatures)
		{
			// The PdfFile parses the stream with the password and features; the same features are
			// kept in m_documentFeatures before InitDocument, because InitDocument reads that
			// field to choose which parts to load.
			pdfFile = new PdfFile(stream, password, documentFeatures);
			m_documentFeatures = documentFeatures;
			this.InitDocument(pdfFile);

		}

		/// <summary>
		/// Used for an already built PdfFile; m_documentFeatures is left null, so InitDocument
		/// enables every feature and Save uses the ShowBitmap path.
		/// </summary>
		internal PdfFixedDocument(PdfFile pdfFile)
		{
			this.InitDocument(pdfFile);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Appends a PDF file to this document.
		/// </summary>
		/// <param name="stream">A stream from which to load the PDF document.</param>
		public void AppendFile(Stream stream)
		{
			// Passing the current page and outline counts as indexes places the source pages and
			// outline items after all existing ones.
			InsertFile(this.Pages.Count, this.Outline.Count, stream);
		}

		/// <summary>
		/// Inserts a PDF file to this document.
		/// </summary>
		/// <param name="pageIndex">The page index .</param>
		/// <param name="outlineIndex">The outline index.</param>
		/// <param name="stream">A stream from which to load the PDF document.</param>
		public void InsertFile(int pageIndex, int outlineIndex, Stream stream)
		{
			// The source is opened without a password or document features, so all of its parts
			// are available to the Extract calls below.
			PdfFile sourcePdfFile = new PdfFile(stream);

			PdfPage page = null;
			// One reused single-element array lets ExtractPages be called with one page index at a
			// time.
			int[] indexArray = new int[1];

			for (int i = 0; i < sourcePdfFile.PageCount; i++)
			{
				indexArray[0] = i;
				page = sourcePdfFile.ExtractPages(indexArray, true)[0];
				// Pages go in consecutively from pageIndex; with pageIndex 2 and a three-page
				// source they land at 2, 3 and 4, and the page formerly at 2 moves to 5.
				this.Pages.Insert(pageIndex + i, page);

			}

			// Outlines are extracted before destinations are rewritten, because
			// UpdateOutlineDestinations rebinds these same item objects before they are inserted.
			PdfOutlineItemCollection sourceOutlines = sourcePdfFile.ExtractOutlines();

			PdfNamedDestinationCollection sourceDestinations = sourcePdfFile.ExtractNamedDestinations(true);

			// Page-number destinations are zero-based within the source, so adding pageIndex makes
			// them index this document; a source page 1 inserted at pageIndex 4 becomes 5. The
			// collection is used here only to resolve links and outline items.
			for (int i = 0; i < sourceDestinations.Count; i++)
			{
				PdfPageNumberDestination pageNumberDestination = sourceDestinations[i].Destination as PdfPageNumberDestination;
				if (pageNumberDestination != null)
				{
					pageNumberDestination.PageNumber = pageNumberDestination.PageNumber + pageIndex;
				}
			}

			// Runs after the page loop, because it reads the inserted pages through
			// this.Pages[pageOffset + j] and binds targets to pages that must already be in the
			// collection.
			this.UpdateLinkDestinations(this, pageIndex, sourcePdfFile.PageCount, sourceDestinations);

			// Named destinations already carry the shifted page numbers, so replacing an outline's
			// named target with the resolved one needs no further offset.
			this.UpdateOutlineDestinations(this, pageIndex, sourceOutlines, sourceDestinations);

			for (int i = 0; i < sourceOutlines.Count; i++)
			{
				// Top-level source items go in at outlineIndex onward in their source order;
				// nested items stay under their parents.
				this.Outline.Insert(i + outlineIndex, sourceOutlines[i]);
			}

			
			PdfJavaScriptBlockCollection sourceJavaScriptBlocks = sourcePdfFile.ExtractJavaScriptFragments();

			int counter = 0;
			// Names are made unique against this document's blocks: if "init" exists it becomes
			// "init_0"; if "init_0" exists too, the counter becomes 1 and the name "init_0_1",
			// each step appending to the previous name.
			for (int i = 0; i < sourceJavaScriptBlocks.Count; i++)
			{
				counter = 0;
				if (this.JavaScriptBlocks[sourceJavaScriptBlocks[i].Name] != null)
				{
					sourceJavaScriptBlocks[i].Name = sourceJavaScriptBlocks[i].Name + "_" + counter.ToString();

					while (this.JavaScriptBlocks[sourceJavaScriptBlocks[i].Name] != null)
					{
						counter++;
						sourceJavaScriptBlocks[i].Name = sourceJavaScriptBlocks[i].Name + "_" + counter.ToString();
					}
				}

				this.JavaScriptBlocks.Add(sourceJavaScriptBlocks[i]);
			}

			PdfDocumentFileAttachmentCollection sourceFileAttachments = sourcePdfFile.ExtractFileAttachments();

			// Attachments go through the same renaming as the scripts, using the FileName value as
			// the key, so an existing "a.txt" makes the incoming one "a.txt_0".
			for (int i = 0; i < sourceFileAttachments.Count; i++)
			{
				counter = 0;
				if (this.FileAttachments[sourceFileAttachments[i].FileName.Value] != null)
				{
					sourceFileAttachments[i].FileName.Value = sourceFileAttachments[i].FileName.Value + "_" + counter.ToString();

					while (this.FileAttachments[sourceFileAttachments[i].FileName.Value] != null)
					{
						counter++;
						sourceFileAttachments[i].FileName.Value = sourceFileAttachments[i].FileName.Value + "_" + counter.ToString();
					}
				}


				this.FileAttachments.Add(sourceFileAttachments[i]);

			}


            // Display-tree merging happens only when this document already has optional content
            // properties; the source's Order array is mapped onto this document's own groups, and
            // source groups are not added.
            if (this.m_optionalContentProperties != null)
            {
                if (sourcePdfFile.Catalog != null)
                {
                    PdfCosDictionary OCSProperties = sourcePdfFile.Catalog[PdfNames.OCProperties] as PdfCosDictionary;

                    if (OCSProperties != null)
                    {
                        PdfCosDictionary dCosDictionary = OCSProperties[PdfNames.D] as PdfCosDictionary;

                        if (dCosDictionary != null)
                        {
                            PdfCosArray orderArray = dCosDictionary[PdfNames.Order] as PdfCosArray;
                            if (orderArray != null)
                            {
                                // A temporary root collects the top-level nodes from the source
                                // Order array, which are then moved under this document's display
                                // tree root.
                                PdfOptionalContentDisplayTreeNode dummyNode = new PdfOptionalContentDisplayTreeNode("dummy");

                                this.FillDisplayTreeNodes(dummyNode, orderArray);

                                for (int i = 0; i < dummyNode.Nodes.Count; i++)
                                {
                                    this.m_optionalContentProperties.DisplayTree.Nodes.Add(dummyNode.Nodes[i]);
                                }
                            }

                        }


                    }
                }
                
            }
 
		}

        /// <summary>
        /// Builds display-tree nodes from an Order array. Indirect references become group nodes,
        /// strings become label nodes, and a nested array becomes the children of the node created
        /// just before it. Example: [ref1 [ref2 ref3] "Label" [ref4]] gives ref1 with children ref2
        /// and ref3, then "Label" with child ref4.
        /// </summary>
        private void FillDisplayTreeNodes(PdfOptionalContentDisplayTreeNode myNode, PdfCosArray sourceOrderArray)
        {
            // Holds the most recently added node; a nested array with no preceding node is filled
            // into myNode itself.
            PdfOptionalContentDisplayTreeNode node = myNode;

            for (int i = 0; i < sourceOrderArray.Length; i++)
            {
                PdfCosIndirectReference indirectReference = sourceOrderArray[i] as PdfCosIndirectReference;
                if (indirectReference != null)
                {
                    for (int j = 0; j < this.m_optionalContentProperties.Groups.Count; j++)
                    {
                        // A reference matches a group by the object number the group's dictionary
                        // had in its source file; a reference matching no group adds nothing, and
                        // one matching several groups adds a node for each.
                        if ((this.m_optionalContentProperties.Groups[j].CosDictionary as PdfCosDictionaryContainer).OriginalObjectNumber == indirectReference.ObjectNumber)
                        {
                            node = new PdfOptionalContentDisplayTreeNode(this.m_optionalContentProperties.Groups[j]);
                            myNode.Nodes.Add(node);
                        }
                    }
                }
                else
                {
                    PdfCosString ocName = sourceOrderArray[i] as PdfCosString;
                    if (ocName != null)
                    {
                        node = new PdfOptionalContentDisplayTreeNode(ocName.Value);
                        myNode.Nodes.Add(node);
                    }
                    else
                    {
                        PdfCosArray subArray = sourceOrderArray[i] as PdfCosArray;
                        if (subArray != null)
                        {
                            // The recursion attaches children to node, so the order of elements in
                            // the array decides which parent they get.
                            FillDisplayTreeNodes(node, subArray);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Rewrites link targets on the pageCount pages starting at pageOffset. Named targets are
		/// swapped for the resolved destination from sourceDestinations, and page-number targets
		/// become direct destinations bound to a page object. The only caller passes this document
		/// both as the annotation source and as destinationPdfFile.
		/// </summary>
		private void UpdateLinkDestinations(PdfFixedDocument destinationPdfFile, int pageOffset, int pageCount, PdfNamedDestinationCollection sourceDestinations)
		{
			for (int j = 0; j < pageCount; j++)
			{
				// j plus pageOffset walks exactly the pages InsertFile just added; pages before
				// and after that range are not touched.
				PdfAnnotationCollection sourceAnnotations = this.Pages[j + pageOffset].Annotations;

				for (int i = 0; i < sourceAnnotations.Count; i++)
				{
					PdfLinkAnnotation linkAnnotation = sourceAnnotations[i] as PdfLinkAnnotation;
					if (linkAnnotation != null)
					{
						if (linkAnnotation.Destination != null)
						{
							if (linkAnnotation.Destination.Type == PdfDestinationType.NamedDestination)
							{
								// A name missing from sourceDestinations leaves the link's named
								// destination unchanged.
								PdfNamedDestination namedDestination = sourceDestinations[((linkAnnotation.Destination as PdfNamedDestination).Name)];
								if (namedDestination != null)
								{
									linkAnnotation.Destination = namedDestination.Destination;
								}
							}
							else
							{
								if (linkAnnotation.Destination.Type == PdfDestinationType.PageNumberDestination)
								{
									PdfPageNumberDestination pageNumberDestination = linkAnnotation.Destination as PdfPageNumberDestination;

									// The destination's array entries are copied into a new array
									// so the direct destination is built from its own array
									// object.
									PdfCosArray cosArray = new PdfCosArray();

									for (int k = 0; k < pageNumberDestination.DestinationArray.Length; k++)
									{
										cosArray.Add(pageNumberDestination.DestinationArray[k]);
									}

									PdfPageDirectDestination destination = null;
									// The target index is pageOffset plus the source page number;
									// with offset 4 and page 1 the link points at Pages[5]. When
									// that index is past the last page, the link's destination is
									// set to null.
									if (pageOffset + pageNumberDestination.PageNumber < destinationPdfFile.Pages.Count)
									{
										destination = new PdfPageDirectDestination(cosArray);
										destination.Page = destinationPdfFile.Pages[pageOffset + pageNumberDestination.PageNumber];
									}

									linkAnnotation.Destination = destination;

								}

							}
						}
						else
						{
							// Links without a direct destination are checked for a GoTo action,
							// whose destination gets the same named and page-number handling as
							// above.
							PdfGoToAction goToAction = linkAnnotation.Action as PdfGoToAction;
							if (goToAction != null)
							{
								if (goToAction.Destination != null)
								{
									if (goToAction.Destination.Type == PdfDestinationType.NamedDestination)
									{
										PdfNamedDestination namedDestination = sourceDestinations[((goToAction.Destination as PdfNamedDestination).Name)];
										if (namedDestination != null)
										{
											goToAction.Destination = namedDestination.Destination;
										}
									}
									else
									{
										if (goToAction.Destination.Type == PdfDestinationType.PageNumberDestination)
										{
											PdfPageNumberDestination pageNumberDestination = goToAction.Destination as PdfPageNumberDestination;

											PdfCosArray cosArray = new PdfCosArray();

											for (int k = 0; k < pageNumberDestination.DestinationArray.Length; k++)
											{
												cosArray.Add(pageNumberDestination.DestinationArray[k]);
											}
											
											PdfPageDirectDestination destination = null;
											if (pageOffset + pageNumberDestination.PageNumber < destinationPdfFile.Pages.Count)
											{
												destination = new PdfPageDirectDestination(cosArray);
												destination.Page = destinationPdfFile.Pages[pageOffset + pageNumberDestination.PageNumber];
											}

											goToAction.Destination = destination;

										}
									}
								}

							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rewrites outline targets the same way as UpdateLinkDestinations: named targets are
		/// replaced by the resolved entries, and page-number targets become direct destinations
		/// bound to Pages[pageOffset + PageNumber]. It then recurses into each item's children so
		/// the whole outline tree is handled.
		/// </summary>
		private void UpdateOutlineDestinations(PdfFixedDocument destinationPdfFile, int pageOffset,PdfOutlineItemCollection collection, PdfNamedDestinationCollection sourceDestinations)
		{
			for (int i = 0; i < collection.Count; i++)
			{

				if (collection[i].Destination != null)
				{
					if (collection[i].Destination.Type == PdfDestinationType.NamedDestination)
					{
						PdfNamedDestination nameddestination = sourceDestinations[((collection[i].Destination as PdfNamedDestination).Name)];
						if (nameddestination != null)
						{
							collection[i].Destination = nameddestination.Destination;
						}
					}
					else
					{
						if (collection[i].Destination.Type == PdfDestinationType.PageNumberDestination)
						{

							PdfPageNumberDestination pageNumberDestination = collection[i].Destination as PdfPageNumberDestination;
							PdfCosArray cosArray = new PdfCosArray();
							for (int j = 0; j < pageNumberDestination.DestinationArray.Length; j++)
							{
								cosArray.Add(pageNumberDestination.DestinationArray[j]);
							}

							PdfPageDirectDestination destination = new PdfPageDirectDestination(cosArray);
							destination.Page = destinationPdfFile.Pages[pageOffset + pageNumberDestination.PageNumber];
							collection[i].Destination = destination;
							
						}

					}
				}
				else
				{
					PdfGoToAction goToAction = collection[i].Action as PdfGoToAction;
					if (goToAction != null)
					{
						if (goToAction.Destination != null)
						{
							if (goToAction.Destination.Type == PdfDestinationType.NamedDestination)
							{
								PdfNamedDestination namedDestination = sourceDestinations[((goToAction.Destination as PdfNamedDestination).Name)];
								if (namedDestination != null)
								{
									goToAction.Destination = namedDestination.Destination;
								}
							}
							else
							{
								if (goToAction.Destination.Type == PdfDestinationType.PageNumberDestination)
								{
									PdfPageNumberDestination pageNumberDestination = goToAction.Destination as PdfPageNumberDestination;

									PdfCosArray cosArray = new PdfCosArray();

									for (int j = 0; j < pageNumberDestination.DestinationArray.Length; j++)
									{
										cosArray.Add(pageNumberDestination.DestinationArray[j]);
									}

									PdfPageDirectDestination destination = new PdfPageDirectDestination(cosArray);
									destination.Page = destinationPdfFile.Pages[pageOffset + pageNumberDestination.PageNumber];
									goToAction.Destination = destination;

								}
							}
						}

					}
				}
				// Child items are processed with the same offset and name table, so a target three
				// levels deep is shifted just like a top-level one.
				if (collection[i].Items.Count > 0)
				{
					UpdateOutlineDestinations(destinationPdfFile, pageOffset, collection[i].Items, sourceDestinations);
				}
			}
		}
        #endregion

        /// <summary>
        /// Returns the writer context from BeginSave; null before BeginSave is called.
        /// </summary>
        internal MenuContext ViewMemory
		{
			get
			{
				return m_handler;
			}
		}

        /// <summary>
        /// Returns the structure element map created in InitDocument.
        /// </summary>
        internal Dictionary<PdfCosDictionary, PdfStructureElement> JoinPackage
		{
			get
			{
				return m_structureElementCollection;
			}
		}

        #region Properties

        /// <summary>
        /// Gets or sets the PDF version of this document.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The version is set to unknown.</exception>
        public PdfVersion PdfVersion
        {
            get
            {
                // The catalog's Version name takes priority; if it is absent, the file header
                // version is used with a slash prepended, so a header of 1.7 gives "/1.7".
                PdfVersion pdfVersion = PdfVersion.Unknown;
                string version = this.pdfFile.Catalog.GetKeyValueAsString(PdfNames.Version, "");
                if (version == "")
                {
                    version = "/" + this.pdfFile.PdfVersion;
                }
                
                // A string not in the list, such as "/1.8", leaves the result at
                // PdfVersion.Unknown.
                switch (version)
                {
                    case "/1.0":
                        pdfVersion = PdfVersion.Version10;
                        break;
                    case "/1.1":
                        pdfVersion = PdfVersion.Version11;
                        break;
                    case "/1.2":
                        pdfVersion = PdfVersion.Version12;
                        break;
                    case "/1.3":
                        pdfVersion = PdfVersion.Version13;
                        break;
                    case "/1.4":
                        pdfVersion = PdfVersion.Version14;
                        break;
                    case "/1.5":
                        pdfVersion = PdfVersion.Version15;
                        break;
                    case "/1.6":
                        pdfVersion = PdfVersion.Version16;
                        break;
                    case "/1.7":
                        pdfVersion = PdfVersion.Version17;
                        break;
                    case "/2.0":
                        pdfVersion = PdfVersion.Version20;
                        break;
                }

                return pdfVersion;
            }
            set
            {
                if (value == PdfVersion.Unknown)
                {
                    throw new ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
                }

                // "/1.4" is the fallback for any value the switch does not list; Unknown never
                // gets here because it is rejected above.
                string version = "/1.4";
                switch (value)
                {
                    case PdfVersion.Version10:
                        version = "/1.0";
                        break;
                    case PdfVersion.Version11:
                        version = "/1.1";
                        break;
                    case PdfVersion.Version12:
                        version = "/1.2";
                        break;
                    case PdfVersion.Version13:
                        version = "/1.3";
                        break;
                    case PdfVersion.Version14:
                        version = "/1.4";
                        break;
                    case PdfVersion.Version15:
                        version = "/1.5";
                        break;
                    case PdfVersion.Version16:
                        version = "/1.6";
                        break;
                    case PdfVersion.Version17:
                        version = "/1.7";
                        break;
                    case PdfVersion.Version20:
                        version = "/2.0";
                        break;
                }

                // Writes the version into the catalog's Version entry; the file header is not
                // changed here, and the getter reads this entry first.
                this.Catalog[PdfNames.Version] = new PdfCosName(version);
            }
        }

		
        /// <summary>
        /// Gets or sets the extension of the current document.
        /// </summary>
        public PdfVersionExtension VersionExtension
        {
            get
            {
                return this.m_pdfVersionExtension;
            }
            set
            {
                // Assigning the same object again does nothing, so the catalog is not rewritten.
                if (this.m_pdfVersionExtension != value)
                {
                    this.m_pdfVersionExtension = value;

                    if (this.m_pdfVersionExtension != null)
                    {
                        PdfCosDictionary extensionsCosDictionary = this.Catalog[PdfNames.Extensions] as PdfCosDictionary;
                        if (extensionsCosDictionary == null)
                        {
                            extensionsCosDictionary = new PdfCosDictionary();
                            this.Catalog[PdfNames.Extensions] = extensionsCosDictionary;
                        }

                        // The developer ID of the extension is the key; if no entry exists, the
                        // extension's own dictionary is stored there, otherwise only
                        // ExtensionLevel and BaseVersion are copied into the existing entry.
                        PdfCosDictionary extensionCosDictionary = extensionsCosDictionary[this.m_pdfVersionExtension.ExtensionDeveloperID] as PdfCosDictionary;
                        if (extensionCosDictionary == null)
                        {
                            extensionsCosDictionary[this.m_pdfVersionExtension.ExtensionDeveloperID] = this.m_pdfVersionExtension.CosDictionary;
                        }
                        else
                        {
                            extensionCosDictionary[PdfNames.ExtensionLevel] = this.m_pdfVersionExtension.CosDictionary[PdfNames.ExtensionLevel];
                            extensionCosDictionary[PdfNames.BaseVersion] = this.m_pdfVersionExtension.CosDictionary[PdfNames.BaseVersion];
                        }
                    }
                    else
                    {
                        // Clearing uses the fixed PdfNames.ADBE key, the one InitVersionExtension
                        // reads, whatever developer ID a previously set extension had; only
                        // ExtensionLevel and BaseVersion are removed, and the entry itself
                        // remains.
                        PdfCosDictionary extensionsCosDictionary = this.Catalog[PdfNames.Extensions] as PdfCosDictionary;
                        if (extensionsCosDictionary != null)
                        {
                            PdfCosDictionary extensionCosDictionary = extensionsCosDictionary[PdfNames.ADBE] as PdfCosDictionary;

                            if (extensionCosDictionary != null)
                            {
                                extensionCosDictionary[PdfNames.ExtensionLevel] = null;
                                extensionCosDictionary[PdfNames.BaseVersion] = null;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Gets the pages of this document.
        /// </summary>
        public PdfPageCollection Pages
		{
			get
			{
				return this.m_pagesCollection;
			}
		}

		/// <summary>
		/// Gets the outline of this document.
		/// </summary>
		public PdfOutlineItemCollection Outline
		{
			get
			{
				return this.m_outline;
			}
		}

		/// <summary>
		/// Gets the interactive form for this document.
		/// </summary>
		public PdfForm Form
		{
			get
			{
				return this.m_form;
			}
		}

		/// <summary>
		/// Gets the named destinations for this document.
		/// </summary>
		public PdfNamedDestinationCollection NamedDestinations
		{
			get
			{
				return this.m_namedDestinations;
			}
		}

		/// <summary>
		/// Gets the javascript blocks for this document.
		/// </summary>
		public PdfJavaScriptBlockCollection JavaScriptBlocks
		{
			get
			{
				return this.m_javaScriptBlocks;
			}
		}

		/// <summary>
		/// Gets the file attachments for this document.
		/// </summary>
		public PdfDocumentFileAttachmentCollection FileAttachments
		{
			get
			{
				return this.m_attachments;
			}
		}

		/// <summary>
		/// Gets or sets the output intent for this document.
		/// </summary>
		public PdfOutputIntentCollection OutputIntents
		{
			get
			{
				return this.m_outputIntents;
			}
			set
			{
				// Null removes the OutputIntents key from the catalog; otherwise the collection's
				// CosArrayContainer is stored under it.
				this.m_outputIntents = value;

				if (this.m_outputIntents != null)
				{
					this.pdfFile.Catalog[PdfNames.OutputIntents] = this.m_outputIntents.CosArrayContainer;
				}
				else
				{
					this.pdfFile.Catalog[PdfNames.OutputIntents] = null;
				}
			}
		}

		/// <summary>
		/// Gets the page labeling ranges for this document.
		/// </summary>
		public PdfPageLabelingRangeCollection PageLabelingRanges
		{
			get
			{
				return this.m_pageLabelingRanges;
			}
		}

        /// <summary>
        /// Gets or sets the optional content properties for this document.
        /// </summary>
        public PdfOptionalContentProperties OptionalContentProperties
        {
            get
            {
                return this.m_optionalContentProperties;
            }
            set
            {
                // The catalog's OCProperties points at the new object's dictionary;
                // WriteOptionalContent later fills that dictionary's usage and order data during
                // saving.
                this.m_optionalContentProperties = value;

                if (this.m_optionalContentProperties != null)
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = this.m_optionalContentProperties.CosDictionary;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = null;
                }
            }
        }

		/// <summary>
		/// Gets or sets the Xmp metadata information for this document.
		/// </summary>
		public PdfXmpMetadata XmpMetadata
		{
			get
			{
				return this.m_xmpMetadata;
			}
			set
			{
				this.m_xmpMetadata = value;

				if (this.m_xmpMetadata != null)
				{
					// The metadata object's SplitPackage is stored under the catalog's Metadata
					// key; UpdateXmpMetadata syncs it from DocumentInformation when saving.
					this.pdfFile.Catalog[PdfNames.Metadata] = this.m_xmpMetadata.SplitPackage;
				}
				else
				{
					this.pdfFile.Catalog[PdfNames.Metadata] = null;
				}
			}
		}



		/// <summary>
		/// Gets or sets the action for document opening.
		/// </summary>
		public PdfAction OpenAction
		{
			get
			{
				return this.m_openAction;
			}
			set
			{
				this.m_openAction = value;

				if (this.m_openAction != null)
				{
					// OpenAction is written straight into the catalog; InitActions reads it back
					// only when it is a dictionary.
					this.Catalog[PdfNames.OpenAction] = this.m_openAction.CosAction;
				}
				else
				{
					this.Catalog[PdfNames.OpenAction] = null;
				}
			}
		}


		/// <summary>
		/// Defines javascript action used when the user tries to close a document.
		/// </summary>
		public PdfJavaScriptAction BeforeCloseAction
		{
			get
			{
				return this.m_beforeCloseAction;
			}
			set
			{
				this.m_beforeCloseAction = value;

				// Each of the five JavaScript action properties writes to its own key in the
				// additional-actions dictionary through SetAdditionalAction, which also removes
				// that dictionary once it is empty.
				this.SetAdditionalAction(PdfNames.WC, this.m_beforeCloseAction);
			}
		}

		/// <summary>
		/// Defines javascript action used before the document is saved.
		/// </summary>
		public PdfJavaScriptAction BeforeSaveAction
		{
			get
			{
				return this.m_beforeSaveAction;
			}
			set
			{
				this.m_beforeSaveAction = value;

				this.SetAdditionalAction(PdfNames.WS, this.m_beforeSaveAction);

			}
		}

		/// <summary>
		/// Defines javascript action used after the document has been saved.
		/// </summary>
		public PdfJavaScriptAction AfterSaveAction
		{
			get
			{
				return this.m_afterSaveAction;
			}
			set
			{
				this.m_afterSaveAction = value;
				this.SetAdditionalAction(PdfNames.DS, this.m_afterSaveAction);
			}
		}

		/// <summary>
		/// Defines javascript action used when the user tries to print a document.
		/// </summary>
		public PdfJavaScriptAction BeforePrintAction
		{
			get
			{
				return this.m_beforePrintAction;
			}
			set
			{
				this.m_beforePrintAction = value;

				this.SetAdditionalAction(PdfNames.WP, this.m_beforePrintAction);
			}
		}

		/// <summary>
		/// Defines javascript action used after the document has been printed.
		/// </summary>
		public PdfJavaScriptAction AfterPrintAction
		{
			get
			{
				return this.m_afterPrintAction;
			}
			set
			{
				this.m_afterPrintAction = value;
				this.SetAdditionalAction(PdfNames.DP, this.m_afterPrintAction);
			}
		}

		/// <summary>
		/// Gets or sets the document information for this document.
		/// </summary>
		public PdfDocumentInformation DocumentInformation
		{
			get
			{
				return this.m_documentInformation;
			}
			set
			{
				// Assigning the object that is already set does nothing.
				if (this.m_documentInformation != value)
				{
					this.m_documentInformation = value;
					if (this.m_documentInformation != null)
					{
						this.pdfFile.DocumentInformation = this.m_documentInformation.CosDictionary;
					}
					else
					{
						// Removing the information dictionary also removes the catalog Metadata
						// entry, so no XMP packet is written without matching information.
						this.pdfFile.DocumentInformation = null;

						// if the xmp metadata information is present remove it.

						this.pdfFile.Catalog[PdfNames.Metadata] = null;

					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the viewer preferences for this document.
		/// </summary>
		public PdfViewerPreferences ViewerPreferences
		{
			get
			{
				return this.m_viewerPreferences;
			}
			set
			{
				// Null removes the ViewerPreferences key; a new object's dictionary replaces any
				// existing entry.
				if (this.m_viewerPreferences != value)
				{
					this.m_viewerPreferences = value;
					if (this.m_viewerPreferences != null)
					{
                        this.pdfFile.Catalog[PdfNames.ViewerPreferences] = this.m_viewerPreferences.CosDictionary;
					}
					else
					{
                        this.pdfFile.Catalog[PdfNames.ViewerPreferences] = null;
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets the document display mode, which specifies how the document displayed when opened.
        /// </summary>
        public PdfDisplayMode DisplayMode
        {
            get
            {
                PdfDisplayMode pdfDisplayMode = PdfDisplayMode.UseNone;

                // A missing PageMode reads as "/UseNone", and any value not listed below also
                // returns UseNone.
                string displayMode = this.pdfFile.Catalog.GetKeyValueAsString(PdfNames.PageMode, "/UseNone");
                if (displayMode == "/UseNone")
                {
                    pdfDisplayMode = PdfDisplayMode.UseNone;
                }
                else if (displayMode == "/UseOutlines")
                {
                    pdfDisplayMode = PdfDisplayMode.UseOutlines;
                }
                else if (displayMode == "/UseThumbs")
                {
                    pdfDisplayMode = PdfDisplayMode.UseThumbs;
                }
                else if (displayMode == "/FullScreen")
                {
                    pdfDisplayMode = PdfDisplayMode.FullScreen;
                }
                else if (displayMode == "/UseOC")
                {
                    pdfDisplayMode = PdfDisplayMode.UseOC;
                }
                else if (displayMode == "/UseAttachments")
                {
                    pdfDisplayMode = PdfDisplayMode.UseAttachments;
                }

                return pdfDisplayMode;
            }
            set
            {
                // Compares with the decoded current value, so setting UseNone on a document
                // without PageMode writes nothing; otherwise the enum name is written as a name,
                // for example "/UseOutlines".
                if (this.DisplayMode != value)
                {
                    this.pdfFile.Catalog[PdfNames.PageMode] = new PdfCosName("/" + value.ToString());
                }


            }
        }

        /// <summary>
        /// Gets or sets the document page layout, which specifies how the document displayed when opened.
        /// </summary>
        public PdfPageLayout PageLayout
        {
            get
            {
                PdfPageLayout pageLayout = PdfPageLayout.SinglePage;

                // Missing or unrecognized layouts read as SinglePage.
                string layout = this.pdfFile.Catalog.ExtractRegistry("/PageLayout", "/SinglePage");
                if (layout == "/SinglePage")
                {
                    pageLayout = PdfPageLayout.SinglePage;
                }
                else if (layout == "/OneColumn")
                {
                    pageLayout = PdfPageLayout.OneColumn;
                }
                else if (layout == "/TwoColumnLeft")
                {
                    pageLayout = PdfPageLayout.TwoColumnLeft;
                }
                else if (layout == "/TwoColumnRight")
                {
                    pageLayout = PdfPageLayout.TwoColumnRight;
                }
                else if (layout == "/TwoPageLeft")
                {
                    pageLayout = PdfPageLayout.TwoPageLeft;
                }
                else if (layout == "/TwoPageRight")
                {
                    pageLayout = PdfPageLayout.TwoPageRight;
                }

                return pageLayout;
            }
            set
            {
                // Writes "/" plus the enum name, for example "/TwoPageLeft", only when it differs
                // from the current decoded value.
                if (this.PageLayout != value)
                {
                    this.pdfFile.Catalog[PdfNames.PageLayout] = new PdfCosName("/" + value.ToString());
                }


            }
        }

        /// <summary>
        /// Gets or sets the structure tree.
        /// </summary>
        public PdfStructureTree StructureTree
        {
            get
            {
                return m_structureTree;
            }
            set
            {
                this.m_structureTree = value;

                if (this.m_structureTree != null)
                {
                    // The tree is given this document as its CosDocument so that it can reach the
                    // document's data; Save calls its IncreasePath before writing.
                    this.Catalog[PdfNames.StructTreeRoot] = this.m_structureTree.CosObject;
                    this.m_structureTree.CosDocument = this;
                }
                else
                {
                    this.Catalog[PdfNames.StructTreeRoot] = null;
                }
            }

        }
        
        /// <summary>
        /// Gets or sets the mark information.
        /// </summary>
        public PdfMarkInformation MarkInformation
        {
            get
            {
                return m_pdfMarkInformation;
            }
            set
            {
                this.m_pdfMarkInformation = value;

                if (this.m_pdfMarkInformation != null)
                {
                    // The object's CheckActivator is stored under MarkInfo; null removes the key.
                    this.Catalog[PdfNames.MarkInfo] = this.m_pdfMarkInformation.CheckActivator;
                }
                else
                {
                    this.Catalog[PdfNames.MarkInfo] = null;
                }
            }
        }

		#endregion

		#region Private Methods

		/// <summary>
		/// Adds or removes one entry of the catalog's AA dictionary, creating the dictionary on
		/// first use.
		/// </summary>
		private void SetAdditionalAction(PdfCosName key, PdfAction action)
		{

			if (action != null)
			{
				PdfCosDictionary actions = this.pdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;
				if (actions == null)
				{
					actions = new PdfCosDictionary();
					pdfFile.Catalog[PdfNames.AA] = actions;
				}

				actions[key] = action.CosAction;
			}
			else
			{
				PdfCosDictionary actions = this.pdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;
				if (actions != null)
				{
					actions[key] = null;

					// Removing the last action also drops the AA dictionary from the catalog, so
					// an empty dictionary is not written.
					if (actions.Count == 0)
					{
						this.pdfFile.Catalog[PdfNames.AA] = null;
					}
				}

			}
		}

		/// <summary>
		/// Calls BatchBuildWindow on every page before writing; it is skipped when pages were not
		/// loaded.
		/// </summary>
		internal void ToggleMemory()
		{
            if (this.m_pagesCollection != null)
            {
                for (int i = 0; i < this.Pages.Count; i++)
                {
                    this.Pages[i].BatchBuildWindow();
                }
            }
		}

		/// <summary>
		/// Detaches each top-level form field from its Parent and merges any DR dictionary on a
		/// field into the form's own DR through MenuInvoker.SplitMenu. The merged result is written
		/// back as the form's DR, even when no field had one.
		/// </summary>
		private void MergeFormResources()
		{
			if (this.Form != null)
			{
				PdfCosDictionary pdfResourceCosDictionary = this.Form.CosDictionary[PdfNames.DR] as PdfCosDictionary;

				if (this.Form != null)
				{
					PdfCosArray fields = this.Form.CosDictionary[PdfNames.Fields] as PdfCosArray;

					if (fields != null)
					{
						for (int i = 0; i < fields.Length; i++)
						{
							PdfCosDictionary field = fields[i] as PdfCosDictionary;

							if (field != null)
							{
								// Each field's ViewMemory value is saved before Parent is cleared
								// and restored after, so the removal leaves that value as it was.
								bool np = field.ViewMemory;

								field[PdfNames.Parent] = null;

								field.ViewMemory = np;

								PdfCosDictionary fdr = field[PdfNames.DR] as PdfCosDictionary;

								if (fdr != null)
								{
									// The result replaces pdfResourceCosDictionary, so resources
									// accumulate across fields in the order of the Fields array.
									pdfResourceCosDictionary = MenuInvoker.SplitMenu(pdfResourceCosDictionary, fdr);
								}

							}
						}
					}

					this.Form.CosDictionary[PdfNames.DR] = pdfResourceCosDictionary;
				}
			}
		}

		/// <summary>
		/// Writes the script collection into Names/JavaScript, creating the Names dictionary and
		/// the JavaScript node when absent. An empty or null collection writes nothing and leaves
		/// any existing entries as they are.
		/// </summary>
		private void WriteJavaScriptBlocks()
		{
			if (this.m_javaScriptBlocks != null)
			{
                if (this.m_javaScriptBlocks.Count > 0)
                {
                    PdfCosDictionary namesCosDictionary = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (namesCosDictionary == null)
                    {
                        namesCosDictionary = new PdfCosDictionary();
                        pdfFile.Catalog[PdfNames.Names] = namesCosDictionary;
                    }

                    PdfCosDictionary javaScriptCosDictionary = namesCosDictionary[PdfNames.JavaScript] as PdfCosDictionary;

                    if (javaScriptCosDictionary == null)
                    {
                        javaScriptCosDictionary = new PdfCosDictionaryContainer();
                        namesCosDictionary[PdfNames.JavaScript] = javaScriptCosDictionary;

                    }

                    // SearchBuilder is called on the collection before its CheckActivator is
                    // stored as the node's Names value.
                    this.m_javaScriptBlocks.SearchBuilder();

                    javaScriptCosDictionary[PdfNames.Names] = this.m_javaScriptBlocks.CheckActivator;
                }
				
			}
		}

		/// <summary>
		/// Writes the named destinations into Names/Dests, creating missing dictionaries, only when
		/// the collection has entries.
		/// </summary>
		private void WriteNamedDestinations()
		{
			if (this.m_namedDestinations != null)
			{
                if (this.m_namedDestinations.Count > 0)
                {
                    PdfCosDictionary namesCosDictionary = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (namesCosDictionary == null)
                    {
                        namesCosDictionary = new PdfCosDictionary();
                        pdfFile.Catalog[PdfNames.Names] = namesCosDictionary;
                    }

                    PdfCosDictionary destsCosDictionary = namesCosDictionary[PdfNames.Dests] as PdfCosDictionary;

                    if (destsCosDictionary == null)
                    {
                        destsCosDictionary = new PdfCosDictionaryContainer();
                        namesCosDictionary[PdfNames.Dests] = destsCosDictionary;

                    }

                    this.m_namedDestinations.SplitMenu();

                    destsCosDictionary[PdfNames.Names] = this.m_namedDestinations.ReduceTreeNode;
                    // Kids is removed, so the node keeps only the Names array built by the
                    // collection.
                    destsCosDictionary[PdfNames.Kids] = null;
                }
				
			}
		}

		/// <summary>
		/// Writes file attachment references.
		/// </summary>
		protected override void UpdateFileAttachments()
		{
			// Writes attachments into Names/EmbeddedFiles the same way the destinations are
			// written, but any existing Kids entry is left in place.
			if (this.m_attachments != null)
			{
                if (this.m_attachments.Count > 0)
                {
                    PdfCosDictionary namesCosDictionary = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (namesCosDictionary == null)
                    {
                        namesCosDictionary = new PdfCosDictionary();
                        pdfFile.Catalog[PdfNames.Names] = namesCosDictionary;
                    }

                    PdfCosDictionary embeddedfilesCosDictionary = namesCosDictionary[PdfNames.EmbeddedFiles] as PdfCosDictionary;

                    if (embeddedfilesCosDictionary == null)
                    {
                        embeddedfilesCosDictionary = new PdfCosDictionaryContainer();
                        namesCosDictionary[PdfNames.EmbeddedFiles] = embeddedfilesCosDictionary;

                    }

                    this.m_attachments.SplitMenu();

                    embeddedfilesCosDictionary[PdfNames.Names] = this.m_attachments.ReduceTreeNode;
                }
				
			}

		}

		/// <summary>
		/// Undoes the placeholder outline root made by InitOutline: the marker key is removed
		/// always, and the root itself only when no outline items were added. Dictionaries without
		/// the marker, such as an outline loaded from the file, are left alone.
		/// </summary>
		private void RemoveEmptyOutline()
        {
            PdfCosDictionary outlinesCosDictionary = this.pdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;

            if (outlinesCosDictionary != null)
            {
                // The marker is the extra key InitOutline sets only on a root it creates itself.
                if (outlinesCosDictionary["/Source:MIVOZA.Pdf"] != null)
                {
                    // The catalog's ViewMemory value is saved and put back after the edits, so
                    // these removals leave it unchanged.
                    bool np = this.pdfFile.Catalog.ViewMemory;

                    if (this.Outline.Count == 0)
                    {
                        this.pdfFile.Catalog[PdfNames.Outlines] = null;
                    }

                    outlinesCosDictionary["/Source:MIVOZA.Pdf"] = null;

                    this.pdfFile.Catalog.ViewMemory = np;

                }
            }
		}

		/// <summary>
		/// Removes PageLabels when no labeling ranges remain, keeping the catalog's ViewMemory
		/// value as it was.
		/// </summary>
		private void RemoveEmptyPageLabels()
		{
			if (this.m_pageLabelingRanges.Count == 0)
			{
				bool np = this.pdfFile.Catalog.ViewMemory;

				pdfFile.Catalog[PdfNames.PageLabels] = null;

				this.pdfFile.Catalog.ViewMemory = np;
			}
		}

		/// <summary>
		/// Passes the document information to the XMP metadata only when both exist, so a lone
		/// metadata stream is written unchanged.
		/// </summary>
		private void UpdateXmpMetadata()
		{
			if (this.m_xmpMetadata != null)
			{
				if (this.m_documentInformation != null)
				{
					this.m_xmpMetadata.BatchBuildEmulator(this.m_documentInformation);
				}
			}
		}



		/// <summary>
		/// When groups exist, sorts each group into the On, Off and Locked lists and into view,
		/// print and export usage lists, writes the display tree as the Order array, and builds the
		/// AS array of usage dictionaries. Without groups or properties, OCProperties is removed
		/// from the catalog.
		/// </summary>
		private void WriteOptionalContent()
		{

			// Read before any change, to restore the catalog's ViewMemory on the removal path at
			// the end.
			bool np = this.pdfFile.Catalog.ViewMemory;

			if (this.m_optionalContentProperties != null)
			{
				if (this.m_optionalContentProperties.Groups.Count > 0)
				{
					PdfCosArray OCGGroup = new PdfCosArray();
					PdfCosArray OCGOff = new PdfCosArray();
					PdfCosArray OCGExport = new PdfCosArray();

					// A group can fall into several lists; one with a set view state and a set
					// print state appears in both the view and print usage lists.
					for (int i = 0; i < this.m_optionalContentProperties.Groups.Count; i++)
					{
						if (this.m_optionalContentProperties.Groups[i].DefaultState == PdfOptionalContentGroupDefaultState.On)
						{
							this.m_optionalContentProperties.OnGroups.Add(this.m_optionalContentProperties.Groups[i]);
						}
						else if (this.m_optionalContentProperties.Groups[i].DefaultState == PdfOptionalContentGroupDefaultState.Off)
						{
							this.m_optionalContentProperties.OffGroups.Add(this.m_optionalContentProperties.Groups[i]);
						}

						if (this.m_optionalContentProperties.Groups[i].Locked)
						{
							this.m_optionalContentProperties.LockedGroups.Add(this.m_optionalContentProperties.Groups[i]);
						}

						if ((int)this.m_optionalContentProperties.Groups[i].VisibilityState != (int)PdfOptionalContentGroupUsageState.Undefined)
						{
							OCGGroup.Add(this.m_optionalContentProperties.Groups[i].CosDictionary);
						}

						if ((int)this.m_optionalContentProperties.Groups[i].PrintState != (int)PdfOptionalContentGroupUsageState.Undefined)
						{
							OCGOff.Add(this.m_optionalContentProperties.Groups[i].CosDictionary);
						}

						if ((int)this.m_optionalContentProperties.Groups[i].ExportState != (int)PdfOptionalContentGroupUsageState.Undefined)
						{
							OCGExport.Add(this.m_optionalContentProperties.Groups[i].CosDictionary);
						}

					}

					PdfCosDictionary dCosDictionary = this.m_optionalContentProperties.CosDictionary[PdfNames.D] as PdfCosDictionary;
					// Order is rebuilt from DisplayTree each time, so nodes added by InsertFile or
					// by callers end up in the saved file.
					dCosDictionary[PdfNames.Order] = this.m_optionalContentProperties.DisplayTree.Nodes.ToCosArray();



					PdfCosArray pdfCosArray = null;

					// AS is added only when at least one usage list has groups. Example: group A
					// with a view state and group B with a print state give two dictionaries, View
					// listing A and Print listing B.
					if ((OCGGroup.Length > 0) || (OCGOff.Length > 0) || (OCGExport.Length > 0))
					{
						pdfCosArray = new PdfCosArray();
						dCosDictionary[PdfNames.AS] = pdfCosArray;
					}

					if (OCGGroup.Length > 0)
					{
						PdfCosArray usageCategory = new PdfCosArray();
						usageCategory.Add(PdfNames.View);

						PdfCosDictionary viewCosDictionary = new PdfCosDictionary();
						viewCosDictionary[PdfNames.Event] = PdfNames.View;
						viewCosDictionary[PdfNames.OCGs] = OCGGroup;
						viewCosDictionary[PdfNames.Category] = usageCategory;
						pdfCosArray.Add(viewCosDictionary);
					}

					if (OCGOff.Length > 0)
					{
						PdfCosArray usageCategory = new PdfCosArray();
						usageCategory.Add(PdfNames.Print);

						PdfCosDictionary printCosDictionary = new PdfCosDictionary();
						printCosDictionary[PdfNames.Event] = PdfNames.Print;
						printCosDictionary[PdfNames.OCGs] = OCGOff;
						printCosDictionary[PdfNames.Category] = usageCategory;
						pdfCosArray.Add(printCosDictionary);
					}

					if (OCGExport.Length > 0)
					{
						PdfCosArray usageCategory = new PdfCosArray();
						usageCategory.Add(PdfNames.Export);

						PdfCosDictionary exportCosDictionary = new PdfCosDictionary();
						exportCosDictionary[PdfNames.Event] = PdfNames.Export;
						exportCosDictionary[PdfNames.OCGs] = OCGExport;
						exportCosDictionary[PdfNames.Category] = usageCategory;
						pdfCosArray.Add(exportCosDictionary);
					}

					return;
				}
			}

			// Reached only when there are no properties or no groups; the removal is followed by
			// restoring the saved ViewMemory value.
			this.pdfFile.Catalog[PdfNames.OCProperties] = null;

			this.pdfFile.Catalog.ViewMemory = np;



		}

		/// <summary>
		/// Saves document changes to a specified stream.
		/// </summary>
		/// <param name="stream">An output stream.</param>
		/// <param name="securityHandler">Document security handler.</param>
		/// <param name="enableObjectCompression">true if objects should be compressed, otherwise false.</param>
		public override void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
		{
			// Preparation runs in a fixed order before any bytes are written: the catalog and name
			// trees must be final, and signatures prepared, before pdfFile serializes the objects.
			if (this.m_structureTree != null)
			{
				this.m_structureTree.IncreasePath();
			}

			this.MergeFormResources();

			this.RemoveEmptyOutline();

			this.RemoveEmptyPageLabels();

			this.WriteJavaScriptBlocks();

			this.WriteNamedDestinations();

			this.UpdateFileAttachments();

			this.WriteOptionalContent();

			this.UpdateXmpMetadata();

			// Runs after every catalog update above, so each page's BatchBuildWindow happens just
			// before the body is written.
			this.ToggleMemory();

			// Signature objects must have their templates built before writing, because
			// WriteSignatures later patches bytes at offsets recorded during that write.
			this.PrepareSignatures();

			// The handler receives the document id before DisableDisk is called, and the same id
			// goes to the writer below.
			if (securityHandler != null)
			{
				securityHandler.AddDomain = this.id;
				securityHandler.DisableDisk();
			}

			// Without caller-supplied features the compression flag is honored through ShowBitmap;
			// with features, SortComponent is used with m_firstCosObjectNumber, and
			// enableObjectCompression is not passed.
			if (this.m_documentFeatures == null)
			{
				this.pdfFile.ShowBitmap(stream, this.id, securityHandler, enableObjectCompression);
			}
			else
			{
				this.pdfFile.SortComponent(stream, this.id, securityHandler, this.m_firstCosObjectNumber);
			}

			// WriteSignatures seeks back into the output, so the stream given to Save has to
			// support seeking and writing.
			this.WriteSignatures(stream);
		}

		/// <summary>
		/// Saves document changes to an output stream.
		/// </summary>
		/// <param name="stream">An output stream.</param>
		public void BeginSave(Stream stream)
		{
			// The cast selects the security-handler overload, since a bare null would also match
			// the PdfStandardFormatter overload.
			this.BeginSave(stream, (PdfSecurityHandler)null);
		}

		/// <summary>
		/// Saves document changes to an output stream.
		/// </summary>
		/// <param name="stream">An output stream.</param>
		/// <param name="securityHandler">Document security handler.</param>
		public void BeginSave(Stream stream, PdfSecurityHandler securityHandler)
		{
			// Same handler setup as in Save: the document id is assigned before DisableDisk.
			if (securityHandler != null)
			{
				securityHandler.AddDomain = this.id;
				securityHandler.DisableDisk();
			}

			// The returned context is kept for EndSave; calling BeginSave again replaces it.
			this.m_handler = this.pdfFile.DisposeEmulator(stream, securityHandler, this.m_firstCosObjectNumber);
		}

		/// <summary>
		/// Saves document changes to an output stream.
		/// </summary>
		/// <param name="stream">An output stream.</param>
		/// <param name="standardFormatter">Standard formatter.</param>
		/// <exception cref="System.ArgumentNullException"><I>stream</I> is <I>null</I>.</exception>
		/// <exception cref="System.IO.IOException"><I>stream</I> is closed or disposed.</exception>
		public void BeginSave(Stream stream, PdfStandardFormatter standardFormatter)
		{
			// This overload has no security handler; the formatter is attached to the context, and
			// EndSave calls it both before and after the XMP and signature steps.
			this.m_handler = this.pdfFile.DisposeEmulator(stream, null, this.m_firstCosObjectNumber);
			this.m_handler.DisposePane = standardFormatter;
		}


		/// <summary>
		/// Finishes document save operation.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">BeginSave method was not called.</exception>
		public void EndSave()
		{
			// EndSave reads m_handler, which only BeginSave assigns, so a BeginSave call must come
			// first. Unlike Save, it does not call IncreasePath on the structure tree.
			this.MergeFormResources();

			this.RemoveEmptyOutline();

			this.RemoveEmptyPageLabels();

			this.WriteJavaScriptBlocks();

			this.WriteNamedDestinations();

			this.UpdateFileAttachments();

			this.WriteOptionalContent();

			// The formatter sees the document after the name trees and optional content are
			// written but before the XMP metadata is synced.
			if (this.m_handler.DisposePane != null)
			{
				this.m_handler.DisposePane.IncreaseDrive(this);
			}

			this.UpdateXmpMetadata();

			this.ToggleMemory();

			this.PrepareSignatures();

			// After signatures are prepared, the formatter runs DisposePane on the document and
			// then IncreaseDrive again.
			if (this.m_handler.DisposePane != null)
			{
				this.m_handler.DisposePane.DisposePane(this, true);
				this.m_handler.DisposePane.IncreaseDrive(this);
			}
			// Writes the document through the context; the output is flushed before signatures are
			// patched, so the position read in WriteSignatures covers everything written.
			this.pdfFile.ResolvePciture(this.m_handler, this.id);
			this.m_handler.SelectReference.Flush();

			// Signatures are patched in the context's SelectReference stream, not the stream the
			// caller passed to BeginSave.
			WriteSignatures(this.m_handler.SelectReference);
		}

		/// <summary>
		/// Gets the total number of COS objects in this document.
		/// </summary>
		/// <returns>Total number of COS objects in this document.</returns>
		public int GetCosObjectCount()
		{
			// Returns 0 when no object cache was built; otherwise the cache length, which includes
			// empty slots.
			int count = 0;

            if (this.m_cosObjectCollection != null)
            {
                count = this.m_cosObjectCollection.Length;
            }

			return count;
		}

		/// <summary>
		/// Gets a COS object that has a specified object number from this document.
		/// </summary>
		/// <param name="objectNumber">COS object number.</param>
		/// <param name="loadStreamContent">True if stream content should be loaded otherwise, false.</param>
		/// <returns>A COS object.</returns>
		public PdfCosObject GetCosObjectByNumber(uint objectNumber, bool loadStreamContent = true)
		{
			PdfCosObject cosObject = null;

			// Numbers at or beyond the cache length return null without asking pdfFile.
			if (objectNumber < this.m_cosObjectCollection.Length)
			{
				cosObject = this.m_cosObjectCollection[objectNumber];
				PdfCosStream stream = cosObject as PdfCosStream;
				// A cached stream whose data is still deferred is reloaded through pdfFile only
				// when content is requested; an empty slot is always loaded, with
				// loadStreamContent passed through.
				bool reloadStreamContent = stream != null && stream.StreamDataDeferred && loadStreamContent;
				if (cosObject == null || reloadStreamContent)
				{
					cosObject = this.pdfFile.GetCosObjectByNumber(objectNumber, loadStreamContent);
				}
			}

			return cosObject;

		}
    
        #endregion

        #region Digital Signatures

        /// <summary>
        /// For each signature field holding a PdfDigitalSignature, sets the form's SigFlags and
        /// builds the signature's template. It runs before the body is written so that the
        /// signature objects are serialized with their placeholders.
        /// </summary>
        private void PrepareSignatures()
        {
            if (this.Form == null) return;

            for (int i = 0; i < this.Form.Fields.Count; i++)
            {
                PdfSignatureField sigField = this.Form.Fields[i] as PdfSignatureField;
                if (sigField != null)
                {
                    if (sigField.Signature != null)
                    {
                        PdfDigitalSignature digitalSig = sigField.Signature as PdfDigitalSignature;
                        if (digitalSig != null)
                        {
                            // SigFlags is set to 3 only when absent; an existing value is kept.
                            if (this.Form.CosDictionary[PdfNames.SigFlags] == null)
                            {
                                // Set SigFlags
                                this.Form.CosDictionary[PdfNames.SigFlags] = new PdfCosNumber(3);
                            }

                            // Signatures without a certificate are skipped unless they are
                            // document timestamps, so an unsigned placeholder field still gets
                            // SigFlags but no template.
                            if (digitalSig.Certificate != null || sigField.Signature is PdfDocumentTimeStamp)
                            {
                                digitalSig.BatchBuildTemplate();
                                digitalSig.QuoteNode();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Patches each signature after the whole file has been written: it first writes the
        /// byte-range text, then the signature contents computed over those ranges. stream.Position
        /// on entry marks the end of the file.
        /// </summary>
        private void WriteSignatures(Stream stream)
        {
            if (this.Form == null) return;

            // The current position is taken as the total length, so this must run immediately
            // after the last byte is written.
            long streamSize = stream.Position;

            for (int i = 0; i < this.Form.Fields.Count; i++)
            {
                PdfSignatureField sigField = this.Form.Fields[i] as PdfSignatureField;
                if (sigField != null)
                {
                    if (sigField.Signature != null)
                    {
                        PdfBaseDigitalSignature signature = sigField.Signature;
                        long offset = signature.IncreaseDrive;
                        long offset2 = signature.SelectReference;
                        // The ranges are [0, offset) and [offset2, end): the first runs up to the
                        // contents placeholder and the second from its end to the end of the file,
                        // so offset3 is the length of that second range.
                        long offset3 = streamSize - offset2;
                        long offset4 = signature.SplitPackage;

                        if (offset > 0)
                        {
                            // With offset 1000, offset2 9000 and a 12000-byte file, the text is
                            // "[0 1000 9000 3000]", 18 characters long.
                            string byteRangeString = string.Format(CultureInfo.InvariantCulture, "[0 {0} {1} {2}]", offset, offset2, offset3);
                            // Short text is padded with spaces to 34 characters; in the example
                            // above 16 spaces are added. Longer text is written unpadded.
                            if (byteRangeString.Length < 34)
                            {
                                byteRangeString = byteRangeString.PadRight(34, ' ');
                            }

                            // The byte-range text goes at offset4, the position recorded for it in
                            // the signature; a signature with offset 0 or less gets no byte range
                            // written.
                            long p = stream.Seek(offset4, SeekOrigin.Begin);
                            byte[] b = StoreSettings.SaveStore.SplitProject(byteRangeString);
                            stream.Write(b, 0, b.Length);
                        }

                        PdfCmsDigitalSignature cmsDigitalSignature = sigField.Signature as PdfCmsDigitalSignature;
                        // A CMS signature counts as externally computed when its
                        // OnComputeSignature callback is set, which allows signing without a
                        // private key in the certificate.
                        bool hasExternalSignature = cmsDigitalSignature != null && cmsDigitalSignature.OnComputeSignature != null;

                        // The && binds before the ||, so contents are computed for a non-computed
                        // signature whose certificate has a private key or an external callback,
                        // and always for timestamps and custom signatures.
                        if (!(signature is PdfComputedDigitalSignature) && (signature.Certificate != null && (signature.Certificate.HasPrivateKey || hasExternalSignature)) || sigField.Signature is PdfDocumentTimeStamp || (sigField.Signature is PdfCustomDigitalSignature))
                        {
                            // The reader gets the whole output stream and the range pairs (0,
                            // offset) and (offset2, offset3), matching the byte-range text written
                            // above.
                            ToolbarInfo sri = new ToolbarInfo(stream, new long[] { 0, offset, offset2, offset3 });
                            byte[] additionalContent = signature.ReduceTreeNode(sri);

                            if (additionalContent != null)
                            {
                                // Results shorter than DisposePane are zero-padded to that length,
                                // so the placeholder reserved for them is filled completely.
                                if (additionalContent.Length < signature.DisposePane)
                                {
                                    byte[] pb = new byte[signature.DisposePane];
                                    Array.Copy(additionalContent, pb, additionalContent.Length);

                                    additionalContent = pb;
                                }

                                // The padded bytes are converted to text by
                                // EditorTable.ReduceTreeNode and written starting at offset, the
                                // start of the first excluded range.
                                string bch = EditorTable.ReduceTreeNode(additionalContent);
                                long literalStringOffset = stream.Seek(offset, SeekOrigin.Begin);
                                byte[] bc = StoreSettings.SaveStore.SplitProject(bch);
                                stream.Write(bc, 0, bc.Length);
                            }
                        }
                    }
                }
            }
        }

        #region Certify document
        /// <summary>
        /// Certifies the document with specified signature field.
        /// </summary>
        /// <param name="signatureField">PdfSignatureField object that contains the certification signature.</param>
        /// <param name="allowedChanges">Allowed document changes.</param>
        /// <exception cref="System.ArgumentException">The signature field does not include a valid signature.</exception>
        public void CertifyDocument(PdfSignatureField signatureField, PdfDigitalSignatureAllowedChanges allowedChanges)
        {
            // A field without a signature is rejected before the catalog is touched.
            if (signatureField.Signature == null)
                throw new ArgumentException("The signature field does not include a valid signature.");

            (signatureField.Signature as PdfDigitalSignature).ShowBitmap(allowedChanges);

            // Perms is created on demand; InitDocument removes it on every load, so only
            // certifications made through this method after loading are present when saving.
            PdfCosDictionary permsCosDictionary = this.pdfFile.Catalog[PdfNames.Perms] as PdfCosDictionary;

            if (permsCosDictionary == null)
            {
                permsCosDictionary = new PdfCosDictionary();
                this.pdfFile.Catalog[PdfNames.Perms] = permsCosDictionary;
            }

            // DocMDP points at this signature's object; calling this again with another field
            // replaces the entry.
            permsCosDictionary[PdfNames.DocMDP] = signatureField.Signature.CosObject;
        }

        #endregion

        #endregion /// Digital Signatures

        #region Init

        /// <summary>
        /// Initializes internal document elements.
        /// </summary>
        /// <param name="file">PdfFile for initialization.</param>
        protected override void InitDocument(PdfFile file)
		{
			// Base initialization runs first; the body below reads this.pdfFile and the catalog.
			base.InitDocument(file);

			this.securityHandler = file.SecurityHandler;

			this.m_structureElementCollection = new Dictionary<PdfCosDictionary, PdfStructureElement>();

			// A null feature set becomes a new PdfDocumentFeatures(true), and the parts below are
			// gated by its flags.
			PdfDocumentFeatures documentFeatures = this.m_documentFeatures == null ? new PdfDocumentFeatures(true) : this.m_documentFeatures;

			// Any Perms entry in the loaded catalog is removed, so existing certification
			// permissions are not carried into the output.
			file.Catalog[PdfNames.Perms] = null;

			// Pages are built first, because outline, link, named-destination and optional-content
			// setup below look up pages through this collection.
			if (documentFeatures.EnablePages)
			{
				this.m_pagesCollection = new PdfPageCollection(this, documentFeatures.EnablePageGraphics, documentFeatures.EnablePageAnnotations, documentFeatures.EnableDocumentFormFields);

			}

			this.InitVersionExtension();

			if (documentFeatures.EnableDocumentOutline)
			{
				this.InitOutline();
			}

			// The form and page links are built only when pages are enabled as well as their own
			// flag.
			if (documentFeatures.EnablePages)
			{
				if (documentFeatures.EnableDocumentFormFields)
				{
					this.InitForm(file.Catalog);
				}
			}

			if (documentFeatures.EnablePages)
			{
				if (documentFeatures.EnablePageAnnotations)
				{
					this.InitPageLinks();

				}
			}

			if (documentFeatures.EnableDocumentFileAttachments)
			{
				this.InitAttachments();
			}


			if (documentFeatures.EnableDocumentNamedDestinations)
			{
				this.InitNameDestinations();
			}


			if (documentFeatures.EnableDocumentJavaScriptBlocks)
			{
				this.InitJavaScriptBlocks();
			}

			// Page labels, actions, output intents, optional content and document information are
			// always loaded, whatever the feature flags say.
			this.InitPageLabelingRanges();


			this.InitActions();


			this.InitOutputIntents();

			this.InitOptionalContent();

			this.InitDocumentInformation();

            // A DSS dictionary in the catalog is wrapped for the base class's
            // documentSecurityStore.
            PdfCosDictionary documentSecurityStoreCosDictionary = this.pdfFile.Catalog[PdfNames.DSS] as PdfCosDictionary;
            if (documentSecurityStoreCosDictionary != null)
            {
                this.documentSecurityStore = new PdfDocumentSecurityStore(documentSecurityStoreCosDictionary);
            }


			// Cleared after all the Init calls, so catalog edits made while loading, such as
			// removing Perms, start from this state.
			this.pdfFile.Catalog.ViewMemory = false;

			// With a feature set supplied, the first object number becomes ExtractXmlFile, the
			// same count that sizes the cache below; otherwise it stays 1.
			m_firstCosObjectNumber = 1;

			if (this.m_documentFeatures != null)
			{
				m_firstCosObjectNumber = this.pdfFile.SelectMenuItem.ExtractXmlFile;
			}

			// Only slots with a ToggleMemory entry get an object; the others stay null, and
			// GetCosObjectByNumber loads them on request.
			if (this.pdfFile.SelectMenuItem != null)
			{
				this.m_cosObjectCollection = new PdfCosObject[this.pdfFile.SelectMenuItem.ExtractXmlFile];

				for (int i = 0; i < this.m_cosObjectCollection.Length; i++)
				{
					if (this.pdfFile.SelectMenuItem.ToggleMemory[i] != null)
					{
						this.m_cosObjectCollection[i] = this.pdfFile.SelectMenuItem.ToggleMemory[i].ReferencedObject;
					}
				}
			}
		}

        /// <summary>
        /// Initializes the document version extension of the document.
        /// </summary>
        private void InitVersionExtension()
        {
            // Only the Extensions entry under PdfNames.ADBE is wrapped; other developer entries
            // are not loaded into VersionExtension.
            PdfCosDictionary extensionsCosDictionary = this.Catalog[PdfNames.Extensions] as PdfCosDictionary;

            if (extensionsCosDictionary != null)
            {
                PdfCosDictionary extensionCosDictionary = extensionsCosDictionary[PdfNames.ADBE] as PdfCosDictionary;

                if (extensionCosDictionary != null)
                {
                    this.m_pdfVersionExtension = new PdfVersionExtension(extensionCosDictionary);
                }
            }
        }

        /// <summary>
        /// Initializes page link references.
        /// </summary>
        private void InitPageLinks()
		{
			// Binds each link's direct destination to the page object its array points to, so
			// later page moves keep links on the right page.
			for (int j = 0; j < this.m_pagesCollection.Count; j++)
			{
                // DisposeSymbol is called on each page before its annotations are read.
                this.m_pagesCollection[j].DisposeSymbol();
				PdfAnnotationCollection annotations = this.m_pagesCollection[j].Annotations;

				for (int i = 0; i < annotations.Count; i++)
				{
					PdfLinkAnnotation linkAnnotation = annotations[i] as PdfLinkAnnotation;
					if (linkAnnotation != null)
					{
						PdfGoToAction gotToAction = linkAnnotation.Action as PdfGoToAction;
						if (gotToAction != null)
						{
							if (gotToAction.Destination != null)
							{
								// A non-named GoTo destination is bound through its first array
								// element, which holds the target page dictionary.
								if (gotToAction.Destination.Type != PdfDestinationType.NamedDestination)
								{
									PdfCosDictionary pageCosDictionary = gotToAction.Destination.DestinationArray[0] as PdfCosDictionary;
									if (pageCosDictionary != null)
									{
										// The page dictionary is looked up through
										// Pages.ReduceTreeNode; -1 means the page is not in this
										// document, and the destination is then left unbound.
										int pageIndex = this.Pages.ReduceTreeNode(pageCosDictionary);
										if (pageIndex != -1 && pageIndex < this.Pages.Count)
										{
											(gotToAction.Destination as PdfPageDirectDestination).Page = this.Pages[pageIndex];
										}
									}

									// Once a GoTo action with a non-named destination is handled,
									// the link's own Destination is skipped.
									continue;
								}
							}
						}

						// Links whose destination is not direct, such as named ones, are left
						// unchanged here.
						PdfPageDirectDestination destination = linkAnnotation.Destination as PdfPageDirectDestination;

						if (destination != null)
						{
							PdfCosDictionary pageCosDictionary = destination.DestinationArray[0] as PdfCosDictionary;
							if (pageCosDictionary != null)
							{
								int pageIndex = this.Pages.ReduceTreeNode(pageCosDictionary);
								if (pageIndex != -1)
								{
									if (pageIndex < this.Pages.Count)
									{
										destination.Page = this.Pages[pageIndex];
									}
								}
							}
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Initializes outline items for this document.
		/// </summary>
		private void InitOutline()
		{
			// The root collection has no parent item and holds this document as its SearchBuilder.
			m_outline = new PdfOutlineItemCollection(null);
			m_outline.SearchBuilder = this;

            PdfCosDictionary outlineCosDictionary = this.pdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;

            // An existing outline is read from its First item; otherwise a new root with Count 0
            // and a marker key is stored, which RemoveEmptyOutline drops at save time if it stays
            // empty.
            if (outlineCosDictionary != null)
            {
                PdfCosDictionary firstOutlineItemCosDictionary = outlineCosDictionary[PdfNames.First] as PdfCosDictionary;

                Dictionary<PdfCosDictionary, PdfCosDictionary> hashTable = new Dictionary<PdfCosDictionary, PdfCosDictionary>();

                FillOutlineCollection(firstOutlineItemCosDictionary, m_outline, hashTable);

                // Clear modified state after outlines process.

                outlineCosDictionary.ViewMemory = false;
            }
            else
            {
                // The placeholder root is created so outline items can be added, and its
                // ViewMemory is cleared before it is stored in the catalog.
                outlineCosDictionary = new PdfCosDictionaryContainer();
                outlineCosDictionary[PdfNames.Type] = PdfNames.Outlines;
                outlineCosDictionary[PdfNames.Count] = new PdfCosNumber(0);
                outlineCosDictionary["/Source:MIVOZA.Pdf"] = new PdfCosBoolean(true);

                // Clear modified state after outlines process.

                outlineCosDictionary.ViewMemory = false;

                this.pdfFile.Catalog[PdfNames.Outlines] = outlineCosDictionary;

            }
        }

		/// <summary>
		/// Recursively goes through outline items and adds all outline items to collection.
		/// </summary>
		/// <param name="cosDictionary">A first outline item dictionary of the collection.</param>
		/// <param name="outlineCollection">A collection for storing outlines.</param>
		/// <param name="hashTable">A visited items for checking circular references.</param>
		private void FillOutlineCollection(PdfCosDictionary cosDictionary, PdfOutlineItemCollection outlineCollection, Dictionary<PdfCosDictionary, PdfCosDictionary> hashTable)
		{
			// hashTable holds the first item of each level already entered; reaching one again,
			// for example a child whose First points back at an ancestor's first item, stops this
			// branch.
			if (cosDictionary != null)
			{
                if (hashTable.ContainsKey(cosDictionary)) return;

				hashTable[cosDictionary] = cosDictionary;
			}


            // Siblings seen at this level are tracked separately, so a Next chain that loops back
            // stops after each item has been read once.
            Dictionary<PdfCosDictionary, PdfCosDictionary> nextHashTable = new Dictionary<PdfCosDictionary, PdfCosDictionary>();

            // SplitMenu is true while items are added and set to false once the level is read.
            outlineCollection.SplitMenu = true;

			while (cosDictionary != null)
			{
				// Next is read before the item is built, so its child recursion cannot change
				// which sibling comes next.
				PdfCosDictionary nextCosDictionary = cosDictionary[PdfNames.Next] as PdfCosDictionary;

				PdfOutlineItem item = new PdfOutlineItem(cosDictionary);

				outlineCollection.Add(item);

				// clear modified state after outline item process.
				if (outlineCollection.BatchBuildConnection != null)
				{
					outlineCollection.BatchBuildConnection.CosDictionary.ViewMemory = false;
				}

				// Targets are bound by comparing the destination's page dictionary with each
				// page's ContentStreamContainer; the first matching page is used, and no match
				// leaves the destination unbound.
				PdfPageDirectDestination pageDestination = item.Destination as PdfPageDirectDestination;
				if (pageDestination != null)
				{
					PdfCosDictionary itmPageCosDictionary = pageDestination.DestinationArray[0] as PdfCosDictionary;
					if (itmPageCosDictionary != null)
					{
						for (int i = 0; i < this.Pages.Count; i++)
						{
							if (itmPageCosDictionary == this.Pages[i].ContentStreamContainer)
							{
								pageDestination.Page = this.Pages[i];
								break;
							}
						}
					}
				}
				else
				{
					PdfGoToAction goToAction = item.Action as PdfGoToAction;
					if (goToAction != null)
					{
						pageDestination = goToAction.Destination as PdfPageDirectDestination;
						if (pageDestination != null)
						{
							PdfCosDictionary itmPageCosDictionary = pageDestination.DestinationArray[0] as PdfCosDictionary;
							if (itmPageCosDictionary != null)
							{
								for (int i = 0; i < this.Pages.Count; i++)
								{
									if (itmPageCosDictionary == this.Pages[i].ContentStreamContainer)
									{
										pageDestination.Page = this.Pages[i];
										break;
									}
								}
							}
						}
					}
				}

				// Children are read before moving to the next sibling, so items keep document
				// order depth-first.
				this.FillOutlineCollection(cosDictionary[PdfNames.First] as PdfCosDictionary, item.Items, hashTable);

				cosDictionary = nextCosDictionary;

				// clear modified state after outline item process.
				item.CosDictionary.ViewMemory = false;

				if (cosDictionary != null)
				{
					// Stops at a sibling already seen as a level start or earlier in this chain;
					// items read so far stay in the collection.
					if (hashTable.ContainsKey(cosDictionary) || nextHashTable.ContainsKey(cosDictionary)) return;

					nextHashTable[cosDictionary] = cosDictionary;
				}

			}

			outlineCollection.SplitMenu = false;

			if (cosDictionary != null)
			{
				bool removed = hashTable.Remove(cosDictionary);
			}


		}



		/// <summary>
		/// Initializes the interactive form for this document.
		/// </summary>
		/// <param name="catalogCosDictionary">Catalog dictionary.</param>
		private void InitForm(PdfCosDictionary catalogCosDictionary)
		{
			// The form is built from the catalog, then IncreasePath is called on it.
			this.m_form = new PdfForm(this, catalogCosDictionary);
			m_form.IncreasePath();

		}

		/// <summary>
		/// Initilaizes document actions.
		/// </summary>
		private void InitActions()
		{

			// Only dictionary-valued open actions are wrapped; any other value leaves m_openAction
			// null.
			PdfCosDictionary openActionCosDictionary = this.pdfFile.Catalog[PdfNames.OpenAction] as PdfCosDictionary;

			if (openActionCosDictionary != null)
			{
				this.m_openAction = PdfAction.CreateAction(openActionCosDictionary);
			}

			// Each additional action is kept only when CreateAction returns a PdfJavaScriptAction;
			// any other action type leaves its property null, though the catalog entry stays.
			PdfCosDictionary additionalActionsCosDictionary = this.pdfFile.Catalog[PdfNames.AA] as PdfCosDictionary;

			if (additionalActionsCosDictionary != null)
			{
				PdfCosDictionary beforeCloseActionCosDictionary = additionalActionsCosDictionary[PdfNames.WC] as PdfCosDictionary;

				if (beforeCloseActionCosDictionary != null)
				{
					this.m_beforeCloseAction = PdfAction.CreateAction(beforeCloseActionCosDictionary) as PdfJavaScriptAction;
				}

				PdfCosDictionary beforeSaveActionCosDictionary = additionalActionsCosDictionary[PdfNames.WS] as PdfCosDictionary;

				if (beforeSaveActionCosDictionary != null)
				{
					this.m_beforeSaveAction = PdfAction.CreateAction(beforeSaveActionCosDictionary) as PdfJavaScriptAction;
				}

				PdfCosDictionary afterSaveCosDictionary = additionalActionsCosDictionary[PdfNames.DS] as PdfCosDictionary;

				if (afterSaveCosDictionary != null)
				{
					this.m_afterSaveAction = PdfAction.CreateAction(afterSaveCosDictionary) as PdfJavaScriptAction;
				}

				PdfCosDictionary beforePrintActionCosDictionary = additionalActionsCosDictionary[PdfNames.WP] as PdfCosDictionary;

				if (beforePrintActionCosDictionary != null)
				{
					this.m_beforePrintAction = PdfAction.CreateAction(beforePrintActionCosDictionary) as PdfJavaScriptAction;
				}

				PdfCosDictionary  afterPrintActionCosDictionary = additionalActionsCosDictionary[PdfNames.DP] as PdfCosDictionary;

				if (afterPrintActionCosDictionary != null)
				{
					this.m_afterPrintAction = PdfAction.CreateAction(afterPrintActionCosDictionary) as PdfJavaScriptAction;
				}

			}

		}

		/// <summary>
		/// Initializes document information.
		/// </summary>
		private void InitDocumentInformation()
		{
			// Document information, viewer preferences and the metadata stream are each wrapped
			// only when present, so their properties read null otherwise.
			if (this.pdfFile.DocumentInformation != null)
			{
				this.m_documentInformation = new PdfDocumentInformation(this.pdfFile.DocumentInformation);
			}

			PdfCosDictionary viewerPreferencesCosDictionary = this.pdfFile.Catalog[PdfNames.ViewerPreferences] as PdfCosDictionary;

			if (viewerPreferencesCosDictionary != null)
			{
				this.m_viewerPreferences = new PdfViewerPreferences(viewerPreferencesCosDictionary);
			}

			PdfCosStream s = this.pdfFile.Catalog[PdfNames.Metadata] as PdfCosStream;

			if (s != null)
			{
				this.m_xmpMetadata = new PdfXmpMetadata(s);
			}

		}

		/// <summary>
		/// Initializes javascript blocks for this document.
		/// </summary>
		private void InitJavaScriptBlocks()
		{
			// The collection is built from the catalog.
			this.m_javaScriptBlocks = new PdfJavaScriptBlockCollection(pdfFile.Catalog);
		}

		/// <summary>
		/// Initializes name destinations for this document.
		/// </summary>
		private void InitNameDestinations()
		{
			// The false argument goes to the collection constructor; afterwards each direct
			// destination is bound to a page.
			this.m_namedDestinations = new PdfNamedDestinationCollection(this.pdfFile.Catalog, false);

			for (int i = 0; i < this.m_namedDestinations.Count; i++)
			{
				PdfPageDirectDestination directDestination = this.m_namedDestinations[i].Destination as PdfPageDirectDestination;
				if (directDestination != null)
				{
					PdfCosDictionaryContainer cosDictionaryContainer = directDestination.DestinationArray[0] as PdfCosDictionaryContainer;
					if (cosDictionaryContainer != null)
					{
						// The page index comes from pdfFile.SelectMenuItem.PrintStub on the page
						// container's OpenSelection; a negative result leaves the destination
						// unbound.
						int pageIndex = this.pdfFile.SelectMenuItem.PrintStub(cosDictionaryContainer.OpenSelection);
						if (pageIndex >= 0)
						{
							directDestination.Page = this.Pages[pageIndex];
						}
					}
				}
			}

		}

        /// <summary>
        /// Initializes file attachments for this document.
        /// </summary>
        private void InitAttachments()
        {
            // The catalog's "/AF" entry is replaced with an empty array before the attachment
            // collection is built, so an existing value is not kept.
            this.pdfFile.Catalog["/AF"] = new PdfCosArray();

            this.m_attachments = new PdfDocumentFileAttachmentCollection(pdfFile.Catalog);
        }

		/// <summary>
		/// Initializes output intent for this document.
		/// </summary>
		private void InitOutputIntents()
		{
			// When OutputIntents is not an array, the property stays null.
			PdfCosArray outputIntents = this.pdfFile.Catalog[PdfNames.OutputIntents] as PdfCosArray;

			if (outputIntents != null)
			{
				this.m_outputIntents = new PdfOutputIntentCollection(outputIntents);
			}
		}

		/// <summary>
		/// Initializes optional content for this document.
		/// </summary>
		private void InitOptionalContent()
		{
			// After the properties are wrapped, each page's Properties resources are scanned, and
			// entries of type OCG are registered with that page under their resource key.
			PdfCosDictionary optionalContentPropertiesCosDictionary = this.pdfFile.Catalog[PdfNames.OCProperties] as PdfCosDictionary;

			if (optionalContentPropertiesCosDictionary != null)
			{
				this.m_optionalContentProperties = new PdfOptionalContentProperties(optionalContentPropertiesCosDictionary);

				for (int i = 0; i < this.m_pagesCollection.Count; i++)
				{
					PdfCosDictionary resourceCosDictionary = this.m_pagesCollection[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;
					if (resourceCosDictionary != null)
					{
						PdfCosDictionary propertiesResourceCosDictionary = resourceCosDictionary[PdfNames.Properties] as PdfCosDictionary;
						if (propertiesResourceCosDictionary != null)
						{
							// AllowInsert is true only while existing groups are registered and is
							// reset to false after each page.
							this.m_pagesCollection[i].OptionalContentGroups.AllowInsert = true;
							foreach (string key in propertiesResourceCosDictionary.Keys)
							{
								PdfCosDictionary propertyEntryCosDictionary = propertiesResourceCosDictionary[key] as PdfCosDictionary;
								if (propertyEntryCosDictionary != null)
								{
									// A resource entry whose dictionary matches no known group is
									// skipped, so only groups listed in the properties are
									// attached to pages.
									if (propertyEntryCosDictionary.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
									{
										PdfOptionalContentGroup ocGroup = this.m_optionalContentProperties.Groups.GetOptionalContentGroupForCosObject(propertyEntryCosDictionary);
										if (ocGroup != null)
										{
											this.m_pagesCollection[i].OptionalContentGroups.AddGroup(key, ocGroup);
										}
									}
								}
							}

							this.m_pagesCollection[i].OptionalContentGroups.AllowInsert = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Initializes page labeling ranges for this document.
		/// </summary>
		private void InitPageLabelingRanges()
		{
			// Always created, even when the catalog has no PageLabels, so PageLabelingRanges is
			// never null after loading.
			this.m_pageLabelingRanges = new PdfPageLabelingRangeCollection(pdfFile.Catalog);
        }

		#endregion

    }
}
