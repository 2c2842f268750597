/*
 * Lays out flowing content onto pages of a fixed PDF document, adding a new page whenever content
 * runs past the bottom margin. Content enters through AddContent, and AddContentInternal lays it
 * out at the running vertical position, draws it and moves the position down. CreatePage and
 * CompletePage open and close each page, firing the page events and drawing headers and footers.
 * Headings are recorded as they are added so that GenerateTableOfContents can later build outline
 * entries and a linked contents page. Most document-level properties pass straight through to the
 * wrapped fixed document, which is what Save writes out.
 */
namespace Mivoza.Pdf.FlowDocument
{
  public class PdfFlowDocument : PdfDocument
  {
    /// <summary>
    /// Receives every page this class creates; GetFixedDocument returns this same object.
    /// </summary>
    private PdfFixedDocument fixedDocument;
    /// <summary>
    /// Structure element that body content is joined to when tagging is on; the constructor sets it
    /// to a "Part" element under the root "Document" element, and it stays null when tagging is off
    /// unless assigned.
    /// </summary>
    private Mivoza.Pdf.LogicalStructure.PdfStructureElement parentStructureElement;
    private PdfFlowDocumentDefaults documentDefaults;
    /// <summary>
    /// Settings for the page being filled; CreatePage rebuilds it from the document defaults for
    /// every page, and DrawHeadersFooters changes its margins for a while and then puts them back.
    /// </summary>
    private PdfFlowPageDefaults pageDefaults;
    private PdfPage currentPage;
    /// <summary>
    /// Keeps CompletePage from running twice on the same page; CreatePage clears it and
    /// CompletePage sets it.
    /// </summary>
    private bool isPageCompleted;
    /// <summary>
    /// Distance from the top of the current page where the next content starts; it grows by each
    /// drawn part's consumed height.
    /// </summary>
    private double currentY;
    /// <summary>
    /// Every heading passed to AddContentInternal, in the order added; numbering, outline parents
    /// and the contents page all read this list.
    /// </summary>
    private System.Collections.Generic.List<PdfFlowHeadingContent> headings;
    private System.EventHandler<PdfFlowPageCreatedEventArgs> pageCreatedHandler;
    private System.EventHandler<PdfFlowPageEventArgs> pageCompletedHandler;
    private System.EventHandler<PdfFlowContentDrawEventArgs> beforeContentDrawHandler;
    private System.EventHandler<PdfFlowContentDrawEventArgs> afterContentDrawHandler;
    private PdfFlowDocumentHeadersFooters headersFooters;

    public PdfFlowDocument()
      : this(new PdfFlowDocumentDefaults())
    {
    }

    public PdfFlowDocument(PdfFlowDocumentDefaults documentDefaults)
    {
      // The exception's parameter-name argument holds a whole sentence rather than the parameter
      // name.
      if (documentDefaults == null)
        throw new System.ArgumentNullException("documentDefaults cannot be null");
      this.documentDefaults = documentDefaults;
      this.fixedDocument = new PdfFixedDocument();
      // With automatic tagging the document is marked as tagged and gets a Document > Part
      // structure tree, and content added later hangs under the Part element.
      if (documentDefaults.EnableAutomaticTagging)
      {
        this.fixedDocument.MarkInformation = new Mivoza.Pdf.LogicalStructure.PdfMarkInformation();
        this.fixedDocument.MarkInformation.IsTaggedPdf = true;
        this.fixedDocument.StructureTree = new Mivoza.Pdf.LogicalStructure.PdfStructureTree();
        this.fixedDocument.StructureTree.StructureElements = (Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) new Mivoza.Pdf.LogicalStructure.PdfStructureElement("Document");
        this.parentStructureElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("Part");
        (this.fixedDocument.StructureTree.StructureElements as Mivoza.Pdf.LogicalStructure.PdfStructureElement).AppendChild((Mivoza.Pdf.LogicalStructure.PdfStructureElement) this.parentStructureElement);
      }
      // A page is not created here; the first AddContent or StartNewPage creates it on demand.
      this.pageDefaults = new PdfFlowPageDefaults(documentDefaults.PageDefaults);
      this.headings = new System.Collections.Generic.List<PdfFlowHeadingContent>();
      this.headersFooters = new PdfFlowDocumentHeadersFooters();
    }

    public Mivoza.Pdf.LogicalStructure.PdfStructureElement ParentStructureElementForContent
    {
      get
      {
        return this.parentStructureElement;
      }
      set
      {
        // Null is rejected because AddContentInternal and GenerateContentsPage join content to
        // this element when tagging is on.
        if (value == null)
          throw new System.ArgumentNullException("ParentStructureElementForContent");
        this.parentStructureElement = value;
      }
    }

    /// <summary>
    /// Width between the left and right margins, e.g. a 612-wide page with 72 on each side gives
    /// 468. It reads currentPage, so a page must exist.
    /// </summary>
    private double AvailableWidth
    {
      get
      {
        return this.currentPage.Width - this.pageDefaults.Margins.Left - this.pageDefaults.Margins.Right;
      }
    }

    /// <summary>
    /// Space left from currentY down to the bottom margin, e.g. height 792, currentY 700 and bottom
    /// margin 72 give 20. It can be zero or negative, and AddContentInternal then moves to a new
    /// page without trying to lay out.
    /// </summary>
    private double AvailableHeight
    {
      get
      {
        return this.currentPage.Height - this.currentY - this.pageDefaults.Margins.Bottom;
      }
    }

