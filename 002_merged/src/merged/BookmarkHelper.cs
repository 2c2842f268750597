/*
 * Runs a view controller that shows an Activity's texts, a type icon and a fixed grid of images,
 * and forwards button presses to a caller-supplied delegate. When the nib wakes it sets the buy
 * button's key equivalent and loads twelve images at 90x90 through CloseStub. ChangeProcess stores
 * the Activity at once, then schedules a StreamManager callback through
 * DeviceDictionary.TestBuilder that copies the activity into the outlets. EnableAssistant records
 * the continue button's state and title, which AllocateDatabase applies only once that outlet
 * exists. The buy and continue actions pass the stored activity's matching action to ColumnAction.
 */
using OptionsLoader = norbera.AppKit.OptionsLoader;
using ReferenceStack = norbera.services.ReferenceStack;
using NativeToolbox = BackupSimpleTool.NativeToolbox;
namespace merged
{
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;
	using CoreGraphics;
	using Foundation;
	using AppKit;

	/// <summary>
	/// Registers the class with the Objective-C runtime under this name, so nibs and native code
	/// refer to it by the registered name, not by BookmarkHelper.
	/// </summary>
	[Register("SDKNagComparisonViewController")]
    public sealed class BookmarkHelper : PackageOptions, ReferenceStack
    {
        /// <summary>
        /// The activity most recently given to ChangeProcess. The button actions read its buyAction
        /// and continueAction.
        /// </summary>
        private Activity rootKeywords;

        /// <summary>
        /// Title for the continue button, kept until AllocateDatabase can apply it.
        /// </summary>
        private string windowCount;

        /// <summary>
        /// Enabled state for the continue button; null means EnableAssistant has not been called,
        /// and AllocateDatabase then leaves the button alone.
        /// </summary>
        private bool? generatorHeader;

        /// <summary>
        /// Backing store for ColumnAction, the delegate that receives the chosen buy or continue
        /// action.
        /// </summary>
        private Action<FileTable> addressCount;

        private norbera.services.PcitureType<string> reasonInitialized;

        /// <summary>
        /// These backing fields hold the outlet properties declared below. ConnectMemory disposes
        /// and clears them through those properties.
        /// </summary>
        private NSButton nextLock;

        private NSButton addressInitialized;

        private NSImageView wrapperID;

        private NSImageView versionSet;

        private NSImageView currentPath;

        private NSImageView messageInitialized;

        private NSImageView queryToken;

        private NSImageView pathCount;

        private NSImageView cancelLength;

        private NSImageView lineList;

        private NSImageView messageToken;

        private NSImageView colorCollection;

        private NSImageView activeCancel;

        private NSImageView lastSession;

        private NSImageView logHeader;

        private NSTextField containerID;

        private MenuAttribute rootWrapper;

        private NSTextField messageEnabled;

        private NSTextField line;

        private NSTextField timerCache;

        /// <summary>
        /// Used when the runtime wraps an existing native instance by its handle.
        /// </summary>
        public BookmarkHelper(IntPtr handle)
            : base(handle)
        {
            ViewDevice();
        }

        /// <summary>
        /// Used when the controller is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public BookmarkHelper(NSCoder coder)
            : base(coder)
        {
            ViewDevice();
        }

        /// <summary>
        /// Passes a string looked up by number through MemoryDesigner.PublishResource to the base
        /// constructor.
        /// </summary>
        public BookmarkHelper()
            : base(MemoryDesigner.PublishResource(1788))
        {
            ViewDevice();
        }

        /// <summary>
        /// All three constructors call this shared initialisation step.
        /// </summary>
        private void ViewDevice()
        {
        }

