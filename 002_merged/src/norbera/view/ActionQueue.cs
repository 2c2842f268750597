/*
 * Drives a notes preview screen and its table helpers. ActionQueue keeps a filter object whose
 * Matches supply the source combo box titles and whose AttachClient result supplies the notes
 * table rows. When notes load, ResolveImage updates the filter and LoadQueue rebuilds the combo
 * titles, then on the main thread rebinds the combo box and rebuilds the table. A chosen note goes
 * through addressCount, whose output fills the content view, the info label and the attachment
 * strip. The other types are row-count data sources, a delegate storing row selection on the rows,
 * and a recordings table delegate that reports row clicks through an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;
using norbera.presenter.DataViewModels;
using System.Collections.ObjectModel;
using merged;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace norbera.view {
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, which is the class
    /// name a nib must use to create it.
    /// </summary>
    [Register ("NotesPreviewView")]
    public sealed class ActionQueue : LineLayout<ActionQueue, Note, Note>, VectorType<Note>
    {
        /// <summary>
        /// Shared filter state: LoadQueue reads its Matches, IncreaseControl and RebuildNode change
        /// it, and RebuildSelection reads its AttachClient to build table rows.
        /// </summary>
        private ServerEditor filterSet = new ServerEditor ();
        /// <summary>
        /// Formats the current note; TestBuilder must be given the note before FormattedTitle,
        /// AttachmentsTitle or Body are read.
        /// </summary>
        private WindowScope addressCount = new WindowScope ();
        /// <summary>
        /// Table data source; RebuildSelection tells it the row count through AddDomain before each
        /// reload.
        /// </summary>
        private XmlFileCollection generatorList = new XmlFileCollection (false);
        /// <summary>
        /// Table delegate; it receives the row wrappers through LoadActivity, and its
        /// urlInitialized event passes note lists on to PublishIcon.
        /// </summary>
        private ViewEventArgs generatorLength = new ViewEventArgs ();
        /// <summary>
        /// Combo box data source, filled with the Matches titles by LoadQueue.
        /// </summary>
        private ImageDictionary rootVersion = new ImageDictionary ();
        /// <summary>
        /// Matches entry last picked in the combo box; it stays null until a pick is made and is
        /// passed to the filter on every search.
        /// </summary>
        private FormEventArgs messageEnabled;

        /// <summary>
        /// Outlets are connected from the nib, so they are null until it loads, which is why
        /// SplitSymbol checks each one before disposing it.
        /// </summary>
        [Outlet]
        NSView acvContainer { get; set; }

        [Outlet]
        NSLayoutConstraint acvHeightConstraint { get; set; }

        [Outlet]
        NSCollectionView attachmentsCV { get; set; }

        [Outlet]
        NSButton exportButton { get; set; }

        [Outlet]
        NSTextField lAtt { get; set; }

        [Outlet]
        NSTextField lblAttachmentTitle { get; set; }

        [Outlet]
        NSTextField lNote { get; set; }

        [Outlet]
        NSTextField multiselectionLabel { get; set; }

        [Outlet]
        NSTextView noteContent { get; set; }

        [Outlet]
        NSTableView notesTableView { get; set; }

        [Outlet]
        NSSearchField searchTextBox { get; set; }

        [Outlet]
        NSComboBox sourceComboBox { get; set; }

        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static ActionQueue() {
            messageToken = MemoryDesigner.PublishResource(147258);
        }

        /// <summary>
        /// Both native constructors call DisableComponent, so the event wiring is the same
        /// whichever path creates the view.
        /// </summary>
        public ActionQueue (IntPtr handle) : base (handle) {
            DisableComponent ();
        }

        [Export ("initWithCoder:")]
        public ActionQueue (NSCoder coder) : base (coder)
        {
            DisableComponent ();
        }

        /// <summary>
        /// Connects the data source and delegate events to this view, and reloads everything
        /// whenever DeviceToken.ald raises childOutput.
        /// </summary>
        private void DisableComponent() {
            generatorList.urlInitialized += UnregisterMenuItem;
            generatorLength.urlInitialized += IncreasePackage;

            DeviceToken.ald.childOutput += ClearQueue;
        }

        /// <summary>
        /// The flag is ignored; any childOutput event triggers a full reload of the combo box and
        /// the table.
        /// </summary>
        void ClearQueue(bool deleted){
            LoadQueue ();
        }

        /// <summary>
        /// Outlets are connected by the time this runs, so sizes can be set here. Items are fixed
        /// at 100 by 100 and the strip height adds the label height, so a 17-point label gives 117.
        /// </summary>
        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            attachmentsCV.MinItemSize = attachmentsCV.MaxItemSize = new CGSize ((nfloat)100.0, (nfloat)100.0);
            acvHeightConstraint.Constant = 100 + lAtt.IntrinsicContentSize.Height;
            attachmentsCV.ItemPrototype = new ProcessContext ();
        }

        private void UnregisterMenuItem (object sender, ConfigStack e)
        {
            if (e.Indexes != null) {
                bool flag = e.Indexes.Any<int>();
            }
        }

        /// <summary>
        /// Maps the combo box selection back to a Matches entry, makes it the active handler in the
        /// filter, then rebuilds the table for it.
        /// </summary>
        private void IncreaseControl (object sender, EventArgs e)
        {
            var newIndex = sourceComboBox.SelectedIndex;
            // The index is only valid while the combo box items still mirror Matches. LoadQueue
            // rebuilds both together.
            FormEventArgs ArticleSite = this.filterSet.Matches[(int)newIndex];
            this.messageEnabled = ArticleSite;
            this.filterSet.SelectHandler(this.messageEnabled);

            RebuildSelection ();
        }

        protected override bool SaveDeployment {
            get {
                return false;
            }
        }

        protected override string LoadComponent {
            get {
                return MemoryDesigner.PublishResource(147088);
            }
        }

        protected override string SaveDisk {
            get {
                return MemoryDesigner.PublishResource(147123);
            }
        }

        /// <summary>
        /// Passes the delegate's note list and its count to PublishIcon.
        /// </summary>
        private void IncreasePackage(object sender, LineResolver<IList<Note>> EventArgs)
        {
            this.PublishIcon(EventArgs.Data.Count<Note>(), EventArgs.Data);
        }

        /// <summary>
        /// Binds the combo box to the titles LoadQueue just wrote and reloads it so the list shows
        /// them.
        /// </summary>
        private void DeleteReference()
        {
            sourceComboBox.SelectionChanged += IncreaseControl;
            sourceComboBox.DataSource = rootVersion;
            sourceComboBox.ReloadData ();
        }

        /// <summary>
        /// Rebuilds the notes table from the filter's current result.
        /// </summary>
        private void RebuildSelection()
        {
            // The false argument applies these masks to drags going outside the application.
            notesTableView.SetDraggingSourceOperationMask(NSDragOperation.Link, false);
            notesTableView.SetDraggingSourceOperationMask(NSDragOperation.Move, false);
            notesTableView.RegisterForDraggedTypes(new string[1]{ MemoryDesigner.PublishResource(2137) });

            // Assigned on every rebuild, so the table always uses this view's data source and
            // delegate.
            notesTableView.DataSource = generatorList;
            notesTableView.Delegate = generatorLength;

            // The row wrappers come from the filter's current result; AddDomain and LoadActivity
            // must both receive them before ReloadData so the row count and the cells agree.
            IEnumerable<Builder<ProjectToken>> generatorBlock = AssistantStack.IncreaseFile(filterSet.AttachClient);

            this.generatorList.AddDomain (generatorBlock.Count<Builder<ProjectToken>> ());
            this.generatorLength.LoadActivity(generatorBlock);

            notesTableView.ReloadData();
            // Runs after ReloadData, once the table shows the new rows.
            generatorLength.UncheckQueue (notesTableView);
        }

        /// <summary>
        /// Rebuilds the combo box titles from the filter's Matches, then refreshes the controls.
        /// </summary>
        private void LoadQueue()
        {
            ObservableCollection<FormEventArgs> Articles = this.filterSet.Matches;
            List<string> beamSettings = new List<string> ();
            using (IEnumerator<FormEventArgs> enumerator = Articles.GetEnumerator ()) {
                while (enumerator.MoveNext()) {
                    FormEventArgs current = enumerator.Current;
                    beamSettings.Add (current.Title);
                }
            }

            // Titles are added in Matches order, so combo box index N is Matches[N].
            // IncreaseControl depends on this when it maps the selected index back.
            this.rootVersion.PublishResource (beamSettings);
            // The combo box and table work runs on the main thread, even when this is reached from
            // an event raised on another thread.
            InvokeOnMainThread(ResolveBuilder);
        }

        /// <summary>
        /// New notes go to the filter first, so LoadQueue and the table rebuild see the updated
        /// Matches.
        /// </summary>
        protected override void ResolveImage(IList<Note> loadedItems)
        {
            this.filterSet.UpdateFunction(loadedItems);
            LoadQueue ();
        }

        protected override void DeleteDomain(IEnumerable<Note> deleted)
        {
            throw new NotSupportedException();
        }

        protected override void JoinDrive(IList<Note> items)
        {
        }

        /// <summary>
        /// Shows or hides the attachment strip for a note. If the title label outlet is not loaded,
        /// nothing changes.
        /// </summary>
        private void CloneActivator(Note note)
        {
            bool isDocument = note.NoteType == NoteType.ICLOUD;

            if (lblAttachmentTitle != null) {
                // The title text depends only on whether the note type is NoteType.ICLOUD.
                lblAttachmentTitle.StringValue = isDocument ? MemoryDesigner.PublishResource(147160) : MemoryDesigner.PublishResource(66491);

                if (note.Attachments != null) {
                    if ( note.Attachments.Any<OptionsTable>()) {
                        // For NoteType.ICLOUD notes the collection view content is left unchanged,
                        // yet the strip is still shown.
                        if (!isDocument) {
                            attachmentsCV.Content = note.Attachments.Select(UpdateDirectory).ToArray();
                        }

                        acvHeightConstraint.Constant = 100 + lAtt.IntrinsicContentSize.Height;
                        acvContainer.Hidden = false;
                        return;
                    }
                }

                // Reached when Attachments is null or empty: the strip is emptied, collapsed to
                // zero height and hidden.
                attachmentsCV.Content = new  NSObject[0];
                acvHeightConstraint.Constant = 0;
                acvContainer.Hidden = true;
            }
        }

        protected override void EditOutline(Note note)
        {
            // Must run first, because FormattedTitle and AttachmentsTitle are read from addressCount
            // afterwards.
            addressCount.TestBuilder(note);

            noteContent.Value = this.addressCount.FormattedTitle;
            // Combines the converted note type with the attachments title from addressCount in a
            // format string.
            lNote.StringValue = String.Format(MemoryDesigner.PublishResource(147231), AssemblyConverter.AttachClient(note.NoteType), this.addressCount.AttachmentsTitle);

            CloneActivator(note);
        }

        protected override void OpenContext()
        {
            RebuildSelection();
        }

        /// <summary>
        /// When isMultiselected is true the multiselection label is hidden and the detail views are
        /// shown; when false it is the other way round.
        /// </summary>
        protected override void PublishDisk(bool isMultiselected, string multiSelectionText, int selectedCount)
        {
            multiselectionLabel.Hidden = isMultiselected;
            multiselectionLabel.StringValue = multiSelectionText;

            // Replaces the formatted title with the plain Body in a 13-point system font.
            noteContent.Font = NSFont.SystemFontOfSize (13);
            noteContent.Value = addressCount.Body;

            // The chained assignment gives all four views the same Hidden value.
            acvContainer.Hidden = noteContent.Hidden = lNote.Hidden =  lAtt.Hidden = !isMultiselected;
            // With a selectedCount of 0 export is disabled; 1 or more enables it.
            exportButton.Enabled = selectedCount > 0;
        }

        /// <summary>
        /// The Action name must match the selector the nib sends when the export button is pressed.
        /// </summary>
        [Action ("Export:")]
        void SelectReference (NSObject sender)
        {
            DoExtract.Invoke ();
        }

        /// <summary>
        /// Runs a search with the search field text and the current combo selection, which may be
        /// null, then rebuilds the table.
        /// </summary>
        [Action ("searchAction:")]
        void RebuildNode (NSObject sender)
        {
            string searchToken = searchTextBox.StringValue;
            filterSet.CloseConfig (searchToken, this.messageEnabled);
            RebuildSelection ();
        }

        /// <summary>
        /// Disposes each outlet and sets it to null, so calling this again does nothing.
        /// </summary>
        void SplitSymbol() {
            if( acvContainer != null) {
                acvContainer.Dispose();
                acvContainer = null;
            }

            if (acvHeightConstraint != null) {
                acvHeightConstraint.Dispose();
                acvHeightConstraint = null;
            }

            if (attachmentsCV != null) {
                attachmentsCV.Dispose();
                attachmentsCV = null;
            }

            if (exportButton != null) {
                exportButton.Dispose();
                exportButton = null;
            }

            if (lAtt != null) {
                lAtt.Dispose();
                lAtt = null;
            }

            if (lNote != null) {
                lNote.Dispose();
                lNote = null;
            }

            if (multiselectionLabel != null) {
                multiselectionLabel.Dispose();
                multiselectionLabel = null;
            }

            if (noteContent != null) {
                noteContent.Dispose();
                noteContent = null;
            }

            if (lblAttachmentTitle != null) {
                lblAttachmentTitle.Dispose();
                lblAttachmentTitle = null;
            }

            if (notesTableView != null) {
                notesTableView.Dispose();
                notesTableView = null;
            }

            if (searchTextBox != null) {
                searchTextBox.Dispose();
                searchTextBox = null;
            }

            if (sourceComboBox != null) {
                sourceComboBox.Dispose();
                sourceComboBox = null;
            }
        }

        /// <summary>
        /// The combo box is rebound before the table is rebuilt.
        /// </summary>
        private void ResolveBuilder()
        {
            DeleteReference ();
            RebuildSelection ();
        }

        /// <summary>
        /// Wraps one attachment for the collection view; CloneActivator applies this to each
        /// attachment.
        /// </summary>
        private DirectoryHelper UpdateDirectory(OptionsTable attachment) {
            return new DirectoryHelper (attachment, NSColor.White, this.sourceAttributes);
        }
    }

    /// <summary>
    /// Table data source that reports a stored row count, which is 0 until PublishResource sets it.
    /// </summary>
    public sealed class ComponentEditor : NSTableViewDataSource {
        private int urlInitialized;

        public ComponentEditor()
        {
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return (nint)this.urlInitialized;
        }

        public void PublishResource(int data)
        {
            this.urlInitialized = data;
        }
    }

    /// <summary>
    /// Keeps table selection on the row wrappers themselves, through each Source.IsSelected flag.
    /// </summary>
    public sealed class ViewEventArgs : PartitionEventArgs<ProjectToken, Note>
    {
        public ViewEventArgs () : base (MemoryDesigner.PublishResource(147318))
        {
        }

        protected override bool DeleteBitmap(Builder<ProjectToken> a)
        {
            return a.Source.IsSelected;
        }

        protected override void AddDomain(Builder<ProjectToken> a, bool b)
        {
            a.Source.IsSelected = b;
        }

        /// <summary>
        /// Turns row wrappers back into their notes by reading Source.Source.
        /// </summary>
        protected override IList<Note> UncheckEditor(IList<Builder<ProjectToken>> a)
        {
            return a.Select(c => c.Source.Source).ToList<Note>();
        }
    }


}

namespace norbera.presenter.DataViewModels
{
    /// <summary>
    /// Event data carrying the recording of a clicked row; the setter is private, so it cannot
    /// change after construction.
    /// </summary>
    public sealed class PluginConverter : EventArgs {
        private StreamOptions urlInitialized;
        public PluginConverter(StreamOptions recording) {
            Recording = recording;
        }

        public StreamOptions Recording {
            get {
                return this.urlInitialized;
            }
            private set {
                this.urlInitialized = value;
            }
        }
    }

    public sealed class DockingPaneStream : VectorEventArgs<StreamOptions>
    {
        public event EventHandler<PluginConverter> parentReason;

        public DockingPaneStream(){
            // An empty handler is attached so parentReason always has at least one subscriber when
            // ShouldSelectRow raises it.
            parentReason += (sender, e) => {
            };
        }

        /// <summary>
        /// Looks up the clicked row by position, so row 2 gives the third recording, and raises
        /// parentReason. Returning false keeps the table from selecting the row; the click is
        /// reported only through the event.
        /// </summary>
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            StreamOptions recording = rootAddress.ElementAt ((Int32)row);
            parentReason(this, new PluginConverter(recording));

            return false;
        }

        /// <summary>
        /// Builds the cell for one column. Each known column identifier picks a cell identifier and
        /// a value: Date, Title or Duration go into a text field, while one column gets a non-text
        /// cell built from IsPlaying. An unknown identifier gives a text field with empty
        /// identifier and value.
        /// </summary>
        protected override NSView AttachClient(NSTableView a, NSTableColumn b, nint c, StreamOptions d)
        {
            NSView v = null; //cell view
            string value = string.Empty; //value

            bool isText = true;
            StreamOptions recording = d;
            string identifierText = string.Empty;

            if (b.Identifier.Equals (MemoryDesigner.PublishResource(145905))) {
                identifierText = MemoryDesigner.PublishResource(145928);
                isText = false;
            } else if(b.Identifier.Equals (MemoryDesigner.PublishResource(147355))) {
                identifierText = MemoryDesigner.PublishResource(146012);
                value = recording.Date;
            }
            else if(b.Identifier.Equals (MemoryDesigner.PublishResource(147378))) {
                identifierText = MemoryDesigner.PublishResource(146102);
                value = recording.Title;
            }
                else if(b.Identifier.Equals (MemoryDesigner.PublishResource(146261))) {
                identifierText = MemoryDesigner.PublishResource(146196);
                value = recording.Duration;
            }

            if (isText) {
                var textField = UpdateFunction (a, identifierText);
                textField.StringValue = value;
                v = textField;
            } else {
                v = CloseConfig (a, MemoryDesigner.PublishResource(145928), recording.IsPlaying,  MemoryDesigner.PublishResource(145928));
            }

            return v;
        }
    }

    /// <summary>
    /// Register makes this controller available to the Objective-C runtime under this name.
    /// </summary>
    [Register ("RecordingsPreviewViewController")]
    public sealed class EditorStack : OutlineEventArgs<ClientSite, RecordingVM>
    {
        public EditorStack (IntPtr handle) : base (handle)
        {
            ShowOptions();
        }

        [Export ("initWithCoder:")]
        public EditorStack (NSCoder coder) : base (coder)
        {
            ShowOptions();
        }

        /// <summary>
        /// Hands a resource string to the base constructor.
        /// </summary>
        public EditorStack() : base (MemoryDesigner.PublishResource(147401))
        {
            ShowOptions();
        }

        void ShowOptions() {
        }

        /// <summary>
        /// Casts base.View to ClientSite, so a view of any other type throws InvalidCastException.
        /// </summary>
        public ClientSite outputEnabled {
            get {
                return (ClientSite)base.View;
            }
        }

        protected override ClientSite ExitRegistry()
        {
            return outputEnabled;
        }
    }

    /// <summary>
    /// Same design as ComponentEditor: the row count is whatever PublishResource last stored, 0
    /// before that.
    /// </summary>
    public sealed class NodeResolver : NSTableViewDataSource {
        private int urlInitialized;

        public NodeResolver()
        {
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return (nint)urlInitialized;
        }

        public void PublishResource(int data)
        {
            urlInitialized = data;
        }
    }
}
