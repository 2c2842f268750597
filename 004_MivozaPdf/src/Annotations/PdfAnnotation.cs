/*
 * Wraps one annotation's PDF dictionary and exposes its entries as typed properties: flag bits in
 * /F, the rectangle in /Rect, rotation, identifier, dates, contents, the normal appearance in /AP
 * and trigger actions in /AA. Annotations read from a document are built through AddControl, which
 * picks a subclass by /Subtype; the reading constructor then loads the appearance and cached
 * actions from the dictionary. Setters write straight into the dictionary, and each action setter
 * also updates its cached PdfAction and mirrors it into /AA through RebuildPciture. Flatten draws
 * the appearance into a page content stream and then removes the annotation from its page.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    public class PdfAnnotation
    {
        #region Annotation flags
        /// <summary>
        /// Each flag is a single bit of the /F entry, so ToggleContext and FindDrive can test, set
        /// and clear each one independently. The protected constructor stores /F 4, which sets only
        /// the print bit.
        /// </summary>
        private const int F_INVISIBLE = 1;
        private const int F_HIDDEN = 2;
        private const int F_PRINT = 4;
        private const int F_NOZOOM = 8;
        private const int F_NOROTATE = 16;
        private const int F_NOVIEW = 32;
        private const int F_READONLY = 64;
        private const int F_LOCKED = 128;
        private const int F_TOGGLENOVIEW = 256;
        private const int F_LOCKEDCONTENTS = 512;
        #endregion

        #region Private fields
        /// <summary>
        /// Both constructors here leave this as Unknown; Type returns it unchanged.
        /// </summary>
        protected PdfAnnotationType annotationType;
        /// <summary>
        /// The annotation's own PDF dictionary, which every property reads or writes.
        /// NavigateConfig can replace it wholesale, but the cached actions and appearance are not
        /// re-read from the new dictionary.
        /// </summary>
        private PdfCosDictionary lastData;        

        /// <summary>
        /// Caches for the eight /AA triggers, filled by FindVector when reading and replaced by the
        /// matching property setters. The getters return these caches and do not re-read /AA. The
        /// MouseUp cache also receives the /A activation action.
        /// </summary>
        private PdfAction messageMap;
        private PdfAction firstReason;
        private PdfAction nextTimer;
        private PdfAction nodeDisposed;
        private PdfAction variableHeader;
        private PdfAction generatorInitialized;
        private PdfAction dataEnabled;
        private PdfAction logLength;
        #endregion

        #region Private protected fields
        /// <summary>
        /// Set through Page. Flatten needs it for the page content and annotation list, and the
        /// rectangle conversions need it to map between visual and PDF coordinates.
        /// </summary>
        protected PdfPage page;

        /// <summary>
        /// The popup linked through Popup, kept alongside the /Popup entry that the setter writes.
        /// </summary>
        private PdfPopupAnnotation lastContainer;

        #endregion

        #region Private protected visual data fields
        /// <summary>
        /// Rectangle supplied in visual coordinates, kept so it can be converted to /Rect once a
        /// page is attached. After a page is set, the VisualRectangle getter derives its value from
        /// /Rect instead.
        /// </summary>
        protected PdfVisualRectangle visualRectangle;
        protected PdfAnnotationAppearance appearance;
        /// <summary>
        /// Cleared when a non-null NormalAppearance is assigned; nothing in this class sets it back
        /// to true.
        /// </summary>
        protected bool isStandardAppearance = true;
        #endregion

        #region Protected fields
        protected Double[] doubleBuffer;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds a fresh dictionary for a new annotation: /Type /Annot, /F 4, /M set to the
        /// current time formatted by EditorTable.SplitMenu, /NM set to a new GUID in "D" form
        /// (hyphenated hex groups), and /Rect [0 0 1 1] with a matching 1x1 visual rectangle.
        /// CreationDate is then set through its property so it uses the same formatting.
        /// </summary>
        protected PdfAnnotation()
        {
            doubleBuffer = new Double[32];
            this.lastData = new PdfCosDictionaryContainer();
            this.lastData[PdfNames.Type] = PdfNames.Annot;
            this.lastData[PdfNames.F] = new PdfCosNumber(4.0);
            this.lastData[PdfNames.M] = new PdfCosString(EditorTable.SplitMenu(DateTime.Now));
            this.lastData[PdfNames.NM] = new PdfCosString(Guid.NewGuid().ToString("D"));
            this.lastData[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1.0, 1.0 });
            visualRectangle = new PdfVisualRectangle(0, 0, 1.0, 1.0);
            this.annotationType = PdfAnnotationType.Unknown;
            this.CreationDate = DateTime.Now;
        }

        /// <summary>
        /// Wraps an existing dictionary and adds no defaults. ExtractRegistry and FindVector are
        /// virtual, so subclass overrides run before the subclass constructor body and cannot rely
        /// on state set there.
        /// </summary>
        internal PdfAnnotation(PdfCosDictionary handler)
        {
            this.lastData = handler;
            this.annotationType = PdfAnnotationType.Unknown;
            doubleBuffer = new double[32];
            
            ExtractRegistry();
            FindVector();
        }
        #endregion

        #region Public properties
        public PdfAnnotationType Type
        {
            get { return annotationType; }
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// Same dictionary as CosDictionary, but internal code can also replace it.
        /// </summary>
        internal PdfCosDictionary NavigateConfig
        {
            get { return lastData; }
            set { lastData = value; }
        }

        public PdfCosDictionary CosDictionary
        {
            get { return lastData; }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when cursor enters annotation rectangle.
        /// </summary>
        public PdfAction MouseEnter
        {
            get { return this.messageMap; }
            set
            {                
                // The cache and the /AA /E entry change together. Assigning null removes /E and
                // drops /AA if it becomes empty.
                this.messageMap = value;
                this.RebuildPciture("/E", this.messageMap);
                
            }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when cursor exits annotation rectangle.
        /// </summary>
        public PdfAction MouseLeave
        {
            get { return this.firstReason; }
            set
            {
                this.firstReason = value;
                this.RebuildPciture("/X", this.firstReason);
                
            }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when mouse button is pressed over annotation
        /// rectangle.
        /// </summary>
        public PdfAction MouseDown
        {
            get { return this.nextTimer; }
            set
            {
                this.nextTimer = value;
                this.RebuildPciture("/D", this.nextTimer);
                
            }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when mouse button is released over annotation
        /// rectangle.
        /// </summary>
        public PdfAction MouseUp
        {
            get { return this.nodeDisposed; }
            set
            {
                // The /A entry is cleared because FindVector reads /A after /U into this same
                // cache. A leftover /A would replace the new mouse-up action on the next load.
                this.nodeDisposed = value;
                this.RebuildPciture("/U", this.nodeDisposed);
                this.lastData[PdfNames.A] = null; //remove annotation activation action
                
            }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when annotation page is opened
        /// </summary>
        public PdfAction PageOpen
        {
            get { return this.variableHeader; }
            set
            {
                this.variableHeader = value;
                this.RebuildPciture("/PO", this.variableHeader);
                
            }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when annotation page is closed
        /// </summary>
        public PdfAction PageClose
        {
            get { return this.generatorInitialized; }
            set
            {
                this.generatorInitialized = value;
                this.RebuildPciture("/PC", this.generatorInitialized);
                
            }
        }

        /// <summary>
        /// Gets or sets the action triggered when annotation page becomes visible
        /// </summary>
        public PdfAction PageVisible
        {
            get { return this.dataEnabled; }
            set
            {
                this.dataEnabled = value;
                this.RebuildPciture("/PV", this.dataEnabled);
                
            }
        }

        /// <summary>
        /// Gets or sets the annotation action triggered when annotation page is no longer visible.
        /// </summary>
        public PdfAction PageInvisible
        {
            get { return this.logLength; }
            set
            {
                this.logLength = value;
                this.RebuildPciture("/PI", this.logLength);
                
            }
        }

        /// <summary>
        /// Gets or sets page where annotation is displayed.
        /// </summary>
        public PdfPage Page
        {
            get { return this.page; }
            internal set
            {
                // Attaching a page converts the stored visual rectangle into /Rect through
                // MenuInvoker.BatchBuildConnection.
                this.page = value;
                if (this.page != null)
                {
                    if (this.visualRectangle != null)
                        this.CloneNode = MenuInvoker.BatchBuildConnection(visualRectangle, page);
                    // An unrotated annotation on a rotated page adopts the page rotation only when
                    // the dictionary has no /P entry. For example, page rotation 90 with no
                    // /Rotate and no /P writes /Rotate 90 and rotates the appearance matrix. The
                    // Rotation setter accepts only 0, 90, 180 or 270.
                    if (Rotation == 0 && page.Rotation != 0)
                    {
                        if (this.lastData["/P"] == null)
                            this.Rotation = page.Rotation;
                    }
                }
            }
        }
        public PdfPopupAnnotation Popup
        {
            get { return this.lastContainer; }
            set
            {
                // The previous popup receives DeployDialog before the link is replaced, even when
                // the same popup is assigned again.
                if (lastContainer != null)
                    this.lastContainer.DeployDialog();
                this.lastContainer = value;
                if (this.lastContainer == null)
                    this.NavigateConfig[PdfNames.Popup] = null;
                else
                {
                    // /Popup points at the popup's own dictionary, and JoinContext gives the popup
                    // a link back to this annotation.
                    this.NavigateConfig[PdfNames.Popup] = lastContainer.NavigateConfig;
                    lastContainer.JoinContext(this);
                }
            }
        }
        public virtual int Rotation
        {
            set
            {
                // Only right angles are accepted; for example 45 or -90 throws
                // ArgumentOutOfRangeException. The value is also pushed into the appearance's
                // ListProcess so its /Matrix follows the rotation.
                switch (value)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        {
                            this.lastData[PdfNames.Rotate] = new PdfCosNumber(value);
                            if (appearance != null)
                                appearance.ListProcess = value;
                            break;
                        }
                    default:
                        {
                            throw new ArgumentOutOfRangeException("Rotation");
                        }
                }
            }
            get
            {
                // A missing /Rotate reads as 0, and a stored negative value is shifted by 360, so
                // -90 reads as 270.
                int rotation = lastData.AttachControl("/Rotate", 0);
                if (rotation < 0)
                    rotation = 360 + rotation; //ensures is between 0 and 360
                return rotation;
            }
        }

        public string ID
        {
            set
            {
                // Assigning null removes /NM, after which the getter returns "".
                if (value != null)
                    this.lastData[PdfNames.NM] = new PdfCosString(value);
                else
                    this.lastData[PdfNames.NM] = null;
            }
            get { return lastData.GetKeyValueAsString(PdfNames.NM, ""); }
        }
        public virtual string Contents
        {
            set
            {
                // The write is skipped when the value equals the current contents. A missing
                // /Contents reads as "", so assigning "" to an annotation without it writes
                // nothing.
                if (value != this.Contents)
                    this.lastData[PdfNames.Contents] = new PdfCosString(value);
            }
            get
            {
                return lastData.ExtractRegistry("/Contents", "");
            }
        }
        public DateTime CreationDate
        {
            set
            {
                // Dates are stored as strings made by EditorTable.SplitMenu and parsed back by
                // EditorTable.RemoveIcon; the setter writes only when the value differs from what
                // the getter parses.
                if (value != this.CreationDate)
                    this.lastData[PdfNames.CreationDate] = new PdfCosString(EditorTable.SplitMenu(value));
            }
            get
            {
                return EditorTable.RemoveIcon(lastData.ExtractRegistry("/CreationDate", ""));
            }
        }
        public DateTime ModifiedDate
        {
            // Uses the same date formatting as CreationDate; the protected constructor seeds /M
            // with the creation time.
            set
            {
                if (value != this.ModifiedDate)
                    this.lastData[PdfNames.ModDate] = new PdfCosString(EditorTable.SplitMenu(value));
            }
            get
            {
                return EditorTable.RemoveIcon(lastData.ExtractRegistry("/M", ""));
            }
        }

        public bool Invisible
        {
            // Each flag property maps one /F bit through FindDrive and ToggleContext and leaves
            // the other bits untouched. For example, /F 4 with Hidden set to true becomes 6.
            set { FindDrive(F_INVISIBLE, value); }
            get { return ToggleContext(F_INVISIBLE); }

        }
        public bool Hidden
        {
            set { FindDrive(F_HIDDEN, value); }
            get { return ToggleContext(F_HIDDEN); }

        }
        public bool Print
        {
            set { FindDrive(F_PRINT, value); }
            get { return ToggleContext(F_PRINT); }
        }
        public bool NoZoom
        {
            set { FindDrive(F_NOZOOM, value); }
            get { return ToggleContext(F_NOZOOM); }
        }
        public bool NoRotate
        {
            set { FindDrive(F_NOROTATE, value); }
            get { return ToggleContext(F_NOROTATE); }
        }
        public bool NoView
        {
            set { FindDrive(F_NOVIEW, value); }
            get { return ToggleContext(F_NOVIEW); }
        }
        public bool ReadOnly
        {
            set { FindDrive(F_READONLY, value); }
            get { return ToggleContext(F_READONLY); }
        }
        public bool Locked
        {
            set { FindDrive(F_LOCKED, value); }
            get { return ToggleContext(F_LOCKED); }
        }
        public bool ToggleNoView
        {
            set { FindDrive(F_TOGGLENOVIEW, value); }
            get { return ToggleContext(F_TOGGLENOVIEW); }
        }
        public bool LockedContents
        {
            set { FindDrive(F_LOCKEDCONTENTS, value); }
            get { return ToggleContext(F_LOCKEDCONTENTS); }
        }

        internal virtual PdfStandardRectangle CloneNode
        {
            // Takes a rectangle in PDF coordinates and stores its array as /Rect.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("PdfRectangle", "The annotation rectangle cannot be null.");

                // Swapped corners are normalised in place on the passed object: LLX 100 with URX
                // 20 becomes LLX 20 and URX 100. The same applies to the Y pair, so /Rect always
                // has lower-left before upper-right.
                if (value.LLX > value.URX)
                {
                    double temp = value.LLX;
                    value.LLX = value.URX;
                    value.URX = temp;
                }
                if (value.LLY > value.URY)
                {
                    double temp = value.LLY;
                    value.LLY = value.URY;
                    value.URY = temp;
                }


                this.lastData[PdfNames.Rect] = value.CosArray;
            }
            get
            {
                // A missing /Rect, or one that is not an array, yields a default rectangle instead
                // of null.
                PdfCosArray visualRectLocation = this.lastData[PdfNames.Rect] as PdfCosArray;
                if (visualRectLocation == null)
                    return new PdfStandardRectangle();

                return new PdfStandardRectangle(visualRectLocation);
            }
        }
        public virtual PdfVisualRectangle VisualRectangle
        {
            set
            {
                this.visualRectangle = value;
                // Without a page the rectangle is only stored; the Page setter converts it when a
                // page is attached.
                if (page != null)
                    this.CloneNode = MenuInvoker.BatchBuildConnection(value, page);
            }
            get
            {
                // With a page, the result is recomputed from /Rect through
                // MenuInvoker.ReduceTreeNode, so later /Rect changes show up here.
                if (Page != null)
                    return MenuInvoker.ReduceTreeNode(this.CloneNode, Page);
                return visualRectangle;

            }
        }
        public virtual PdfAnnotationAppearance NormalAppearance
        {
            set
            {
                // Compared by reference, so reassigning the same object does nothing and any
                // overloaded equality is bypassed.
                if((object)this.appearance != (object)value)
                {
                    this.appearance = value;
                    if (this.appearance != null)
                    {
                        // A new /AP dictionary holding only /N replaces the old one, so any
                        // earlier /R or /D appearances are dropped.
                        PdfCosDictionary ap = new PdfCosDictionary();
                        ap[PdfNames.N] = this.appearance.ContentStreamContainer;

                        this.lastData[PdfNames.AP] = ap;
                        isStandardAppearance = false;
                    }
                    else
                        this.lastData[PdfNames.AP] = null;
                }
            }
            get { return this.appearance; }
        }
        #endregion

        #region Public methods
        public void Flatten()
        {
            // Flattens without tagging the drawn content as a structure element.
            this.Flatten(null);
        }

        /// <param name="structureElement">The structure element.</param>
        public virtual void Flatten(PdfStructureElement structureElement)
        {
            
            // Hidden or invisible annotations are not drawn, but they are still removed from the
            // page at the end.
            if (!this.Hidden) //add appearance only if is visible
            {
                if (!this.Invisible)
                {
                    PdfCosStream appearanceStream = null;
                    bool isNew = true;
                    // Requires Page to be set and the page's /Contents to be an array.
                    PdfCosArray contentArray = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
                    // The loop does not stop at the first match, so if several streams carry the
                    // marker entry, the last one is reused.
                    for (int i = 0; i < contentArray.Length; i++)
                    {
                        PdfCosStream streamBuff = contentArray[i] as PdfCosStream;
                        if (streamBuff.GetKeyValueAsString(StubQueue.syncObjectLength, "") == StubQueue.uriCollection.Value)
                        {
                            appearanceStream = streamBuff;
                            isNew = false;
                        }
                    }
                    // If no marked stream exists, a new one is created with the marker entry so
                    // the next flattened annotation on this page writes into it as well.
                    if (appearanceStream == null)
                    {
                        appearanceStream = new PdfCosStream();
                        appearanceStream[StubQueue.syncObjectLength] = StubQueue.uriCollection;
                        appearanceStream.InternalStream = new PdfBlockStream();

                    }
                    if (structureElement != null)
                        page.Graphics.BeginStructureElement(structureElement);
                    // A filtered stream is replaced by its decoded data and loses its /Filter, so
                    // the new content is appended to plain data.
                    if (appearanceStream[PdfNames.Filter] != null)
                    {
                        appearanceStream.InternalStream = appearanceStream.DecodedStream;
                        appearanceStream[PdfNames.Filter] = null;
                    }
                    // The appearance is written by PluginInfo.SplitProject with the flag false;
                    // Flatten is the only caller shown.
                    EnableComponent(appearanceStream.InternalStream, false);
                    if (structureElement != null)
                        page.Graphics.EndStructureElement();
                    // Only a newly created stream is appended; a reused one is already in the
                    // array.
                    if (isNew)
                        contentArray.Add(appearanceStream);
                }
            }
            bool result = page.Annotations.Remove(this);


        }

        public void CreateAppearance(bool overrideExisting)
        {
            // The non-short-circuit | evaluates both sides. ConnectDevice runs when no /AP
            // dictionary exists or when overriding is requested. In this base class ConnectDevice
            // does nothing, so subclasses provide the drawing.
            bool apExists = this.lastData[PdfNames.AP] as PdfCosDictionary != null;
            if(!apExists | overrideExisting)
                ConnectDevice();
        }
        #endregion

        #region Internal methods
        internal static PdfAnnotation AddControl(PdfCosDictionary handler)
        {

            PdfAnnotation anot = null;
            // A missing /Subtype reads as "". Unrecognised subtypes fall through to a plain
            // PdfAnnotation whose Type stays Unknown.
            string subType = handler.GetKeyValueAsString(PdfNames.Subtype, "");
            #region Annotation handling
            if (subType == "/Text")
            {
                anot = new PdfTextAnnotation(handler);
            }
            else if (subType == "/Stamp")
            {
                anot = new PdfRubberStampAnnotation(handler);
            }
            else if (subType == "/FileAttachment")
            {
                anot = new PdfFileAttachmentAnnotation(handler);
            }
            else if (subType == "/Circle")
            {
                anot = new PdfCircleAnnotation(handler);
            }
            else if (subType == "/Square")
            {
                anot = new PdfSquareAnnotation(handler);
            }
            else if (subType == "/Ink")
            {
                anot = new PdfInkAnnotation(handler);
                (anot as PdfInkAnnotation).DeleteSymbol();
                
            }
            else if (subType == "/Line")
            {
                anot = new PdfLineAnnotation(handler);
            }
            else if (subType == "/Link")
            {
                anot = new PdfLinkAnnotation(handler);
            }
            else if (subType == "/Highlight")
            {
                // Highlight, Underline, StrikeOut and Squiggly all map to the same
                // PdfTextMarkupAnnotation class.
                anot = new PdfTextMarkupAnnotation(handler);
            }
            else if (subType == "/Underline")
            {
                anot = new PdfTextMarkupAnnotation(handler);
            }
            else if (subType == "/StrikeOut")
            {
                anot = new PdfTextMarkupAnnotation(handler);
            }
            else if (subType == "/Squiggly")
            {
                anot = new PdfTextMarkupAnnotation(handler);
            }
            else if (subType == "/FreeText")
            {
                anot = new PdfFreeTextAnnotation(handler);
            }
            else if (subType == "/Screen")
            {
                anot = new PdfScreenAnnotation(handler);
            }
            else if (subType == "/Sound")
            {
                anot = new PdfSoundAnnotation(handler);
            }
            else if (subType == "/RichMedia")
            {
                anot = new PdfRichMediaAnnotation(handler);
            }
            else if (subType == "/Polygon")
            {
                anot = new PdfPolygonAnnotation(handler);
            }
            else if (subType == "/PolyLine")
            {
                anot = new PdfPolylineAnnotation(handler);
            }
            else if (subType == "/3D")
            {
                anot = new Pdf3DAnnotation(handler);
            }
            else if (subType == "/Redact")
            {
                anot = new PdfRedactionAnnotation(handler);
            }
            else if (subType == "/Popup")
            {
                anot = new PdfPopupAnnotation(handler);
            }
            else
                anot = new PdfAnnotation(handler);
            #endregion
            return anot;
        }
        #endregion

        #region Private virtual method
        internal virtual PdfCosStream PrintStub()
        {
            // Delegates to PluginInfo.SplitPackage with this annotation and its dictionary.
            return PluginInfo.SplitPackage(this, lastData);
        }
        /// <summary>
        /// Empty hook that CreateAppearance calls; subclasses override it to build their
        /// appearance.
        /// </summary>
        internal virtual void ConnectDevice()
        {

        }

        internal virtual void ExtractRegistry()
        {
            // The appearance cache is filled only when /AP /N is a stream with a /BBox. If /N is a
            // dictionary of appearance states, the cache stays null.
            PdfCosDictionary appearanceData = this.lastData[PdfNames.AP] as PdfCosDictionary;
            if (appearanceData != null)
            {
                PdfCosStream normalAppearance = appearanceData[PdfNames.N] as PdfCosStream;
                if (normalAppearance != null)
                {
                    if (normalAppearance[PdfNames.BBox] != null)
                    {
                        this.appearance = new PdfAnnotationAppearance(normalAppearance);
                        normalAppearance.ViewMemory = false;
                    }
                }
            }
        }
        internal virtual void FindVector()
        {
            // Each /AA trigger that holds a dictionary is turned into its cached PdfAction;
            // triggers that are absent leave their cache unchanged.
            PdfCosDictionary actionsData = this.lastData[PdfNames.AA] as PdfCosDictionary;
            if (actionsData != null)
            {
                this.InitAdditionalAction(actionsData, "/E", ref this.messageMap);
                this.InitAdditionalAction(actionsData, "/X", ref this.firstReason);
                this.InitAdditionalAction(actionsData, "/D", ref this.nextTimer);
                this.InitAdditionalAction(actionsData, "/U", ref this.nodeDisposed);
                
                this.InitAdditionalAction(actionsData, "/PO", ref this.variableHeader);
                this.InitAdditionalAction(actionsData, "/PC", ref this.generatorInitialized);
                this.InitAdditionalAction(actionsData, "/PV", ref this.dataEnabled);
                this.InitAdditionalAction(actionsData, "/PI", ref this.logLength);
               
            }

            // /A is read after /AA, so when both /A and /AA /U exist, the /A action ends up as the
            // MouseUp value.
            PdfCosDictionary actionData = this.lastData[PdfNames.A] as PdfCosDictionary;
            if (actionData != null)
            {
                this.nodeDisposed = PdfAction.CreateAction(actionData);
            }
        }
        #endregion

        #region Protected methods
        protected void InitAdditionalAction(PdfCosDictionary aaDictionary, string actionKey, ref PdfAction action)
        {
            // The ref parameter lets one helper fill any of the eight cache fields. A missing key,
            // or a value that is not a dictionary, leaves the field as it was.
            PdfCosDictionary additionalAction = aaDictionary[actionKey] as PdfCosDictionary;
            if (additionalAction != null)
                action = PdfAction.CreateAction(additionalAction);
        }
        #endregion

        #region Internal methods
        internal void RebuildPciture(string handler, PdfAction syncObjectLength)
        {
            // A non-null action creates /AA on demand and stores the action's CosAction under the
            // given trigger key.
            if (syncObjectLength != null)
            {
                PdfCosDictionary addActions = lastData[PdfNames.AA] as PdfCosDictionary;

                if (addActions == null)
                {
                    addActions = new PdfCosDictionary();
                    lastData[PdfNames.AA] = addActions;
                }

                addActions[handler] = syncObjectLength.CosAction;
            }
            else
            {
                PdfCosDictionary addActions = lastData[PdfNames.AA] as PdfCosDictionary;

                // Clearing a trigger that was never set is a no-op. Clearing the last remaining
                // trigger also removes /AA, so no empty /AA dictionary is left behind.
                if (addActions != null)
                {
                    addActions[handler] = null;
                    if (addActions.Count == 0)
                        lastData[PdfNames.AA] = null;
                }
            }
        }

        internal void EnableComponent(Stream handler, bool syncObjectLength)
        {
            // Forwards to PluginInfo.SplitProject with this annotation, its dictionary, the target
            // stream and the flag.
            PluginInfo.SplitProject(this, lastData, handler, syncObjectLength);
        }
        #endregion

        #region Private methods
        internal void DeleteReference()
        {
            PdfCosDictionary appearanceData = this.lastData[PdfNames.AP] as PdfCosDictionary;
            if (appearanceData != null)
            {
                // Every /AP entry that casts to a dictionary is passed to FormatView; entries of
                // other kinds are skipped.
                foreach (string key in appearanceData.Keys)
                {
                    PdfCosName keyBuffer = PdfNames.GetMatchingName(key);

                    PdfCosDictionary intMatrixResources = appearanceData[keyBuffer] as PdfCosDictionary;


                    if (intMatrixResources != null)
                    {
                        FormatView(intMatrixResources);
                    }
                }
            }
        }

        internal PdfCosArray QuoteStream()
        {
            // Builds the matrix from Rotation and the /Rect size. For /Rect 100 wide and 50 high:
            // 90 gives [0 1 -1 0 100 0], 180 gives [-1 0 0 -1 100 50], 270 gives [0 -1 1 0 0 50].
            // Angles not listed keep the identity matrix.
            PdfCosArray matrix = new PdfCosArray(new double[] { 1, 0, 0, 1, 0, 0 });
            switch (this.Rotation) //transformation matrix for each rotation
            {
                case 0:
                case 360:
                    break;
                case 90:
                case -270:
                    matrix = new PdfCosArray(new double[] { 0, 1.0, -1.0, 0, (double)this.CloneNode.Width, 0 });
                    break;
                case 180:
                case -180:
                    matrix = new PdfCosArray(new double[] { -1.0, 0, 0, -1.0, CloneNode.Width, CloneNode.Height });
                    break;
                case 270:
                case -90:
                    matrix = new PdfCosArray(new double[] { 0, -1.0, 1.0, 0, 0, CloneNode.Height });
                    break;
            }
            return matrix;
        }
        private void FormatView(PdfCosDictionary handler)
        {
            // One processed map is shared by all SearchBuilder calls for this dictionary, and each
            // FormatView call starts with a new one.
            Dictionary<PdfCosDictionary, PdfCosDictionary> processed = new Dictionary<PdfCosDictionary, PdfCosDictionary>();
            // A form XObject passes its own /Resources to SearchBuilder. Anything else is treated
            // as a dictionary of appearance states, and each state that is a dictionary has its
            // /Resources passed instead.
            if (handler.GetKeyValueAsString(PdfNames.Subtype, "") == "/Form")
            {
                PdfCosDictionary resources = handler[PdfNames.Resources] as PdfCosDictionary;
                if (resources != null)
                    MenuInvoker.SearchBuilder(resources, processed);
            }
            else
            {

                string[] keys = handler.Keys;
                PdfCosName keyBuffer = null;
                for (int i = 0; i < keys.Length; i++)
                {
                    keyBuffer = PdfNames.GetMatchingName(keys[i]);

                    PdfCosDictionary inter = handler[keyBuffer] as PdfCosDictionary;

                    if (inter != null)
                    {
                        PdfCosDictionary resources = inter[PdfNames.Resources] as PdfCosDictionary;
                        if (resources != null)
                        {
                            MenuInvoker.SearchBuilder(resources, processed);
                        }
                    }
                }
            }
        }
        private bool ToggleContext(int handler)
        {
            // A missing /F reads as 0, so every flag reads false.
            int vector = 0;

            PdfCosNumber padding = lastData[PdfNames.F] as PdfCosNumber;
            if (padding != null)
                vector = (int)padding.Value;

            // True only when every bit of the mask is set; the stored number is truncated to int
            // first.
            return (vector & handler) == handler;
        }

        internal void FindDrive(int handler, bool syncObjectLength)
        {
            PdfCosNumber read = lastData[PdfNames.F] as PdfCosNumber;

            // A missing /F is created as a new number before the bit is changed.
            if (read == null)
            {
                read = new PdfCosNumber();
                lastData[PdfNames.F] = read;
            }

            int vector = (int)read.Value;

            // Setting ORs the bit in and clearing masks it out. For example, /F 6 with bit 2
            // cleared becomes 4.
            if (syncObjectLength)
                vector |= handler;
            else
                vector &= ~handler;

            read.Value = vector;
        }
        #endregion
    }
}