        public override void AwakeFromNib()
        {
            // The base call comes first so the outlets are connected before they are used below.
            base.AwakeFromNib();
            // The key equivalent text comes from the same numbered resource lookup used throughout
            // this class.
            this.buttonBuy.KeyEquivalent = MemoryDesigner.PublishResource(1551);
            // The twelve grid views follow the pattern img_row_column (three rows, four columns).
            // Each gets a file name from a numbered resource, loaded by CloseStub at 90x90.
            this.img_0_0.Image = CloseStub(MemoryDesigner.PublishResource(1554));
            this.img_0_1.Image = CloseStub(MemoryDesigner.PublishResource(1567));
            this.img_0_2.Image = CloseStub(MemoryDesigner.PublishResource(1514));
            this.img_0_3.Image = CloseStub(MemoryDesigner.PublishResource(1580));
            this.img_1_0.Image = CloseStub(MemoryDesigner.PublishResource(1597));
            this.img_1_1.Image = CloseStub(MemoryDesigner.PublishResource(1626));
            this.img_1_2.Image = CloseStub(MemoryDesigner.PublishResource(1649));
            this.img_1_3.Image = CloseStub(MemoryDesigner.PublishResource(1664));
            this.img_2_0.Image = CloseStub(MemoryDesigner.PublishResource(1681));
            this.img_2_1.Image = CloseStub(MemoryDesigner.PublishResource(1696));
            this.img_2_2.Image = CloseStub(MemoryDesigner.PublishResource(1713));
            this.img_2_3.Image = CloseStub(MemoryDesigner.PublishResource(1730));
        }

        private NSImage CloseStub(string fileName)
        {
            // Path.Combine joins the resource directory and the file name. If fileName is itself
            // rooted, Path.Combine returns fileName alone and the directory is ignored.
            NSImage image = NativeToolbox.IncreaseFile(Path.Combine(MemoryDesigner.PublishResource(1743), fileName), new CGSize(90f, 90f));
            return image;
        }

        public void Close()
        {
            this.CloseDevice();
        }

        /// <summary>
        /// Only rootKeywords changes right away. The outlets are filled later, when the scheduled
        /// StreamManager.DisposeOutline runs.
        /// </summary>
        public void ChangeProcess(Activity activity)
        {
            // The StreamManager instance carries both the controller and the activity, so the
            // deferred callback can reach them after this method returns.
            StreamManager state = new StreamManager();
	        state.urlInitialized = this;
	        state.userDataHandle = activity;
	        // The field is set before the callback is scheduled, so the buttons already act on the
	        // new activity while the display update is still pending.
	        this.rootKeywords = state.userDataHandle;
	        DeviceDictionary.TestBuilder(new ContextEventArgs(state.DisposeOutline));
        }

        /// <summary>
        /// Fills the type icon (45x45) and the count label from the activity. It is called only
        /// from the deferred callback, once the outlets exist.
        /// </summary>
        private void ExtractRegistry(Activity activity)
        {
            this.imgType.Image = NativeToolbox.IncreaseFile(activity.nagTypeIconSVG, new CGSize(45f, 45f));
            // The label hides when there is no count, or when OptionsLoader.urlInitialized is
            // older than the version parsed from the resource. Version compares field by field, so
            // 10.9 is less than 10.14, unlike a string comparison. The resource must parse as a
            // Version or the constructor throws.
            this.lblTypeCount.Hidden = (activity.nagTypeCount == null || OptionsLoader.urlInitialized < new Version(MemoryDesigner.PublishResource(1750)));
            // This runs whether or not the label was just hidden, passing a numbered resource
            // string and the count's string form.
            this.lblTypeCount.DeleteBitmap(MemoryDesigner.PublishResource(1761), activity.nagTypeCount.ToString());
        }

        /// <summary>
        /// May be called before the view is loaded. The values are stored and applied later by
        /// AllocateDatabase, either from this dispatch or from DisposeOutline.
        /// </summary>
        public void EnableAssistant(bool enabled, string title)
        {
            this.windowCount = title;
            // Stored as a nullable bool so AllocateDatabase can tell "never set" apart from false.
            this.generatorHeader = new bool?(enabled);
            DeviceDictionary.TestBuilder(new ContextEventArgs(this.AllocateDatabase));
        }

        private void AllocateDatabase()
        {
            // Returns early in two cases: EnableAssistant has not run yet, or the continue outlet
            // is not connected (before loading, or after ConnectMemory). The stored values are
            // kept for a later call.
            if (!this.generatorHeader.HasValue || this.buttonContinue == null)
	        {
		        return;
	        }
            this.buttonContinue.Enabled = this.generatorHeader.Value;
            this.buttonContinue.Title = this.windowCount;
        }

        /// <summary>
        /// The setter is public and the getter private, so outside code can supply the delegate but
        /// only this class invokes it.
        /// </summary>
        public Action<FileTable> ColumnAction
        {
            private get
            {
                return this.addressCount;
            }
            set
            {
                this.addressCount = value;
            }
        }