    public event System.EventHandler<PdfFlowPageCreatedEventArgs> PageCreated
    {
      // Lock-free subscription: the new delegate list is built from a snapshot and stored only if
      // the field still holds that snapshot; otherwise the loop retries with the newer value. The
      // other three events use the same pattern.
      add
      {
        System.EventHandler<PdfFlowPageCreatedEventArgs> eventHandler = this.pageCreatedHandler;
        System.EventHandler<PdfFlowPageCreatedEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowPageCreatedEventArgs> value2 = (System.EventHandler<PdfFlowPageCreatedEventArgs>) System.Delegate.Combine((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowPageCreatedEventArgs>>(ref this.pageCreatedHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
      remove
      {
        System.EventHandler<PdfFlowPageCreatedEventArgs> eventHandler = this.pageCreatedHandler;
        System.EventHandler<PdfFlowPageCreatedEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowPageCreatedEventArgs> value2 = (System.EventHandler<PdfFlowPageCreatedEventArgs>) System.Delegate.Remove((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowPageCreatedEventArgs>>(ref this.pageCreatedHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
    }

    public event System.EventHandler<PdfFlowPageEventArgs> PageCompleted
    {
      add
      {
        System.EventHandler<PdfFlowPageEventArgs> eventHandler = this.pageCompletedHandler;
        System.EventHandler<PdfFlowPageEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowPageEventArgs> value2 = (System.EventHandler<PdfFlowPageEventArgs>) System.Delegate.Combine((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowPageEventArgs>>(ref this.pageCompletedHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
      remove
      {
        System.EventHandler<PdfFlowPageEventArgs> eventHandler = this.pageCompletedHandler;
        System.EventHandler<PdfFlowPageEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowPageEventArgs> value2 = (System.EventHandler<PdfFlowPageEventArgs>) System.Delegate.Remove((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowPageEventArgs>>(ref this.pageCompletedHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
    }

    public event System.EventHandler<PdfFlowContentDrawEventArgs> BeforeContentDraw
    {
      add
      {
        System.EventHandler<PdfFlowContentDrawEventArgs> eventHandler = this.beforeContentDrawHandler;
        System.EventHandler<PdfFlowContentDrawEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowContentDrawEventArgs> value2 = (System.EventHandler<PdfFlowContentDrawEventArgs>) System.Delegate.Combine((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowContentDrawEventArgs>>(ref this.beforeContentDrawHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
      remove
      {
        System.EventHandler<PdfFlowContentDrawEventArgs> eventHandler = this.beforeContentDrawHandler;
        System.EventHandler<PdfFlowContentDrawEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowContentDrawEventArgs> value2 = (System.EventHandler<PdfFlowContentDrawEventArgs>) System.Delegate.Remove((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowContentDrawEventArgs>>(ref this.beforeContentDrawHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
    }

    public event System.EventHandler<PdfFlowContentDrawEventArgs> AfterContentDraw
    {
      add
      {
        System.EventHandler<PdfFlowContentDrawEventArgs> eventHandler = this.afterContentDrawHandler;
        System.EventHandler<PdfFlowContentDrawEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowContentDrawEventArgs> value2 = (System.EventHandler<PdfFlowContentDrawEventArgs>) System.Delegate.Combine((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowContentDrawEventArgs>>(ref this.afterContentDrawHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
      remove
      {
        System.EventHandler<PdfFlowContentDrawEventArgs> eventHandler = this.afterContentDrawHandler;
        System.EventHandler<PdfFlowContentDrawEventArgs> comparand;
        do
        {
          comparand = eventHandler;
          System.EventHandler<PdfFlowContentDrawEventArgs> value2 = (System.EventHandler<PdfFlowContentDrawEventArgs>) System.Delegate.Remove((System.Delegate) comparand, (System.Delegate) value);
          eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<PdfFlowContentDrawEventArgs>>(ref this.afterContentDrawHandler, value2, comparand);
        }
        while (eventHandler != comparand);
      }
    }

    /// <summary>
    /// This property and the ones after it up to PageLayout, except HeadersFooters, read and write
    /// the wrapped fixed document directly.
    /// </summary>
    public PdfVersion PdfVersion
    {
      get
      {
        return this.fixedDocument.PdfVersion;
      }
      set
      {
        this.fixedDocument.PdfVersion = value;
      }
    }

    public PdfVersionExtension VersionExtension
    {
      get
      {
        return this.fixedDocument.VersionExtension;
      }
      set
      {
        this.fixedDocument.VersionExtension = value;
      }
    }

    public PdfOutlineItemCollection Outline
    {
      get
      {
        return this.fixedDocument.Outline;
      }
    }

    public PdfJavaScriptBlockCollection JavaScriptBlocks
    {
      get
      {
        return this.fixedDocument.JavaScriptBlocks;
      }
    }

    public PdfDocumentFileAttachmentCollection FileAttachments
    {
      get
      {
        return this.fixedDocument.FileAttachments;
      }
    }

    public PdfOutputIntentCollection OutputIntents
    {
      get
      {
        return this.fixedDocument.OutputIntents;
      }
      set
      {
        this.fixedDocument.OutputIntents = value;
      }
    }

    public PdfPageLabelingRangeCollection PageLabelingRanges
    {
      get
      {
        return this.fixedDocument.PageLabelingRanges;
      }
    }

    public PdfXmpMetadata XmpMetadata
    {
      get
      {
        return this.fixedDocument.XmpMetadata;
      }
      set
      {
        this.fixedDocument.XmpMetadata = value;
      }
    }

    public Mivoza.Pdf.Actions.PdfAction OpenAction
    {
      get
      {
        return this.fixedDocument.OpenAction;
      }
      set
      {
        this.fixedDocument.OpenAction = value;
      }
    }

    public Mivoza.Pdf.Actions.PdfJavaScriptAction BeforeCloseAction
    {
      get
      {
        return this.fixedDocument.BeforeCloseAction;
      }
      set
      {
        this.fixedDocument.BeforeCloseAction = value;
      }
    }

    public Mivoza.Pdf.Actions.PdfJavaScriptAction BeforeSaveAction
    {
      get
      {
        return this.fixedDocument.BeforeSaveAction;
      }
      set
      {
        this.fixedDocument.BeforeSaveAction = value;
      }
    }

    public Mivoza.Pdf.Actions.PdfJavaScriptAction AfterSaveAction
    {
      get
      {
        return this.fixedDocument.AfterSaveAction;
      }
      set
      {
        this.fixedDocument.AfterSaveAction = value;
      }
    }

    public Mivoza.Pdf.Actions.PdfJavaScriptAction BeforePrintAction
    {
      get
      {
        return this.fixedDocument.BeforePrintAction;
      }
      set
      {
        this.fixedDocument.BeforePrintAction = value;
      }
    }

    public Mivoza.Pdf.Actions.PdfJavaScriptAction AfterPrintAction
    {
      get
      {
        return this.fixedDocument.AfterPrintAction;
      }
      set
      {
        this.fixedDocument.AfterPrintAction = value;
      }
    }

    public PdfDocumentInformation DocumentInformation
    {
      get
      {
        return this.fixedDocument.DocumentInformation;
      }
      set
      {
        this.fixedDocument.DocumentInformation = value;
      }
    }

    public PdfViewerPreferences ViewerPreferences
    {
      get
      {
        return this.fixedDocument.ViewerPreferences;
      }
      set
      {
        this.fixedDocument.ViewerPreferences = value;
      }
    }

    public PdfDisplayMode DisplayMode
    {
      get
      {
        return this.fixedDocument.DisplayMode;
      }
      set
      {
        this.fixedDocument.DisplayMode = value;
      }
    }

    public PdfPageLayout PageLayout
    {
      get
      {
        return this.fixedDocument.PageLayout;
      }
      set
      {
        this.fixedDocument.PageLayout = value;
      }
    }

    /// <summary>
    /// Read-only; DrawHeadersFooters asks this object for the header and footer of each new page.
    /// </summary>
    public PdfFlowDocumentHeadersFooters HeadersFooters
    {
      get
      {
        return this.headersFooters;
      }
    }

    public override string Language
    {
      get
      {
        return this.fixedDocument.Language;
      }
      set
      {
        this.fixedDocument.Language = value;
      }
    }

    public Mivoza.Pdf.LogicalStructure.PdfMarkInformation MarkInformation
    {
      get
      {
        return this.fixedDocument.MarkInformation;
      }
      set
      {
        this.fixedDocument.MarkInformation = value;
      }
    }

    public Mivoza.Pdf.LogicalStructure.PdfStructureTree StructureTree
    {
      get
      {
        return this.fixedDocument.StructureTree;
      }
      set
      {
        this.fixedDocument.StructureTree = value;
      }
    }

    /// <summary>
    /// Inserts a page at pageIndex rather than always at the end, so GenerateContentsPage can place
    /// contents pages in the middle and AddContentInternal can continue right after the current
    /// page.
    /// </summary>
    private void CreatePage(int pageIndex)
    {
      this.pageDefaults = new PdfFlowPageDefaults(this.documentDefaults.PageDefaults);
      this.currentPage = new PdfPage();
      this.fixedDocument.Pages.Insert(pageIndex, this.currentPage);
      this.currentPage.Width = this.pageDefaults.Width;
      this.currentPage.Height = this.pageDefaults.Height;
      this.currentPage.Rotation = this.pageDefaults.Rotation;
      if (this.documentDefaults.EnableAutomaticTagging)
        this.currentPage.TabOrder = PdfPageTabOrder.Structure;
      // The handler may change either the page itself or the page defaults in the event arguments.
      // A size or rotation the handler changed on the page is kept. Otherwise the value is taken
      // again from the defaults, so a handler that sets the defaults' width to 842 and leaves the
      // page alone gets an 842-wide page.
      if (this.pageCreatedHandler != null)
      {
        double width = this.currentPage.Width;
        double height = this.currentPage.Height;
        int rotation = this.currentPage.Rotation;
        PdfFlowPageCreatedEventArgs e = new PdfFlowPageCreatedEventArgs(this.currentPage, this.pageDefaults);
        this.pageCreatedHandler((object) this, e);
        if (width == this.currentPage.Width)
          this.currentPage.Width = this.pageDefaults.Width;
        if (height == this.currentPage.Height)
          this.currentPage.Height = this.pageDefaults.Height;
        if (rotation == this.currentPage.Rotation)
          this.currentPage.Rotation = this.pageDefaults.Rotation;
      }
      // Body content starts at the top margin unless DrawHeadersFooters pushes it lower for a
      // header.
      this.currentY = this.pageDefaults.Margins.Top;
      this.isPageCompleted = false;
      // Headers and footers are drawn before any body content, so the header can move currentY
      // down past its own content.
      this.DrawHeadersFooters(this.currentPage);
    }

    /// <summary>
    /// The PageCompleted handler runs before Compress is called on the page graphics.
    /// </summary>
    private void CompletePage()
    {
      this.isPageCompleted = true;
      if (this.pageCompletedHandler != null)
      {
        PdfFlowPageEventArgs e = new PdfFlowPageEventArgs(this.currentPage);
        this.pageCompletedHandler((object) this, e);
      }
      this.currentPage.Graphics.Compress();
    }

    private void DrawHeadersFooters(PdfPage page)
    {
      // Page position decides the variant: index 0 is the first page, and odd indexes (page
      // numbers 2, 4, ...) count as even pages.
      bool isFirstPage = this.fixedDocument.Pages.IndexOf(page) == 0;
      bool isEvenPage = this.fixedDocument.Pages.IndexOf(page) % 2 == 1;
      // When tagging, the footer is wrapped in an /Artifact marked-content section with Type
      // Pagination and Subtype Footer. The Begin and End calls stay paired even when no footer is
      // returned.
      if (this.documentDefaults.EnableAutomaticTagging)
      {
        Mivoza.Pdf.Core.Cos.PdfCosDictionary dict = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
        dict[Mivoza.Pdf.Core.PdfNames.Type] = Mivoza.Pdf.Core.PdfNames.Pagination;
        dict[Mivoza.Pdf.Core.PdfNames.Subtype] = Mivoza.Pdf.Core.PdfNames.Footer;
        page.Graphics.BeginMarkedContent("/Artifact", dict);
      }
      PdfFlowDocumentFooter pdfFlowDocumentFooter = this.headersFooters.DisposePane(isFirstPage, isEvenPage);
      double bottom;
      double left;
      double right;
      // The footer is laid out with the normal flow code, so the bottom margin is set to the
      // footer's own BottomMargin and the side margins are reduced by its Extend values to widen
      // the area. All three are restored afterwards because AvailableWidth and AvailableHeight
      // read them.
      if (pdfFlowDocumentFooter != null)
      {
        bottom = this.pageDefaults.Margins.Bottom;
        left = this.pageDefaults.Margins.Left;
        right = this.pageDefaults.Margins.Right;
        this.pageDefaults.Margins.Bottom = pdfFlowDocumentFooter.BottomMargin;
        this.pageDefaults.Margins.Left = left - pdfFlowDocumentFooter.ExtendLeft;
        this.pageDefaults.Margins.Right = right - pdfFlowDocumentFooter.ExtendRight;
        // Total footer height is measured first at the widened width so the footer can sit upward
        // from the bottom.
        double footerHeight = 0.0;
        for (int index = 0; index < pdfFlowDocumentFooter.Content.Count; ++index)
          footerHeight += pdfFlowDocumentFooter.Content[index].GetContentHeight(this.AvailableWidth);
        // With height 792, footer BottomMargin 20 and footer height 30, currentY becomes 741.8,
        // which leaves an available height of 30.2, just above the measured 30.
        this.currentY = page.Height - pdfFlowDocumentFooter.BottomMargin - footerHeight - 0.2;
        for (int index = 0; index < pdfFlowDocumentFooter.Content.Count; ++index)
          this.AddContentInternal(pdfFlowDocumentFooter.Content[index], false);
        this.pageDefaults.Margins.Bottom = bottom;
        this.pageDefaults.Margins.Left = left;
        this.pageDefaults.Margins.Right = right;
        // Footer drawing moves currentY, so it is reset to the top margin before the header is
        // handled.
        this.currentY = this.pageDefaults.Margins.Top;
      }
      if (this.documentDefaults.EnableAutomaticTagging)
        page.Graphics.EndMarkedContent();
      // When tagging, the header gets its own artifact section with Subtype Header.
      if (this.documentDefaults.EnableAutomaticTagging)
      {
        Mivoza.Pdf.Core.Cos.PdfCosDictionary dict = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
        dict[Mivoza.Pdf.Core.PdfNames.Type] = Mivoza.Pdf.Core.PdfNames.Pagination;
        dict[Mivoza.Pdf.Core.PdfNames.Subtype] = Mivoza.Pdf.Core.PdfNames.Header;
        page.Graphics.BeginMarkedContent("/Artifact", dict);
      }
      PdfFlowDocumentHeader pdfFlowDocumentHeader = this.headersFooters.RemoveIcon(isFirstPage, isEvenPage);
      // The header starts at its own TopMargin and uses margins widened by its Extend values,
      // which are restored afterwards.
      if (pdfFlowDocumentHeader != null)
      {
        this.currentY = pdfFlowDocumentHeader.TopMargin;
        left = this.pageDefaults.Margins.Left;
        right = this.pageDefaults.Margins.Right;
        this.pageDefaults.Margins.Left = left - pdfFlowDocumentHeader.ExtendLeft;
        this.pageDefaults.Margins.Right = right - pdfFlowDocumentHeader.ExtendRight;
        for (int index = 0; index < pdfFlowDocumentHeader.Content.Count; ++index)
          this.AddContentInternal(pdfFlowDocumentHeader.Content[index], false);
        this.pageDefaults.Margins.Left = left;
        this.pageDefaults.Margins.Right = right;
        // Body content starts at whichever is lower, the end of the header or the top margin; e.g.
        // a header ending at 90 with top margin 72 makes the body start at 90.
        if (this.currentY < this.pageDefaults.Margins.Top)
          this.currentY = this.pageDefaults.Margins.Top;
      }
      if (!this.documentDefaults.EnableAutomaticTagging)
        return;
      page.Graphics.EndMarkedContent();
    }

    /// <summary>
    /// Runs after the heading has been appended to headings, which is why the backward scan starts
    /// at Count - 2 and skips the heading itself.
    /// </summary>
    private void NumberHeading(PdfFlowHeadingContent heading)
    {
      int index = 0;
      bool foundSibling = false;
      bool foundParent = false;
      // The nearest earlier heading decides: an auto-numbered heading at the same level is a
      // sibling, and any shallower heading is a parent. Deeper headings and same-level headings
      // without AutoNumber are passed over.
      for (index = this.headings.Count - 2; index >= 0; --index)
      {
        if (this.headings[index].Level == heading.Level && this.headings[index].AutoNumber)
        {
          foundSibling = true;
          break;
        }
        if (this.headings[index].Level < heading.Level)
        {
          foundParent = true;
          break;
        }
      }
      // One counter per level, so a level-3 heading holds three numbers.
      heading.DisposeSymbol = new int[heading.Level];
      if (foundParent | foundSibling)
      {
        // Copies the found heading's counters. For a sibling the last counter goes up by one
        // ([1,1] becomes [1,2]). For a parent the missing deeper levels are set to 1, so a new
        // level-3 heading under [1,2] gets [1,2,1].
        System.Array.Copy((System.Array) this.headings[index].DisposeSymbol, (System.Array) heading.DisposeSymbol, this.headings[index].DisposeSymbol.Length);
        if (foundParent)
        {
          for (index = this.headings[index].DisposeSymbol.Length; index < heading.DisposeSymbol.Length; ++index)
            heading.DisposeSymbol[index] = 1;
        }
        else
          ++heading.DisposeSymbol[heading.Level - 1];
      }
      else
      {
        // With neither a parent nor a sibling before it, every counter starts at 1, e.g. [1,1] for
        // a first level-2 heading.
        for (index = 0; index < heading.DisposeSymbol.Length; ++index)
          heading.DisposeSymbol[index] = 1;
      }
      // The new block is built from the first text block of the first paragraph and then given the
      // AllocateReference text plus a space, and it is put in front of the heading text. This
      // requires at least one paragraph whose first block is a text block.
      Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock formattedTextBlock = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock(heading.OpenSelection.Paragraphs[0].Blocks[0] as Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock);
      formattedTextBlock.Text = heading.AllocateReference + " ";
      heading.OpenSelection.Paragraphs[0].Blocks.Insert(0, (Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock) formattedTextBlock);
    }

    /// <summary>
    /// Adds one outline item per heading within the level limit, pointing to the named destination
    /// that AddContentInternal registered under ExtractXmlFile.
    /// </summary>
    private void GenerateDocumentOutline(PdfFlowDocumentTOCSettings settings)
    {
      System.Collections.Generic.Dictionary<PdfFlowHeadingContent, PdfOutlineItem> dictionary = new System.Collections.Generic.Dictionary<PdfFlowHeadingContent, PdfOutlineItem>();
      PdfOutlineItemCollection outlineItemCollection = (PdfOutlineItemCollection) null;
      for (int index = 0; index < this.headings.Count; ++index)
      {
        // A limit of 0 includes every level.
        if (this.headings[index].Level <= (long) settings.MaxHeadingLevelForDocumentOutline || settings.MaxHeadingLevelForDocumentOutline == 0U)
        {
          outlineItemCollection = this.fixedDocument.Outline;
          PdfOutlineItem pdfOutlineItem = new PdfOutlineItem();
          pdfOutlineItem.Title = this.headings[index].ToString();
          Mivoza.Pdf.Destinations.PdfNamedDestination namedDestination = new Mivoza.Pdf.Destinations.PdfNamedDestination();
          namedDestination.Name = this.headings[index].ExtractXmlFile;
          pdfOutlineItem.Destination = (Mivoza.Pdf.Destinations.PdfDestination) namedDestination;
          // A heading with a BatchBuildWindow is nested under that heading's outline item, looked
          // up in the dictionary filled by earlier iterations. Headings without one go to the top
          // level of the document outline.
          if (this.headings[index].BatchBuildWindow != null)
            outlineItemCollection = dictionary[this.headings[index].BatchBuildWindow].Items;
          outlineItemCollection.Add(pdfOutlineItem);
          dictionary[this.headings[index]] = pdfOutlineItem;
        }
      }
      dictionary.Clear();
    }

    /// <summary>
    /// Works in two passes. The first pass lays the entries out on scratch pages at the end of the
    /// document only to count how many contents pages they need, and those pages are removed again.
    /// The second pass inserts the real pages at the requested position and uses that count to
    /// shift page numbers.
    /// </summary>
    private void GenerateContentsPage(PdfFlowDocumentTOCSettings settings)
    {
      // The flow state is saved so that content added after the table of contents continues where
      // it left off; CreatePage and AddContentInternal below overwrite all four fields.
      PdfPage savedPage = this.currentPage;
      PdfFlowPageDefaults savedPageDefaults = this.pageDefaults;
      double savedY = this.currentY;
      bool savedPageCompleted = this.isPageCompleted;
      if (this.headings.Count > 0)
      {
        Mivoza.Pdf.LogicalStructure.PdfStructureElement parentStructureElementForTableOfContents = settings.ParentStructureElementForTableOfContents;
        if (parentStructureElementForTableOfContents == null)
          parentStructureElementForTableOfContents = this.parentStructureElement;
        int firstContentsPageIndex = this.fixedDocument.Pages.Count;
        this.CreatePage(this.fixedDocument.Pages.Count);
        Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent formattedContent = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent();
        for (int index = 0; index < this.headings.Count; ++index)
        {
          if (this.headings[index].Level <= (long) settings.MaxHeadingLevelForContentsPage || settings.MaxHeadingLevelForContentsPage == 0U)
          {
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock formattedTextBlock = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock(this.headings[index].OpenSelection.ToString(), settings.ContentsTextFont);
            formattedTextBlock.TextColor = settings.ContentsTextColor;
            // Page numbers in this pass only affect line widths for counting pages, since these
            // pages are discarded.
            string paragraphText = string.Format("{0}", (object) (this.fixedDocument.Pages.IndexOf(this.headings[index].RegisterGroup) + 1));
            if (settings.ContentsPageNumbers != null)
            {
              if (settings.ContentsPageNumbers.ContainsKey(this.headings[index].RegisterGroup))
                paragraphText = settings.ContentsPageNumbers[this.headings[index].RegisterGroup];
            }
            Mivoza.Pdf.NetStandard.StoreSite storeSite = new Mivoza.Pdf.NetStandard.StoreSite(paragraphText, settings.ContentsTextFont);
            storeSite.TextColor = settings.ContentsTextColor;
            storeSite.BatchBuildTemplate = settings.ContentsEntryFiller;
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedParagraph formattedParagraph = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedParagraph();
            formattedParagraph.Blocks.Add((Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock) formattedTextBlock);
            formattedParagraph.Blocks.Add((Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock) storeSite);
            formattedParagraph.LeftIndentation = (double) (this.headings[index].Level - 1) * settings.ContentsHeadingIndent;
            formattedParagraph.SpacingAfter = 3.0;
            ((System.Collections.ObjectModel.Collection<Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedParagraph>) formattedContent.Paragraphs).Add(formattedParagraph);
          }
        }
        if (settings.ContentsTitle != null)
          this.AddContentInternal(settings.ContentsTitle, false);
        PdfFlowTextContent contentsText = new PdfFlowTextContent(formattedContent);
        this.AddContentInternal((PdfFlowContent) contentsText, false);
        this.CompletePage();
        // Every page from firstContentsPageIndex onward was created by this pass, so their count
        // is the number of contents pages, and removing them brings the document back to its prior
        // page count.
        int contentsPageCount = this.fixedDocument.Pages.Count - firstContentsPageIndex;
        while (firstContentsPageIndex < this.fixedDocument.Pages.Count)
          this.fixedDocument.Pages.RemoveAt(firstContentsPageIndex);
        int contentsPageIndex = settings.ContentsPagePosition;
        // A negative or too large position appends the contents pages at the end, e.g. position 10
        // in a 5-page document becomes 5.
        if (settings.ContentsPagePosition < 0 || settings.ContentsPagePosition >= this.fixedDocument.Pages.Count)
          contentsPageIndex = this.fixedDocument.Pages.Count;
        this.CreatePage(contentsPageIndex);
        Mivoza.Pdf.LogicalStructure.PdfStructureElement tocElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("TOC");
        // When tagging, the stack mirrors heading depth: the top is the TOC element that the next
        // TOCI goes into.
        System.Collections.Generic.Stack<Mivoza.Pdf.LogicalStructure.PdfStructureElement> pdfStructureElementStack = new System.Collections.Generic.Stack<Mivoza.Pdf.LogicalStructure.PdfStructureElement>();
        pdfStructureElementStack.Push(tocElement);
        formattedContent = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent();
        for (int index2 = 0; index2 < this.headings.Count; ++index2)
        {
          if (this.headings[index2].Level <= (long) settings.MaxHeadingLevelForContentsPage || settings.MaxHeadingLevelForContentsPage == 0U)
          {
            Mivoza.Pdf.LogicalStructure.PdfStructureElement linkElement = (Mivoza.Pdf.LogicalStructure.PdfStructureElement) null;
            if (this.documentDefaults.EnableAutomaticTagging)
            {
              // When the level drops, one nesting is popped per level, e.g. going from level 3 to
              // level 1 pops two.
              if (index2 > 0 && this.headings[index2].Level < this.headings[index2 - 1].Level)
              {
                for (int index3 = this.headings[index2 - 1].Level - this.headings[index2].Level; index3 > 0; --index3)
                  pdfStructureElementStack.Pop();
              }
              Mivoza.Pdf.LogicalStructure.PdfStructureElement parentElement = pdfStructureElementStack.Peek();
              // Each entry is tagged TOCI > P > Reference > Link, and the link element is shared
              // by the entry's text block and page number block.
              Mivoza.Pdf.LogicalStructure.PdfStructureElement tocItemElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("TOCI");
              parentElement.AppendChild((Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) tocItemElement);
              Mivoza.Pdf.LogicalStructure.PdfStructureElement paragraphElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("P");
              tocItemElement.AppendChild((Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) paragraphElement);
              Mivoza.Pdf.LogicalStructure.PdfStructureElement referenceElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("Reference");
              paragraphElement.AppendChild((Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) referenceElement);
              linkElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("Link");
              referenceElement.AppendChild((Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) linkElement);
              // When the next heading is deeper, a nested TOC is put under this entry and pushed
              // so that the deeper entries go into it.
              if (index2 + 1 < this.headings.Count && this.headings[index2 + 1].Level > this.headings[index2].Level)
              {
                Mivoza.Pdf.LogicalStructure.PdfStructureElement nestedTocElement = new Mivoza.Pdf.LogicalStructure.PdfStructureElement("TOC");
                pdfStructureElementStack.Push(nestedTocElement);
                tocItemElement.AppendChild((Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) nestedTocElement);
              }
            }
            // Both the title text and the page number jump to the heading's named destination.
            Mivoza.Pdf.Destinations.PdfNamedDestination namedDestination = new Mivoza.Pdf.Destinations.PdfNamedDestination();
            namedDestination.Name = this.headings[index2].ExtractXmlFile;
            Mivoza.Pdf.Actions.PdfGoToAction pdfGoToAction = new Mivoza.Pdf.Actions.PdfGoToAction();
            pdfGoToAction.Destination = (Mivoza.Pdf.Destinations.PdfDestination) namedDestination;
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock formattedTextBlock = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedTextBlock(this.headings[index2].OpenSelection.ToString(), settings.ContentsTextFont);
            formattedTextBlock.TextColor = settings.ContentsTextColor;
            formattedTextBlock.Action = (Mivoza.Pdf.Actions.PdfAction) pdfGoToAction;
            formattedTextBlock.StructureElement = linkElement;
            int headingPageIndex = this.fixedDocument.Pages.IndexOf(this.headings[index2].RegisterGroup);
            // At this point only the first contents page has been inserted at contentsPageIndex.
            // Headings before it keep index + 1, and later ones, already shifted by one, add the
            // contents page count. Example: two contents pages at position 0 and a heading first
            // on index 2, now 3, gives page 5.
            int pageNumber = headingPageIndex <= contentsPageIndex ? headingPageIndex + 1 : headingPageIndex + contentsPageCount;
            string paragraphText = string.Format("{0}", (object) pageNumber);
            // A caller-supplied text for the heading's page replaces the computed number.
            if (settings.ContentsPageNumbers != null)
            {
              if (settings.ContentsPageNumbers.ContainsKey(this.headings[index2].RegisterGroup))
                paragraphText = settings.ContentsPageNumbers[this.headings[index2].RegisterGroup];
            }
            Mivoza.Pdf.NetStandard.StoreSite storeSite = new Mivoza.Pdf.NetStandard.StoreSite(paragraphText, settings.ContentsTextFont);
            storeSite.TextColor = settings.ContentsTextColor;
            storeSite.BatchBuildTemplate = settings.ContentsEntryFiller;
            storeSite.Action = (Mivoza.Pdf.Actions.PdfAction) pdfGoToAction;
            storeSite.StructureElement = linkElement;
            Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedParagraph formattedParagraph = new Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedParagraph();
            formattedParagraph.Blocks.Add((Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock) formattedTextBlock);
            formattedParagraph.Blocks.Add((Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock) storeSite);
            formattedParagraph.LeftIndentation = (double) (this.headings[index2].Level - 1) * settings.ContentsHeadingIndent;
            formattedParagraph.SpacingAfter = 3.0;
            ((System.Collections.ObjectModel.Collection<Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedParagraph>) formattedContent.Paragraphs).Add(formattedParagraph);
          }
        }
        if (settings.ContentsTitle != null)
        {
          // AddContentInternal is called without tagging here, so the title is joined to the
          // table-of-contents parent element directly.
          if (this.documentDefaults.EnableAutomaticTagging)
          {
            settings.ContentsTitle.Join(parentStructureElementForTableOfContents);
            settings.ContentsTitle.GetContentHeight(999999.0, true);
          }
          this.AddContentInternal(settings.ContentsTitle, false);
        }
        // The TOC element is attached to the parent only after all entries have been built under
        // it.
        if (this.documentDefaults.EnableAutomaticTagging)
          parentStructureElementForTableOfContents.AppendChild((Mivoza.Pdf.LogicalStructure.IPdfStructureElementContent) tocElement);
        contentsText = new PdfFlowTextContent(formattedContent);
        this.AddContentInternal((PdfFlowContent) contentsText, false);
        this.CompletePage();
      }
      // The saved page is restored even though the contents pages were completed, so AddContent
      // keeps filling the body page.
      this.currentPage = savedPage;
      this.pageDefaults = savedPageDefaults;
      this.currentY = savedY;
      this.isPageCompleted = savedPageCompleted;
    }

    /// <summary>
    /// Needs a current page; after CloseCurrentPage or before any content there is none.
    /// </summary>
    public Mivoza.Pdf.Graphics.PdfSize GetAvailableSpace()
    {
      return new Mivoza.Pdf.Graphics.PdfSize(this.AvailableWidth, this.AvailableHeight);
    }

    public void AddContent(PdfFlowContent flowContent)
    {
      // Only this public path tags content; headers, footers and contents pages pass false.
      this.AddContentInternal(flowContent, this.documentDefaults.EnableAutomaticTagging);
    }

    private void AddContentInternal(PdfFlowContent flowContent, bool enableTagging)
    {
      if (flowContent == null)
        throw new System.ArgumentNullException("flowContent");
      // Lazily opens the first page, or a new page at the end after CloseCurrentPage.
      if (this.currentPage == null)
        this.CreatePage(this.fixedDocument.Pages.Count);
      PdfFlowHeadingContent flowHeadingContent = flowContent as PdfFlowHeadingContent;
      if (flowHeadingContent != null)
      {
        // The nearest earlier heading with a smaller level becomes this heading's
        // BatchBuildWindow, which GenerateDocumentOutline uses as its outline parent.
        for (int index = this.headings.Count - 1; index >= 0; --index)
        {
          if (this.headings[index].Level < flowHeadingContent.Level)
          {
            flowHeadingContent.BatchBuildWindow = this.headings[index];
            break;
          }
        }
        this.headings.Add(flowHeadingContent);
        PdfFlowHeadingContent flowHeadingContent1 = flowHeadingContent;
        string str = "HC";
        int count = this.headings.Count;
        string countText = count.ToString();
        // Destination names are "HC" plus the heading count, so the third heading gets "HC3"; the
        // outline and contents page refer to these names.
        flowHeadingContent1.ExtractXmlFile = str + countText;
        if (flowHeadingContent.AutoNumber)
          this.NumberHeading(flowHeadingContent);
        // A new heading object built from the numbered one is laid out, while the headings list
        // keeps the original, which gets RegisterGroup below.
        flowContent = (PdfFlowContent) new PdfFlowHeadingContent(flowHeadingContent);
      }
      if (enableTagging)
        flowContent.Join(this.parentStructureElement);
      bool destinationAdded = false;
      bool headingDestinationAdded = false;
      int layoutResult = 0;
      double consumedHeight = 0.0;
      // Three rectangles are passed to ViewMemory and JoinPackage and reported to the draw events
      // as ContentBounds, ContentInnerBounds and ContentOuterBounds, in that order.
      Mivoza.Pdf.Graphics.PdfVisualRectangle[] pdfVisualRectangleArray = new Mivoza.Pdf.Graphics.PdfVisualRectangle[3]
      {
        new Mivoza.Pdf.Graphics.PdfVisualRectangle(),
        new Mivoza.Pdf.Graphics.PdfVisualRectangle(),
        new Mivoza.Pdf.Graphics.PdfVisualRectangle()
      };
      flowContent.BuildSymbol();
      // Result 1 draws and stops, 0 draws and then continues on a new page, and -1 draws nothing
      // and moves to a new page. No available height counts as -1 without calling ViewMemory.
      do
      {
        layoutResult = this.AvailableHeight <= 0.0 ? -1 : flowContent.ViewMemory(this.pageDefaults.Margins.Left, this.currentY, this.AvailableWidth, this.AvailableHeight, pdfVisualRectangleArray, ref consumedHeight);
        if (layoutResult == 0 || layoutResult == 1)
        {
          // Named destinations are registered only on the first part drawn, at the current page
          // and currentY; blank or whitespace-only names are ignored.
          if (!destinationAdded && flowContent.DestinationName != null && flowContent.DestinationName.Trim() != "")
          {
            destinationAdded = true;
            Mivoza.Pdf.Destinations.PdfPageDirectDestination pdfPageDirectDestination = new Mivoza.Pdf.Destinations.PdfPageDirectDestination();
            pdfPageDirectDestination.Page = this.currentPage;
            pdfPageDirectDestination.ZoomMode = Mivoza.Pdf.Destinations.PdfDestinationZoomMode.XYZ;
            pdfPageDirectDestination.Left = 0.0;
            pdfPageDirectDestination.Top = this.currentY;
            pdfPageDirectDestination.Zoom = 0.0;
            Mivoza.Pdf.Destinations.PdfNamedDestination namedDestination = new Mivoza.Pdf.Destinations.PdfNamedDestination();
            namedDestination.Name = flowContent.DestinationName;
            namedDestination.Destination = (Mivoza.Pdf.Destinations.PdfDestination) pdfPageDirectDestination;
            this.fixedDocument.NamedDestinations.Add(namedDestination);
          }
          // The heading's page is recorded once, where its first part is drawn; the contents page
          // uses it for page numbers and ContentsPageNumbers lookups.
          if (!headingDestinationAdded && flowHeadingContent != null)
          {
            headingDestinationAdded = true;
            flowHeadingContent.RegisterGroup = this.currentPage;
            Mivoza.Pdf.Destinations.PdfPageDirectDestination pdfPageDirectDestination = new Mivoza.Pdf.Destinations.PdfPageDirectDestination();
            pdfPageDirectDestination.Page = this.currentPage;
            pdfPageDirectDestination.ZoomMode = Mivoza.Pdf.Destinations.PdfDestinationZoomMode.XYZ;
            pdfPageDirectDestination.Left = 0.0;
            pdfPageDirectDestination.Top = this.currentY;
            pdfPageDirectDestination.Zoom = 0.0;
            Mivoza.Pdf.Destinations.PdfNamedDestination namedDestination = new Mivoza.Pdf.Destinations.PdfNamedDestination();
            namedDestination.Name = flowHeadingContent.ExtractXmlFile;
            namedDestination.Destination = (Mivoza.Pdf.Destinations.PdfDestination) pdfPageDirectDestination;
            this.fixedDocument.NamedDestinations.Add(namedDestination);
          }
          // The before-draw handler gets rectangles built from the array entries, while the
          // after-draw handler below gets the entries themselves.
          if (this.beforeContentDrawHandler != null)
          {
            PdfFlowContentDrawEventArgs e = new PdfFlowContentDrawEventArgs(this.currentPage, flowContent);
            e.ContentBounds = new Mivoza.Pdf.Graphics.PdfVisualRectangle(pdfVisualRectangleArray[0]);
            e.ContentInnerBounds = new Mivoza.Pdf.Graphics.PdfVisualRectangle(pdfVisualRectangleArray[1]);
            e.ContentOuterBounds = new Mivoza.Pdf.Graphics.PdfVisualRectangle(pdfVisualRectangleArray[2]);
            this.beforeContentDrawHandler((object) this, e);
          }
          flowContent.JoinPackage(this.currentPage.Graphics, this.pageDefaults.Margins.Left, this.currentY, this.AvailableWidth, this.AvailableHeight, pdfVisualRectangleArray);
          if (this.afterContentDrawHandler != null)
          {
            PdfFlowContentDrawEventArgs e = new PdfFlowContentDrawEventArgs(this.currentPage, flowContent);
            e.ContentBounds = pdfVisualRectangleArray[0];
            e.ContentInnerBounds = pdfVisualRectangleArray[1];
            e.ContentOuterBounds = pdfVisualRectangleArray[2];
            this.afterContentDrawHandler((object) this, e);
          }
          // The next content starts below the part just drawn.
          this.currentY += consumedHeight;
        }
        if (layoutResult == -1 || layoutResult == 0)
        {
          // The next page is inserted right after the current one, not at the end, so content
          // overflowing a page in the middle of the document stays in order.
          this.CompletePage();
          this.CreatePage(this.fixedDocument.Pages.IndexOf(this.currentPage) + 1);
        }
      }
      while (layoutResult != 1);
    }

    /// <summary>
    /// Setting currentPage to null makes the next AddContent start a fresh page at the end.
    /// </summary>
    public void CloseCurrentPage()
    {
      if (!this.isPageCompleted)
        this.CompletePage();
      this.currentPage = (PdfPage) null;
    }

    /// <summary>
    /// The current page is completed only if one exists and is still open, and the new page is
    /// always appended.
    /// </summary>
    public void StartNewPage()
    {
      if (!this.isPageCompleted && this.currentPage != null)
        this.CompletePage();
      this.CreatePage(this.fixedDocument.Pages.Count);
    }

    public PdfFixedDocument GetFixedDocument()
    {
      return this.fixedDocument;
    }

    public void GenerateTableOfContents()
    {
      this.GenerateTableOfContents(new PdfFlowDocumentTOCSettings());
    }

    /// <summary>
    /// Headings must already be added, since both the outline and the contents page read the
    /// recorded headings and their pages. The outline is built before the contents page.
    /// </summary>
    public void GenerateTableOfContents(PdfFlowDocumentTOCSettings tocSettings)
    {
      if (tocSettings == null)
        throw new System.ArgumentNullException("tocSettings");
      if (tocSettings.GenerateDocumentOutline)
        this.GenerateDocumentOutline(tocSettings);
      if (!tocSettings.GenerateContentsPage)
        return;
      this.GenerateContentsPage(tocSettings);
    }

    public override void Save(System.IO.Stream stream, Mivoza.Pdf.Core.Security.PdfSecurityHandler securityHandler, bool enableObjectCompression)
    {
      // Completes the page still being filled so its PageCompleted event and compression happen
      // before writing.
      if (!this.isPageCompleted)
        this.CompletePage();
      this.fixedDocument.Save(stream, securityHandler, enableObjectCompression);
    }
  }
}
