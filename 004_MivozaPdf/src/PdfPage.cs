/*
 * Models one PDF page by keeping a page dictionary in sync with cached box rectangles, rotation,
 * annotations, form fields, optional content groups and up to two drawing surfaces. The internal
 * constructor reads an existing dictionary: JoinPackage loads and checks the boxes and rotation,
 * and ToggleMemory then wraps the existing content streams so new drawing can go beneath or above
 * them. Join, DisposeSymbol and AllocateReference fill the optional content groups, annotations
 * and fields from the page and document data, and they need Document to be set first.
 * ExtractXmlFile draws visible widgets into a content stream. Save, SaveImages and SaveGraphics
 * number objects from the document's ViewMemory position and write them.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Spatial;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents PDF page.
    /// </summary>
    public class PdfPage : PdfContentStreamContainer
    {
        /// <summary>
        /// Backing store for the internal ViewMemory property; no other member of this class reads
        /// it.
        /// </summary>
        private bool _provideOwnership;
        /// <summary>
        /// Owning document, exposed through Document. DisposeSymbol resolves indirect references
        /// through it and the three Save methods write through its ViewMemory, so it must be set
        /// before any of them runs.
        /// </summary>
        private PdfFixedDocument _fileLabel;
        private PdfAnnotationCollection _annotations;
        private PdfFieldCollection _fields;
        /// <summary>
        /// The surface that Graphics returns. It is either _foregroundGraphics or _imageGraphics,
        /// and SetGraphicsPosition and the Graphics setter switch between them.
        /// </summary>
        private PdfPageGraphics _graphics;
        /// <summary>
        /// Surface whose three streams ToggleMemory inserts at the front of Contents, before the
        /// existing content, so drawing on it appears beneath that content. It exists only when
        /// ToggleMemory got bit 2.
        /// </summary>
        private PdfPageGraphics _imageGraphics;
        /// <summary>
        /// Surface whose three streams are appended after the existing content, so drawing on it
        /// appears on top. A page built with the public constructor only has this one.
        /// </summary>
        private PdfPageGraphics _foregroundGraphics;
        /// <summary>
        /// Cached media box, which is never null once construction ends. When _cropBox is null, the
        /// media box is the area used to reset the graphics and to compute Width and Height.
        /// </summary>
        private PdfStandardRectangle _mediaBox;
        /// <summary>
        /// Cached crop box. Null means the page has no crop box and every "crop ?? media" fallback
        /// in this class uses the media box.
        /// </summary>
        private PdfStandardRectangle _cropBox;
        /// <summary>
        /// The art, trim and bleed boxes are only stored and written back. No other member of this
        /// class reads them.
        /// </summary>
        private PdfStandardRectangle _artBox;
        private PdfStandardRectangle _trimBox;
        private PdfStandardRectangle _bleedBox;
        private PdfViewportCollection _viewports;
        /// <summary>
        /// Filled by Join from the page's resource Properties and looked up by resource name in
        /// RegisterComponent.
        /// </summary>
        private PdfOptionalContentGroupCollection _optionalContentGroups;

        /// <summary>
        /// Wraps an existing page dictionary. graphicsFlags uses bit 1 for a foreground surface and
        /// bit 2 for a surface beneath the existing content. createAnnotations and createFields
        /// decide whether the two collections exist at all, and the loading methods below need
        /// them.
        /// </summary>
        internal PdfPage(PdfCosDictionaryContainer handler, int graphicsFlags, bool createAnnotations, bool createFields)
            : base(handler)
        {
            // Runs before ToggleMemory, so the boxes and rotation are final when the new surfaces
            // are reset. At this point both surfaces are still null, so the MediaBox and Rotation
            // setters called inside JoinPackage only write dictionary entries.
            this.JoinPackage(ContentStreamContainer);
            // Zero or a negative value leaves Contents as it is and creates no surface, so
            // Graphics stays null.
            if (graphicsFlags > 0)
            {
                this.ToggleMemory(graphicsFlags);
            }

            if (createAnnotations)
            {
                this._annotations = new PdfAnnotationCollection(this);
            }

            if (createFields)
            {
                this._fields = new PdfFieldCollection(null)
                {
                    SearchBuilder = this
                };
            }

            // VP is optional. When it is missing or not an array, Viewports stays null until it is
            // set.
            PdfCosArray vp = handler[PdfNames.VP] as PdfCosArray;
            if (vp != null)
            {
                this._viewports = new PdfViewportCollection(vp);
            }

            this._optionalContentGroups = new PdfOptionalContentGroupCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPage"/> class.
        /// </summary>
        public PdfPage()
            : base(new PdfCosDictionaryContainer())
        {
            // Builds a blank page: Type /Page, an empty Resources dictionary, and a Contents array
            // that holds only the three foreground streams.
            this._foregroundGraphics = new PdfPageGraphics(this);
            this.ContentStreamContainer[PdfNames.Type] = PdfNames.Page;
            this.ContentStreamContainer[PdfNames.Resources] = new PdfCosDictionary();
            var content = new PdfCosArray();
            this.ContentStreamContainer[PdfNames.Contents] = content;
            content.Add(this._foregroundGraphics.PageContentStream);
            content.Add(this._foregroundGraphics.RemoveIcon);
            content.Add(this._foregroundGraphics.RestoreStateStream);
            // The setter writes /MediaBox into the dictionary. Because no crop box exists yet, it
            // also resets the foreground surface.
            this.MediaBox = new PdfStandardRectangle(0, 0, 612, 792);
            this._foregroundGraphics.ResetContent(this._cropBox ?? this._mediaBox);
            // No image surface exists here, so SetGraphicsPosition has no effect on pages built
            // this way.
            this._graphics = this._foregroundGraphics;
            this._annotations = new PdfAnnotationCollection(this);
            this._fields = new PdfFieldCollection(null)
            {
                SearchBuilder = this
            };
            this._optionalContentGroups = new PdfOptionalContentGroupCollection();
        }

        internal bool ViewMemory
        {
            get { return this._provideOwnership; }
            set { this._provideOwnership = value; }
        }

        /// <summary>
        /// Loads the box rectangles and checks the rotation of a parsed page dictionary. A media
        /// box or crop box without exactly four numbers throws PdfInvalidDataException. Art, trim
        /// and bleed boxes of any other length are skipped without an error.
        /// </summary>
        private void JoinPackage(PdfCosDictionaryContainer handler)
        {
            PdfCosDictionary resources = handler[PdfNames.Resources] as PdfCosDictionary;
            if (resources != null)
            {
                // Sets the Type key inside Resources to null.
                resources[PdfNames.Type] = null;
            }

            PdfCosArray mediaBox = handler.RemoveIcon(PdfNames.MediaBox) as PdfCosArray;
            if (mediaBox != null)
            {
                if (mediaBox.Length == 4)
                {
                    this._mediaBox = new PdfStandardRectangle(mediaBox);
                }
                else
                {
                    throw new Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException("Invalid page definition. MediaBox array has not 4 elements.");
                }
            }
            else
            {
                // With no /MediaBox, a 612 by 792 default goes through the setter, so the
                // dictionary gains the entry as well.
                this.MediaBox = new PdfStandardRectangle(0, 0, 612, 792);
            }

            PdfCosArray cropBox = handler.RemoveIcon(PdfNames.CropBox) as PdfCosArray;
            if (cropBox != null)
            {
                if (cropBox.Length == 4)
                {
                    this._cropBox = new PdfStandardRectangle(cropBox);
                    // Each crop edge is clamped into the media box one coordinate at a time. For
                    // example, media 0,0,612,792 and crop -10,20,700,800 become crop 0,20,612,792.
                    // This assumes both rectangles have lower-left values below upper-right
                    // values.
                    if (this._cropBox.LLX < this._mediaBox.LLX)
                    {
                        this._cropBox.LLX = this._mediaBox.LLX;
                    }

                    if (this._cropBox.LLY < this._mediaBox.LLY)
                    {
                        this._cropBox.LLY = this._mediaBox.LLY;
                    }

                    if (this._cropBox.URX > this._mediaBox.URX)
                    {
                        this._cropBox.URX = this._mediaBox.URX;
                    }

                    if (this._cropBox.URY > this._mediaBox.URY)
                    {
                        this._cropBox.URY = this._mediaBox.URY;
                    }
                }
                else
                {
                    throw new Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException("Invalid page definition. CropBox array has not 4 elements.");
                }
            }

            // A box of the wrong length is ignored here and keeps its field null, unlike the media
            // box and crop box.
            PdfCosArray artBox = handler.RemoveIcon(PdfNames.ArtBox) as PdfCosArray;
            if (artBox != null)
            {
                if (artBox.Length == 4)
                {
                    this._artBox = new PdfStandardRectangle(artBox);
                }
            }

            PdfCosArray trimBox = handler.RemoveIcon(PdfNames.TrimBox) as PdfCosArray;
            if (trimBox != null)
            {
                if (trimBox.Length == 4)
                {
                    this._trimBox = new PdfStandardRectangle(trimBox);
                }
            }

            PdfCosArray bleedBox = handler.RemoveIcon(PdfNames.BleedBox) as PdfCosArray;
            if (bleedBox != null)
            {
                if (bleedBox.Length == 4)
                {
                    this._bleedBox = new PdfStandardRectangle(bleedBox);
                }
            }

            PdfCosNumber rotate = handler.RemoveIcon(PdfNames.Rotate) as PdfCosNumber;
            if (rotate != null)
            {
                // The value is normalized into 0..359 before it is tested. For example, -90 gives
                // -90 % 360 = -90, plus 360 gives 270, which is accepted; 45 stays 45 and is
                // rejected. Accepted values are not written back, because the Rotation getter
                // normalizes again on each read.
                int rotation = (int)rotate.Value;
                rotation = rotation % 360;
                if (rotation < 0)
                {
                    rotation = rotation + 360;
                }

                switch (rotation)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        break;

                    default:
                        // The Rotation getter returns the bad normalized value, which differs from
                        // 0, so the setter writes /Rotate 0. It does not reset any surface,
                        // because none exists yet during construction.
                        this.Rotation = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the optional content groups from the page's resource Properties. handler is the
        /// dictionary whose /D entry holds the ON, OFF and Locked arrays. Each group found is added
        /// under its resource key, and its default state and lock come from those arrays.
        /// </summary>
        internal void Join(PdfCosDictionary handler)
        {
            PdfCosArray on = null;
            PdfCosArray off = null;
            PdfCosArray locked = null;
            PdfCosDictionary optionalContent;
            // With a null handler or no /D dictionary, all three arrays stay null, so every group
            // defaults to On and none is locked.
            if (handler != null)
            {
                optionalContent = handler[PdfNames.D] as PdfCosDictionary;
                if (optionalContent != null)
                {
                    on = optionalContent[PdfNames.ON] as PdfCosArray;
                    off = optionalContent[PdfNames.OFF] as PdfCosArray;
                    locked = optionalContent[PdfNames.Locked] as PdfCosArray;
                }
            }

            PdfCosDictionary resources = this.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources != null)
            {
                PdfCosDictionary properties = resources[PdfNames.Properties] as PdfCosDictionary;
                if (properties != null)
                {
                    // Insertion is allowed only for the length of this loop and is switched off
                    // again afterwards.
                    this._optionalContentGroups.AllowInsert = true;
                    foreach (string key in properties.Keys)
                    {
                        PdfCosDictionaryContainer cosDictionary = properties[key] as PdfCosDictionaryContainer;
                        if (cosDictionary != null)
                        {
                            // Only entries whose /Type is /OCG become groups. Other property
                            // dictionaries are skipped.
                            if (cosDictionary.GetKeyValueAsString(PdfNames.Type, string.Empty) == "/OCG")
                            {
                                PdfOptionalContentGroup ocg = new PdfOptionalContentGroup(cosDictionary);
                                this._optionalContentGroups.AddGroup(key, ocg);
                                // If an ON array exists, only the groups it lists are set to On; a
                                // group listed in neither array keeps the state it was constructed
                                // with. If there is no ON array, every group starts On.
                                if (on != null)
                                {
                                    for (int i = 0; i < on.Length; i++)
                                    {
                                        PdfCosIndirectReference reference = on[i] as PdfCosIndirectReference;
                                        if (reference != null)
                                        {
                                            // Entries match on object number alone, compared with
                                            // the dictionary's OriginalObjectNumber. Only indirect
                                            // references count; a direct dictionary in the array
                                            // never matches.
                                            if (reference.ObjectNumber == cosDictionary.OriginalObjectNumber)
                                            {
                                                ocg.DefaultState = PdfOptionalContentGroupDefaultState.On;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    ocg.DefaultState = PdfOptionalContentGroupDefaultState.On;
                                }

                                // OFF is applied after ON, so a group listed in both arrays ends
                                // up Off.
                                if (off != null)
                                {
                                    for (int i = 0; i < off.Length; i++)
                                    {
                                        PdfCosIndirectReference reference = off[i] as PdfCosIndirectReference;
                                        if (reference != null)
                                        {
                                            if (reference.ObjectNumber == cosDictionary.OriginalObjectNumber)
                                            {
                                                ocg.DefaultState = PdfOptionalContentGroupDefaultState.Off;
                                            }
                                        }
                                    }
                                }

                                if (locked != null)
                                {
                                    for (int i = 0; i < locked.Length; i++)
                                    {
                                        PdfCosIndirectReference reference = locked[i] as PdfCosIndirectReference;
                                        if (reference != null)
                                        {
                                            if (reference.ObjectNumber == cosDictionary.OriginalObjectNumber)
                                            {
                                                ocg.Locked = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    this._optionalContentGroups.AllowInsert = false;
                }
            }
        }

        /// <summary>
        /// Makes sure Contents is an array, and then surrounds the existing content with a q/Q
        /// pair. Bit 2 of handler adds image surface streams in front of the pair, and bit 1 adds
        /// foreground streams after it. The q/Q pair is added on every call, even when neither bit
        /// is set.
        /// </summary>
        internal void ToggleMemory(int handler)
        {
            PdfCosArray contents = null;
            // A missing /Contents becomes a new empty array stored on the page.
            if (this.ContentStreamContainer[PdfNames.Contents] == null)
            {
                contents = new PdfCosArray();
                this.ContentStreamContainer[PdfNames.Contents] = contents;
            }
            else
            {
                contents = this.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            }

            PdfCosStream contentsStream;
            PdfCosIndirectReference contentsReference;
            // /Contents exists but is not an array. A single stream or an indirect reference is
            // moved into a new one-element array, and any other value is replaced by an empty
            // array.
            if (contents == null)
            {
                contents = new PdfCosArray();
                contentsStream = this.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;
                if (contentsStream != null)
                {
                    contents.Add(contentsStream);
                }
                else
                {
                    contentsReference = this.ContentStreamContainer[PdfNames.Contents] as PdfCosIndirectReference;
                    if (contentsReference != null)
                    {
                        contents.Add(contentsReference);
                    }
                }

                this.ContentStreamContainer[PdfNames.Contents] = contents;
            }

            if ((handler & 2) == 2)
            {
                this._imageGraphics = new PdfPageGraphics(this);
                // The color spaces of the new surface are set to null.
                this._imageGraphics.DisposePane.StrokeColorSpace = null;
                this._imageGraphics.DisposePane.FillColorSpace = null;
                this._graphics = this._imageGraphics;
            }

            if ((handler & 1) == 1)
            {
                // Bit 1 is handled after bit 2, so when both are set the foreground surface is the
                // one Graphics returns.
                this._foregroundGraphics = new PdfPageGraphics(this);
                this._foregroundGraphics.DisposePane.StrokeColorSpace = null;
                this._foregroundGraphics.DisposePane.FillColorSpace = null;
                this._graphics = this._foregroundGraphics;
            }

            // The q stream goes first and the Q stream goes last, so state changes made by the
            // existing content are undone before the foreground streams run. The q stream also
            // carries the /PageEnvelope marker.
            PdfCosStream stream = new PdfCosStream();
            stream["/MIVOZA.Pdf:Type"] = new PdfCosName("/PageEnvelope");
            stream.InternalStream = new PdfBlockStream();
            StreamSite.CheckActivator(stream.InternalStream, " q\n");
            contents.Insert(0, stream);
            PdfCosStream endStream = new PdfCosStream();
            endStream.InternalStream = new PdfBlockStream();
            StreamSite.CheckActivator(endStream.InternalStream, " Q\n");
            contents.Add(endStream);
            if ((handler & 2) == 2)
            {
                // The image streams are inserted ahead of the q stream. With both bits set, the
                // final order is image page stream, image RemoveIcon, image restore stream, q, the
                // existing streams, Q, and then the three foreground streams.
                contents.Insert(0, this._imageGraphics.PageContentStream);
                contents.Insert(1, this._imageGraphics.RemoveIcon);
                contents.Insert(2, this._imageGraphics.RestoreStateStream);
                this._imageGraphics.ResetContent(this._cropBox ?? this._mediaBox);
            }

            if ((handler & 1) == 1)
            {
                contents.Add(this._foregroundGraphics.PageContentStream);
                contents.Add(this._foregroundGraphics.RemoveIcon);
                contents.Add(this._foregroundGraphics.RestoreStateStream);
                // Both surfaces are reset against the crop box when there is one, and otherwise
                // against the media box.
                this._foregroundGraphics.ResetContent(this._cropBox ?? this._mediaBox);
            }
        }

        /// <summary>
        /// Reads /Annots into the Annotations collection. Each entry gets /P set to this page, and
        /// container entries are flattened into their kids. Widgets are matched with existing
        /// fields or turned into new fields, and popups are then linked to their parents. Indirect
        /// references are resolved through Document, so Document must be set first.
        /// </summary>
        internal void DisposeSymbol()
        {
            PdfCosArray annots = this.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;

            if (annots == null)
            {
                PdfCosIndirectReference array = this.ContentStreamContainer[PdfNames.Annots] as PdfCosIndirectReference;
                if (array != null)
                {
                    annots = this._fileLabel.CloseFile.SelectMenuItem.ExtractCommand(array, this._fileLabel.CloseFile.SelectMenuItem.GenerateAssistant, true, string.Empty) as PdfCosArray;
                }
            }

            if (annots == null)
            {
                return;
            }

            for (int i = 0; i < annots.Length; i++)
            {
                PdfAnnotation annotation = null;
                PdfCosDictionary entry = annots[i] as PdfCosDictionary;
                if (entry == null)
                {
                    PdfCosIndirectReference t = annots[i] as PdfCosIndirectReference;
                    if (t != null)
                    {
                        entry = this._fileLabel.CloseFile.SelectMenuItem.ExtractCommand(t, this._fileLabel.CloseFile.SelectMenuItem.GenerateAssistant, true, string.Empty) as PdfCosDictionary;
                    }
                }

                if (entry != null)
                {
                    // Every entry is pointed back at this page's dictionary before it is
                    // classified.
                    entry[PdfNames.P] = this.ContentStreamContainer;
                    string subtype = entry.GetKeyValueAsString(PdfNames.Subtype, string.Empty);
                    if (subtype == string.Empty)
                    {
                        // An entry with no Subtype and a Type other than /Annot is treated as a
                        // container. Its direct dictionary kids replace it in the array, and kids
                        // held as indirect references are dropped.
                        if (entry.GetKeyValueAsString(PdfNames.Type, string.Empty) != "/Annot")
                        {
                            PdfCosArray kids = entry[PdfNames.Kids] as PdfCosArray;

                            if (kids != null)
                            {
                                int count = 0;
                                for (int j = 0; j < kids.Length; j++)
                                {
                                    PdfCosDictionary kid = kids[j] as PdfCosDictionary;
                                    if (kid != null)
                                    {
                                        // Kids are inserted right after the container, keeping
                                        // their order. For example, [A, F] where F has kids K1 and
                                        // K2 becomes [A, F, K1, K2], and after RemoveAt becomes
                                        // [A, K1, K2].
                                        annots.Insert(i + count + 1, kid);
                                        count++;
                                    }
                                }
                            }

                            annots.RemoveAt(i);
                            // Stepping back one means the loop's i++ lands on the first spliced
                            // kid, so kids that are containers themselves are flattened as well.
                            i--;
                            continue;
                        }
                    }

                    if (subtype == "/Widget" && this._fields != null)
                    {
                        // A widget already known to the field collection is reused. Otherwise a
                        // field is built from the entry, and its first widget is taken.
                        annotation = this._fields.SelectReference(entry);
                        if (annotation == null)
                        {
                            PdfField field = PluginInfo.DisposePane(entry, false);
                            // When the new field has no widgets, annotation stays null and the
                            // entry is loaded below as a plain annotation.
                            if (field.Widgets.Count > 0)
                            {
                                annotation = field.Widgets[0];
                            }
                        }
                    }

                    if (annotation == null)
                    {
                        annotation = PdfAnnotation.AddControl(entry);
                    }

                    this._annotations.Add(annotation);
                    // Sets the ViewMemory flag of the loaded entry to false once its annotation is
                    // in the collection.
                    entry.ViewMemory = false;
                }
            }

            // Links each popup to its parent. The popup's /Parent value is compared with ==
            // against each annotation's NavigateConfig, and the first match wins; a popup with no
            // match keeps Parent unset. The search checks every annotation for each popup.
            for (int i = 0; i < this._annotations.Count; i++)
            {
                if (this._annotations[i].Type == PdfAnnotationType.Popup)
                {
                    PdfPopupAnnotation popup = this._annotations[i] as PdfPopupAnnotation;
                    if (popup.NavigateConfig[PdfNames.Parent] != null)
                    {
                        for (int j = 0; j < this._annotations.Count; j++)
                        {
                            if (popup.NavigateConfig[PdfNames.Parent] == this._annotations[j].NavigateConfig)
                            {
                                popup.Parent = this._annotations[j];
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns widget annotations into form fields. handler is stored as /AcroForm on each field
        /// dictionary that PluginInfo.SearchBuilder finds. Needs the page to have a field
        /// collection, because _fields is used without a null check.
        /// </summary>
        internal void AllocateReference(PdfCosDictionary handler)
        {
            // Batch mode stays on while fields are added in this loop and is switched off when the
            // loop ends.
            this._fields.BatchBuildConnection = true;
            for (int i = 0; i < this._annotations.Count; i++)
            {
                if (this._annotations[i].NavigateConfig.ExtractRegistry("/Subtype", string.Empty) == "/Widget")
                {
                    PdfCosDictionary field = PluginInfo.SearchBuilder(this._annotations[i].NavigateConfig);
                    if (field != null)
                    {
                        field[PdfNames.AcroForm] = handler;
                        PdfField newField = PluginInfo.DisposePane(field, true);
                        // The annotation slot is replaced by the first widget of the rebuilt
                        // field, so Annotations and Fields refer to the same widget object. This
                        // assumes DisposePane with true returns a field that has at least one
                        // widget.
                        this._annotations[i] = newField.Widgets[0];
                        this._fields.Add(newField);
                    }
                }
            }

            this._fields.BatchBuildConnection = false;
        }

        /// <summary>
        /// Draws visible field widgets into one content stream, then removes all widgets from
        /// Annotations and empties Fields. Expects /Contents to be an array, as ToggleMemory and
        /// the public constructor leave it.
        /// </summary>
        internal void ExtractXmlFile(bool ignoreForms)
        {
            PdfCosStream draw = null;
            bool gridLength1Value = true;
            if (this.ContentStreamContainer != null)
            {
                PdfCosArray contents = this.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
                // Looks for a stream that already carries the marker key and value. The loop does
                // not stop at a match, so when several streams carry it, the last one is reused.
                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream sharedStream = contents[i] as PdfCosStream;
                    if (sharedStream != null)
                    {
                        if (sharedStream.GetKeyValueAsString(StubQueue.syncObjectLength, string.Empty) == StubQueue.containerAvailable.Value)
                        {
                            draw = sharedStream;
                            gridLength1Value = false;
                        }
                    }
                }

                if (draw == null)
                {
                    // No marked stream exists, so a new marked stream is prepared. It is only
                    // added to Contents if some widget is drawn.
                    draw = new PdfCosStream();
                    draw[StubQueue.syncObjectLength] = StubQueue.containerAvailable;
                    draw.InternalStream = new PdfBlockStream();
                }

                bool addName = false;
                // i only moves forward past non-widgets. Removing a widget shifts the next item
                // into slot i.
                for (int i = 0; i < this._annotations.Count;)
                {
                    PdfFieldWidget widget = this._annotations[i] as PdfFieldWidget;
                    if (widget != null)
                    {
                        // Hidden widgets are removed without being drawn, so their appearance is
                        // lost from the page.
                        if (widget.Visibility == PdfFieldWidgetVisibility.Visible || widget.Visibility == PdfFieldWidgetVisibility.Default)
                        {
                            widget.EnableComponent(draw.InternalStream, ignoreForms);
                            addName = true;
                        }

                        this._annotations.Remove(widget);
                    }
                    else
                    {
                        i++;
                    }
                }

                this._fields.Clear();
                if (addName)
                {
                    // A reused stream is already in Contents. Only a new stream is appended, and
                    // only when something was drawn into it.
                    if (gridLength1Value)
                    {
                        contents.Add(draw);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the dictionary returned by CopyPciture to MenuInvoker.SearchBuilder with a new
        /// empty map, then calls DeleteReference on every annotation. The annotation count is read
        /// once, before the loop.
        /// </summary>
        internal void BatchBuildWindow()
        {
            PdfCosDictionary temp = this.CopyPciture();
            if (temp != null)
            {
                Dictionary<PdfCosDictionary, PdfCosDictionary> copiedDictionaries = new Dictionary<PdfCosDictionary, PdfCosDictionary>();
                MenuInvoker.SearchBuilder(temp, copiedDictionaries);
            }

            if (this._annotations != null)
            {
                var length = this._annotations.Count;
                for (var i = 0; i < length; i++)
                {
                    this._annotations[i].DeleteReference();
                }
            }
        }

        internal override void DisableDisk()
        {
            // Works on the RemoveIcon stream of the current surface, so the result depends on
            // which surface Graphics returns.
            FunctionEditor.ExitImage(this._graphics.RemoveIcon.InternalStream);
        }

        internal override void DisconnectMenuItem()
        {
            FunctionEditor.QuoteNode(this._graphics.RemoveIcon.InternalStream);
            // Passes the effective box corners and the normalized rotation to
            // FunctionEditor.SelectMenuItem.
            var op = this._cropBox ?? this._mediaBox;
            FunctionEditor.SelectMenuItem(this._graphics.RemoveIcon.InternalStream, op.LLX, op.LLY, op.URX, op.URY, this.Rotation);
        }

        internal override PdfOptionalContentGroup RegisterComponent(string handler)
        {
            // Resolves an optional content group by the resource name Join registered it under.
            return this.OptionalContentGroups[handler];
        }

        /// <summary>
        /// Walks XObject resources recursively and sets each image XObject entry to null. Form
        /// XObjects are kept, and their own /Resources are walked as well. The synchronizedStreams
        /// map records the streams already visited, so a shared stream is handled once and a stream
        /// that contains itself does not recurse forever.
        /// </summary>
        private void RegisterGroup(PdfCosDictionary handler, Dictionary<PdfCosStream, bool> synchronizedStreams)
        {
            PdfCosDictionary xObjects = handler[PdfNames.XObject] as PdfCosDictionary;
            if (xObjects != null)
            {
                foreach (string key in xObjects.Keys)
                {
                    PdfCosStream stream = xObjects[key] as PdfCosStream;
                    if (stream != null)
                    {
                        if (!synchronizedStreams.ContainsKey(stream))
                        {
                            synchronizedStreams[stream] = true;
                            if (stream.GetKeyValueAsString(PdfNames.Subtype, string.Empty) == "/Image")
                            {
                                xObjects[key] = null;
                            }

                            PdfCosDictionary resources = stream[PdfNames.Resources] as PdfCosDictionary;

                            if (resources != null)
                            {
                                this.RegisterGroup(resources, synchronizedStreams);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets base PDF COS dictionary.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            // This is the same dictionary that every setter in this class writes into.
            get { return this.ContentStreamContainer; }
        }

        /// <summary>
        /// Gets owning Pdf document.
        /// </summary>
        public PdfFixedDocument Document
        {
            get { return this._fileLabel; }
            internal set { this._fileLabel = value; }
        }

        /// <summary>
        /// Gets annotations collection for this page.
        /// </summary>
        public PdfAnnotationCollection Annotations
        {
            get { return this._annotations; }
        }

        /// <summary>
        /// Gets form fields collection for this page.
        /// </summary>
        public PdfFieldCollection Fields
        {
            get { return this._fields; }
        }

        /// <summary>
        /// Gets graphics object for drawing on page.
        /// </summary>
        public PdfPageGraphics Graphics
        {
            get { return this._graphics; }
            // Only one change has an effect: setting null while the image surface is current. That
            // switches to the foreground surface and drops the image surface. Any other value, or
            // null while the foreground surface is current, is ignored.
            internal set
            {
                if (this._graphics == this._imageGraphics)
                {
                    if (value == null)
                    {
                        this._graphics = this._foregroundGraphics;
                        this._imageGraphics = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets page MediaBox.
        /// </summary>
        public PdfStandardRectangle MediaBox
        {
            get { return this._mediaBox; }
            // Null throws. The /MediaBox entry is rewritten only when the rectangle object
            // differs. With no crop box, the media box is the effective area, so both surfaces are
            // reset even when the value did not change.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("MediaBox", "MediaBox cannot be null.");
                }

                if (this._mediaBox != value)
                {
                    this._mediaBox = value;
                    this.ContentStreamContainer[PdfNames.MediaBox] = this._mediaBox.CosArray;
                }

                if (this._cropBox == null)
                {
                    if (this._imageGraphics != null)
                    {
                        this._imageGraphics.ResetContent(this._mediaBox);
                    }

                    if (this._foregroundGraphics != null)
                    {
                        this._foregroundGraphics.ResetContent(this._mediaBox);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets page CropBox.
        /// </summary>
        public PdfStandardRectangle CropBox
        {
            get { return this._cropBox; }
            set
            {
                // Null removes /CropBox and clears the cache, so the media box becomes the
                // effective area again.
                if (value == null)
                {
                    this.ContentStreamContainer.ExtractCommand("/CropBox");
                    this._cropBox = value;
                }
                else if (this._cropBox != value)
                {
                    this._cropBox = value;
                    this.ContentStreamContainer[PdfNames.CropBox] = this._cropBox.CosArray;
                }

                // Unlike MediaBox, both surfaces are reset on every set, because the effective
                // area can change in either direction.
                if (this._imageGraphics != null)
                {
                    this._imageGraphics.ResetContent(this._cropBox ?? this._mediaBox);
                }

                if (this._foregroundGraphics != null)
                {
                    this._foregroundGraphics.ResetContent(this._cropBox ?? this._mediaBox);
                }
            }
        }

        /// <summary>
        /// Gets or sets page ArtBox.
        /// </summary>
        public PdfStandardRectangle ArtBox
        {
            get { return this._artBox; }
            // The art, trim and bleed setters follow the same pattern: null removes the dictionary
            // key, and a different rectangle is cached and written. They do not touch the
            // surfaces.
            set
            {
                if (value == null)
                {
                    this.ContentStreamContainer.ExtractCommand("/ArtBox");
                    this._artBox = value;
                }
                else
                {
                    if (this._artBox != value)
                    {
                        this._artBox = value;
                        this.ContentStreamContainer[PdfNames.ArtBox] = this._artBox.CosArray;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets page TrimBox.
        /// </summary>
        public PdfStandardRectangle TrimBox
        {
            get { return this._trimBox; }
            set
            {
                if (value == null)
                {
                    this.ContentStreamContainer.ExtractCommand("/TrimBox");
                    this._trimBox = value;
                }
                else
                {
                    if (this._trimBox != value)
                    {
                        this._trimBox = value;
                        this.ContentStreamContainer[PdfNames.TrimBox] = this._trimBox.CosArray;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets page BleedBox.
        /// </summary>
        public PdfStandardRectangle BleedBox
        {
            get { return this._bleedBox; }
            set
            {
                if (value == null)
                {
                    this.ContentStreamContainer.ExtractCommand("/BleedBox");
                    this._bleedBox = value;
                }
                else
                {
                    if (this._bleedBox != value)
                    {
                        this._bleedBox = value;
                        this.ContentStreamContainer[PdfNames.BleedBox] = this._bleedBox.CosArray;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets visual page width.
        /// </summary>
        public double Width
        {
            get
            {
                // Reports the width as seen on screen. At 90 or 270 degrees the box's height is
                // returned, so a 0,0,612,792 box with rotation 90 gives a Width of 792. Math.Abs
                // changes nothing, because Rotation is already 0..359.
                int rotate = Math.Abs(this.Rotation);
                PdfStandardRectangle box = this.CropBox ?? this.MediaBox;

                switch (rotate)
                {
                    case 0:
                    case 180:
                        return box.Width;
                    default:
                        return box.Height;
                }
            }

            set
            {
                // Values of zero or below throw ArgumentOutOfRangeException.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Width");
                }

                int rotate = Math.Abs(this.Rotation);
                bool flag = rotate == 90 || rotate == 270;
                // Without a crop box, a copy of the media box is edited, so setting Width always
                // leaves the page with a crop box.
                PdfStandardRectangle box = this.CropBox ?? new PdfStandardRectangle(this._mediaBox.LLX, this._mediaBox.LLY, this._mediaBox.URX, this._mediaBox.URY);

                // At 90 or 270 degrees the visual width is the box's height, so the height is
                // changed. The media box is changed in place along the same axis.
                if (flag)
                {
                    box.Height = value;
                    this._mediaBox.Height = value;
                }
                else
                {
                    box.Width = value;
                    this._mediaBox.Width = value;
                }

                // Goes through the CropBox setter, which writes /CropBox and resets both surfaces.
                this.CropBox = box;
            }
        }

        /// <summary>
        /// Gets or sets visual page height.
        /// </summary>
        public double Height
        {
            get
            {
                // The visual height swaps axes in the same way: at 90 or 270 degrees it is the
                // box's width.
                int rotate = Math.Abs(this.Rotation);
                PdfStandardRectangle box = this.CropBox ?? this.MediaBox;

                switch (rotate)
                {
                    case 0:
                    case 180:
                        return box.Height;
                    default:
                        return box.Width;
                }
            }

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Height");
                }

                int rotate = Math.Abs(this.Rotation);
                bool flag = rotate == 90 || rotate == 270;
                // As in Width, a missing crop box is replaced by a copy of the media box, and the
                // setter at the end creates the crop box.
                PdfStandardRectangle box = this.CropBox ?? new PdfStandardRectangle(this._mediaBox.LLX, this._mediaBox.LLY, this._mediaBox.URX, this._mediaBox.URY);

                if (flag)
                {
                    box.Width = value;
                    this._mediaBox.Width = value;
                }
                else
                {
                    box.Height = value;
                    this._mediaBox.Height = value;
                }

                this.CropBox = box;
            }
        }

        /// <summary>
        /// Gets or sets page rotation. Only 0, 90, 180 and 270 degrees are accepted.
        /// </summary>
        public int Rotation
        {
            get
            {
                // Reads /Rotate through RemoveIcon; a missing value counts as 0. The result is
                // normalized into 0..359, so -90 reads as 270 and 450 reads as 90.
                PdfCosNumber rotate = this.contentStreamContainer.RemoveIcon(PdfNames.Rotate) as PdfCosNumber;
                int rotation = rotate != null ? (int)rotate.Value : 0;
                rotation = rotation % 360;
                if (rotation < 0)
                {
                    rotation = rotation + 360;
                }

                return rotation;
            }

            set
            {
                // Only these four exact values are accepted. -90 or 360 throw, even though the
                // getter would normalize them.
                switch (value)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("Rotation");
                }

                // The value is compared with the normalized getter, so a stored 450 followed by
                // setting 90 writes nothing. A real change rewrites /Rotate and resets both
                // surfaces against the effective box.
                if (this.Rotation != value)
                {
                    this.ContentStreamContainer[PdfNames.Rotate] = new PdfCosNumber(value);
                    if (this._imageGraphics != null)
                    {
                        this._imageGraphics.ResetContent(this._cropBox ?? this._mediaBox);
                    }

                    if (this._foregroundGraphics != null)
                    {
                        this._foregroundGraphics.ResetContent(this._cropBox ?? this._mediaBox);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets page viewport collection.
        /// </summary>
        public PdfViewportCollection Viewports
        {
            get
            {
                return this._viewports;
            }

            set
            {
                // The /VP entry follows the collection: the collection's CheckActivator value is
                // written, or the entry is set to null when the collection is null.
                this._viewports = value;
                if (this._viewports != null)
                {
                    this.CosDictionary[PdfNames.VP] = this._viewports.CheckActivator;
                }
                else
                {
                    this.CosDictionary[PdfNames.VP] = null;
                }
            }
        }

        /// <summary>
        /// Gets optional content group collection for this page.
        /// </summary>
        public PdfOptionalContentGroupCollection OptionalContentGroups
        {
            get
            {
                return this._optionalContentGroups;
            }

            internal set
            {
                this._optionalContentGroups = value;
            }
        }

        /// <summary>
        /// Gets or sets page tab order.
        /// </summary>
        public PdfPageTabOrder TabOrder
        {
            get
            {
                // A missing /Tabs entry or an unknown name reads as Row.
                PdfPageTabOrder tabOrder = PdfPageTabOrder.Row;
                string value = this.CosDictionary.GetKeyValueAsString(PdfNames.Tabs, string.Empty);
                switch (value)
                {
                    case "/R":
                        tabOrder = PdfPageTabOrder.Row;
                        break;

                    case "/C":
                        tabOrder = PdfPageTabOrder.Column;
                        break;

                    case "/S":
                        tabOrder = PdfPageTabOrder.Structure;
                        break;

                    case "/A":
                        tabOrder = PdfPageTabOrder.Annotations;
                        break;

                    case "/W":
                        tabOrder = PdfPageTabOrder.Widgets;
                        break;
                }

                return tabOrder;
            }

            set
            {
                // The name is "/" plus the first letter of the enum member, so Column gives "/C"
                // and Widgets gives "/W". This works only while those first letters stay distinct
                // and match the names the getter reads. An undefined enum value leaves v null, and
                // the entry is then set to null.
                string v = null;
                switch (value)
                {
                    case PdfPageTabOrder.Row:
                    case PdfPageTabOrder.Column:
                    case PdfPageTabOrder.Structure:
                    case PdfPageTabOrder.Annotations:
                    case PdfPageTabOrder.Widgets:
                        v = "/" + value.ToString().Substring(0, 1);
                        break;
                }

                this.CosDictionary[PdfNames.Tabs] = v != null ? new PdfCosName(v) : null;
            }
        }

        /// <summary>
        /// Sets page graphics position.
        /// </summary>
        /// <param name="graphicsPosition">Graphics position.</param>
        public void SetGraphicsPosition(PdfPageGraphicsPosition graphicsPosition)
        {
            // Has no effect on pages without an image surface. With one, OverExistingPageContent
            // selects the foreground surface and every other value selects the image surface.
            if (this._imageGraphics != null)
            {
                this._graphics = (graphicsPosition == PdfPageGraphicsPosition.OverExistingPageContent) ? this._foregroundGraphics : this._imageGraphics;
            }
        }

        /// <summary>
        /// Saves page to underlying stream.
        /// </summary>
        public void Save()
        {
            // Writes the page and everything CopyMethod returns for it, through the document's
            // ViewMemory. It then drops the annotations, fields and surfaces, keeps only Parent,
            // Resources and Type in the dictionary, and removes image XObjects from the resources.
            // Both checks below throw InvalidOperationException.
            if (this._fileLabel == null)
            {
                throw new InvalidOperationException("The page must be included in a document before it can be saved.");
            }

            if (this._fileLabel.ViewMemory == null)
            {
                throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the page.");
            }

            if (this._fileLabel.ViewMemory.DisposePane != null)
            {
                // When ViewMemory has a DisposePane object, its DisposePane method is called with
                // the document before any object is numbered.
                this._fileLabel.ViewMemory.DisposePane.DisposePane(this._fileLabel, false);
            }

            var all = this._fileLabel.CloseFile.Catalog.CopyMethod(this.contentStreamContainer);
            // Numbering continues from the writer's IncreasePath position. Each AssignObjectNumber
            // call returns the next free number, so after objects numbered 10, 11 and 12 the value
            // is 13.
            long objectNumber = (long)this._fileLabel.ViewMemory.IncreasePath;

            foreach (var entry in all)
            {
                objectNumber = entry.Key.AssignObjectNumber(this._fileLabel.ViewMemory, objectNumber);
            }

            // Passes the last number used, one below the next free number, before anything is
            // written.
            this._fileLabel.ViewMemory.SelectMenuItem((long)(objectNumber - 1));

            PdfCosDictionaryContainer dictionaryContainer = null;
            // All numbers are assigned in the first pass, so each Write in this pass already sees
            // the numbers of every object in the set. Dictionary containers that have a
            // StubQueue.firstName entry are numbered but not written here.
            foreach (var entry in all)
            {
                dictionaryContainer = entry.Key as PdfCosDictionaryContainer;
                if (dictionaryContainer == null || dictionaryContainer[StubQueue.firstName] == null)
                {
                    entry.Key.Write(this._fileLabel.ViewMemory, entry.Key.Number);
                }
            }

            // Saves the next free number so that the next save continues without reusing numbers.
            this._fileLabel.ViewMemory.IncreasePath = objectNumber;

            this._annotations = null;
            this._fields = null;
            this._imageGraphics = null;
            this._foregroundGraphics = null;

            // Parent and Resources are read before AddDomain runs and written back after it,
            // together with Type /Page.
            PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            PdfCosObject parent = this.contentStreamContainer[PdfNames.Parent];

            this.contentStreamContainer.AddDomain();

            this.contentStreamContainer[PdfNames.Parent] = parent;
            this.contentStreamContainer[PdfNames.Resources] = resources;
            this.contentStreamContainer[PdfNames.Type] = PdfNames.Page;

            if (resources != null)
            {
                Dictionary<PdfCosStream, bool> synchronizedStreams = new Dictionary<PdfCosStream, bool>();
                // Image XObjects reachable from the resources, including those inside nested form
                // XObjects, are set to null.
                this.RegisterGroup(resources, synchronizedStreams);
                synchronizedStreams.Clear();
            }
        }

        /// <summary>
        /// Saves page images to underlying stream.
        /// </summary>
        public void SaveImages()
        {
            // Writes the objects that CopyMethod returns for each stream in the page's XObject
            // resources. Numbering and writing are separate passes, as in Save, and the data of
            // each written stream is dropped afterwards. The page dictionary itself is not
            // written.
            if (this._fileLabel == null)
            {
                throw new InvalidOperationException("The page must be included in a document before images can be saved.");
            }

            if (this._fileLabel.ViewMemory == null)
            {
                throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
            }

            // Objects from all XObjects are gathered in one list, so a single numbering pass
            // covers all of them.
            List<DomainTable> all = new List<DomainTable>();
            PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources != null)
            {
                PdfCosDictionary xObject = resources[PdfNames.XObject] as PdfCosDictionary;
                if (xObject != null)
                {
                    foreach (string key in xObject.Keys)
                    {
                        PdfCosStream stream = xObject[key] as PdfCosStream;
                        if (stream != null)
                        {
                            var allStream = this._fileLabel.CloseFile.Catalog.CopyMethod(stream);
                            foreach (var entry in allStream)
                            {
                                all.Add(entry.Key);
                            }
                        }
                    }
                }
            }

            long objectNumber = (long)this._fileLabel.ViewMemory.IncreasePath;
            for (int i = 0; i < all.Count; i++)
            {
                objectNumber = all[i].AssignObjectNumber(this._fileLabel.ViewMemory, objectNumber);
            }

            this._fileLabel.ViewMemory.SelectMenuItem((long)(objectNumber - 1));
            for (int i = 0; i < all.Count; i++)
            {
                all[i].Write(this._fileLabel.ViewMemory, all[i].Number);
            }

            this._fileLabel.ViewMemory.IncreasePath = objectNumber;

            // Only the InternalStream data is set to null. The stream objects stay referenced from
            // the resources.
            for (int i = 0; i < all.Count; i++)
            {
                PdfCosStream stream = all[i] as PdfCosStream;
                if (stream != null)
                {
                    stream.InternalStream = null;
                }
            }
        }

        /// <summary>
        /// Saves page graphics to underlying stream.
        /// </summary>
        public void SaveGraphics()
        {
            // Writes every content stream that has a /Filter entry, using the same
            // number-then-write order and the same IncreasePath bookkeeping as Save. Streams
            // without /Filter are skipped, and /Contents must be an array.
            if (this._fileLabel == null)
            {
                throw new InvalidOperationException("The page must be included in a document before images can be saved.");
            }

            if (this._fileLabel.ViewMemory == null)
            {
                throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
            }

            long objectNumber = (long)this._fileLabel.ViewMemory.IncreasePath;
            PdfCosArray contents = this.contentStreamContainer[PdfNames.Contents] as PdfCosArray;

            for (int i = 0; i < contents.Length; i++)
            {
                PdfCosStream stream = contents[i] as PdfCosStream;
                if (stream != null)
                {
                    if (stream[PdfNames.Filter] != null)
                    {
                        // GenerateAssistant numbers the stream and returns the next free number,
                        // in the same way as AssignObjectNumber in Save.
                        objectNumber = stream.GenerateAssistant(this._fileLabel.ViewMemory, objectNumber);
                    }
                }
            }

            this._fileLabel.ViewMemory.SelectMenuItem((long)(objectNumber - 1));

            for (int i = 0; i < contents.Length; i++)
            {
                PdfCosStream stream = contents[i] as PdfCosStream;
                if (stream != null)
                {
                    if (stream[PdfNames.Filter] != null)
                    {
                        stream.Save(this._fileLabel.ViewMemory, stream.RebuildMethod);
                        // The stream is written first and its data is dropped afterwards, so it
                        // cannot be written again from this object.
                        stream.InternalStream = null;
                    }
                }
            }

            this._fileLabel.ViewMemory.IncreasePath = objectNumber;
        }

        /// <summary>
        /// Converts visual point to standard point.
        /// </summary>
        /// <param name="point">Visual point.</param>
        /// <returns>Point in standard representation.</returns>
        public PdfPoint ConvertVisualPointToStandardPoint(PdfPoint point)
        {
            // The conversion itself is done by MenuInvoker, which receives this page.
            return MenuInvoker.CheckActivator(point, this);
        }

        /// <summary>
        /// Converts standard point to visual point.
        /// </summary>
        /// <param name="point">Standard point.</param>
        /// <returns>Point in visual representation.</returns>
        public PdfPoint ConvertStandardPointToVisualPoint(PdfPoint point)
        {
            return MenuInvoker.GenerateEmulator(point, this);
        }

        /// <summary>
        /// Converts visual rectangle to standard rectangle.
        /// </summary>
        /// <param name="visualRectangle">Visual rectangle.</param>
        /// <returns>Rectangle in standard representation.</returns>
        public PdfStandardRectangle ConvertVisualRectangleToStandardRectangle(PdfVisualRectangle visualRectangle)
        {
            // Two opposite corners are converted, and Min and Max then rebuild a normalized
            // rectangle whatever the rotation. For example, Left 10, Top 20, Width 100, Height 50
            // gives the corners (10,20) and (110,70) before conversion.
            PdfPoint leftTopPoint = this.ConvertVisualPointToStandardPoint(new PdfPoint(visualRectangle.Left, visualRectangle.Top));
            PdfPoint rightBottomPoint = this.ConvertVisualPointToStandardPoint(new PdfPoint(visualRectangle.Left + visualRectangle.Width, visualRectangle.Top + visualRectangle.Height));

            return new PdfStandardRectangle(Math.Min(leftTopPoint.X, rightBottomPoint.X), Math.Min(leftTopPoint.Y, rightBottomPoint.Y), Math.Max(leftTopPoint.X, rightBottomPoint.X), Math.Max(leftTopPoint.Y, rightBottomPoint.Y));
        }

        /// <summary>
        /// Converts standard rectangle to visual rectangle.
        /// </summary>
        /// <param name="standardRectangle">Standard rectangle.</param>
        /// <returns>Rectangle in visual representation.</returns>
        public PdfVisualRectangle ConvertStandardRectangleToVisualRectangle(PdfStandardRectangle standardRectangle)
        {
            // Rotation can move the lower-left corner to any side in visual space, so Left and Top
            // come from the smaller coordinates and the sizes come from absolute differences.
            PdfPoint leftBottomPoint = this.ConvertStandardPointToVisualPoint(standardRectangle.LL);
            PdfPoint rightTopPoint = this.ConvertStandardPointToVisualPoint(standardRectangle.UR);

            return new PdfVisualRectangle(Math.Min(leftBottomPoint.X, rightTopPoint.X), Math.Min(leftBottomPoint.Y, rightTopPoint.Y), Math.Abs(rightTopPoint.X - leftBottomPoint.X), Math.Abs(rightTopPoint.Y - leftBottomPoint.Y));
        }
    }
}