        /// <summary>
        /// Same access pattern as ColumnAction: assignable from outside, readable only here.
        /// </summary>
        public norbera.services.PcitureType<string> LinkAction
        {
            private get
            {
                return this.reasonInitialized;
            }
            set
            {
                this.reasonInitialized = value;
            }
        }

        /// <summary>
        /// The [Outlet] attribute lets the nib connect this property by name. All outlet properties
        /// below simply wrap their backing fields.
        /// </summary>
        [Outlet]
        private NSButton buttonBuy
        {
            get
            {
                return this.nextLock;
            }
            set
            {
                this.nextLock = value;
            }
        }

        [Outlet]
        private NSButton buttonContinue
        {
            get
            {
                return this.addressInitialized;
            }
            set
            {
                this.addressInitialized = value;
            }
        }

        [Outlet]
        private NSImageView img_0_0
        {
            get
            {
                return this.wrapperID;
            }
            set
            {
                this.wrapperID = value;
            }
        }

        [Outlet]
        private NSImageView img_0_1
        {
            get
            {
                return this.versionSet;
            }
            set
            {
                this.versionSet = value;
            }
        }

        [Outlet]
        private NSImageView img_0_2
        {
            get
            {
                return this.currentPath;
            }
            set
            {
                this.currentPath = value;
            }
        }

        [Outlet]
        private NSImageView img_0_3
        {
            get
            {
                return this.messageInitialized;
            }
            set
            {
                this.messageInitialized = value;
            }
        }

        [Outlet]
        private NSImageView img_1_0
        {
            get
            {
                return this.queryToken;
            }
            set
            {
                this.queryToken = value;
            }
        }

        [Outlet]
        private NSImageView img_1_1
        {
            get
            {
                return this.pathCount;
            }
            set
            {
                this.pathCount = value;
            }
        }

        [Outlet]
        private NSImageView img_1_2
        {
            get
            {
                return this.cancelLength;
            }
            set
            {
                this.cancelLength = value;
            }
        }

        [Outlet]
        private NSImageView img_1_3
        {
            get
            {
                return this.lineList;
            }
            set
            {
                this.lineList = value;
            }
        }

        [Outlet]
        private NSImageView img_2_0
        {
            get
            {
                return this.messageToken;
            }
            set
            {
                this.messageToken = value;
            }
        }

        [Outlet]
        private NSImageView img_2_1
        {
            get
            {
                return this.colorCollection;
            }
            set
            {
                this.colorCollection = value;
            }
        }

        [Outlet]
        private NSImageView img_2_2
        {
            get
            {
                return this.activeCancel;
            }
            set
            {
                this.activeCancel = value;
            }
        }

        [Outlet]
        private NSImageView img_2_3
        {
            get
            {
                return this.lastSession;
            }
            set
            {
                this.lastSession = value;
            }
        }

        [Outlet]
        private NSImageView imgType
        {
            get
            {
                return this.logHeader;
            }
            set
            {
                this.logHeader = value;
            }
        }

        [Outlet]
        private NSTextField lblTopEditionSubtitle
        {
            get
            {
                return this.containerID;
            }
            set
            {
                this.containerID = value;
            }
        }

        [Outlet]
        private MenuAttribute lblTypeCount
        {
            get
            {
                return this.rootWrapper;
            }
            set
            {
                this.rootWrapper = value;
            }
        }

        [Outlet]
        private NSTextField txtFree
        {
            get
            {
                return this.messageEnabled;
            }
            set
            {
                this.messageEnabled = value;
            }
        }

        [Outlet]
        private NSTextField txtPaid
        {
            get
            {
                return this.line;
            }
            set
            {
                this.line = value;
            }
        }

        [Outlet]
        private NSTextField txtType
        {
            get
            {
                return this.timerCache;
            }
            set
            {
                this.timerCache = value;
            }
        }

        /// <summary>
        /// Bound to the "actionBuy:" selector, so the nib connects a control's action to this
        /// method by that name.
        /// </summary>
        [Action("actionBuy:")]
        private void ExitAction(NSObject sender)
        {
            // Expects ColumnAction to be assigned and ChangeProcess to have stored an activity
            // before the button is pressed.
            this.ColumnAction(this.rootKeywords.buyAction);
        }

        [Action("actionContinue:")]
        private void RegisterForm(NSObject sender)
        {
            // Same as the buy action, but passes the activity's continueAction.
            this.ColumnAction(this.rootKeywords.continueAction);
        }

        /// <summary>
        /// Disposes each connected outlet and sets it to null. The null checks let this run on
        /// partly connected or already cleared outlets, and AllocateDatabase skips cleared outlets
        /// afterwards.
        /// </summary>
        private void ConnectMemory()
        {
            if (this.buttonBuy != null)
	        {
		        this.buttonBuy.Dispose();
		        this.buttonBuy = null;
	        }
	        if (this.buttonContinue != null)
	        {
		        this.buttonContinue.Dispose();
		        this.buttonContinue = null;
	        }
	        if (this.img_0_0 != null)
	        {
		        this.img_0_0.Dispose();
		        this.img_0_0 = null;
	        }
	        if (this.img_0_1 != null)
	        {
		        this.img_0_1.Dispose();
		        this.img_0_1 = null;
	        }
	        if (this.img_0_2 != null)
	        {
		        this.img_0_2.Dispose();
		        this.img_0_2 = null;
	        }
	        if (this.img_0_3 != null)
	        {
		        this.img_0_3.Dispose();
		        this.img_0_3 = null;
	        }
	        if (this.img_1_0 != null)
	        {
		        this.img_1_0.Dispose();
		        this.img_1_0 = null;
	        }
	        if (this.img_1_1 != null)
	        {
		        this.img_1_1.Dispose();
		        this.img_1_1 = null;
	        }
	        if (this.img_1_2 != null)
	        {
		        this.img_1_2.Dispose();
		        this.img_1_2 = null;
	        }
	        if (this.img_1_3 != null)
	        {
		        this.img_1_3.Dispose();
		        this.img_1_3 = null;
	        }
	        if (this.img_2_0 != null)
	        {
		        this.img_2_0.Dispose();
		        this.img_2_0 = null;
	        }
	        if (this.img_2_1 != null)
	        {
		        this.img_2_1.Dispose();
		        this.img_2_1 = null;
	        }
	        if (this.img_2_2 != null)
	        {
		        this.img_2_2.Dispose();
		        this.img_2_2 = null;
	        }
	        if (this.img_2_3 != null)
	        {
		        this.img_2_3.Dispose();
		        this.img_2_3 = null;
	        }
	        if (this.imgType != null)
	        {
		        this.imgType.Dispose();
		        this.imgType = null;
	        }
	        if (this.lblTypeCount != null)
	        {
		        this.lblTypeCount.Dispose();
		        this.lblTypeCount = null;
	        }
	        if (this.txtFree != null)
	        {
		        this.txtFree.Dispose();
		        this.txtFree = null;
	        }
	        if (this.txtPaid != null)
	        {
		        this.txtPaid.Dispose();
		        this.txtPaid = null;
	        }
	        if (this.txtType != null)
	        {
		        this.txtType.Dispose();
		        this.txtType = null;
	        }
	        if (this.lblTopEditionSubtitle != null)
	        {
		        this.lblTopEditionSubtitle.Dispose();
		        this.lblTopEditionSubtitle = null;
	        }
        }

        /// <summary>
        /// Holds the controller and the activity for the deferred display update started by
        /// ChangeProcess.
        /// </summary>
        private sealed class StreamManager
        {
            internal void DisposeOutline()
            {
                // Sets the window title, so the view must already be in a window when this
                // callback runs.
                this.urlInitialized.Window.Title = this.userDataHandle.viewTitle;
                this.urlInitialized.ExtractRegistry(this.userDataHandle);
                this.urlInitialized.txtType.StringValue = this.userDataHandle.nagTypeText;
                this.urlInitialized.txtFree.StringValue = this.userDataHandle.nagFreeText;
                this.urlInitialized.lblTopEditionSubtitle.StringValue = this.userDataHandle.topEditionSubTitle;
                this.urlInitialized.txtPaid.StringValue = this.userDataHandle.nagPaidText;
                // Applies any continue-button state recorded by EnableAssistant before the outlets
                // were ready.
                this.urlInitialized.AllocateDatabase();
                this.urlInitialized.QuoteNode();
            }

            /// <summary>
            /// The controller whose outlets this callback fills.
            /// </summary>
            public BookmarkHelper urlInitialized;

            /// <summary>
            /// The activity whose title, texts and type data are shown.
            /// </summary>
            public Activity userDataHandle;
        }
    }
}
