/*
 * Shows a modal message sheet over the application's window with a title, detail line and message,
 * plus either a lone Close button or a Go/Cancel pair. UpdateMethod stores the optional Go
 * handler, then passes SelectionTable.DeleteBitmap a closure that begins the sheet and fills the
 * outlets. The button handlers wired in AwakeFromNib either run that handler or end the sheet. The
 * controller must be created with the StreamScope constructor so that application is set before
 * the nib awakes.
 */
using Foundation;
using CoreGraphics;
using System;
using AppKit;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace BackupSimpleTool
{
    [Register ("MessageSheetController")]
    public sealed class MessageSheetController : NSWindowController, DatabaseLoader
    {
        #region Private Variables
        /// <summary>
        /// Supplies the parent window (BuildSymbol) that the sheet attaches to; only the
        /// StreamScope constructor assigns it.
        /// </summary>
        private StreamScope application;

        /// <summary>
        /// Go handler from the latest UpdateMethod call; null when that call passed no button.
        /// </summary>
        private Action actionHandle;
        #endregion

        #region Constructors
        public MessageSheetController (IntPtr handle) : base (handle)
        {
        }
        
        [Export ("initWithCoder:")]
        public MessageSheetController (NSCoder coder) : base (coder)
        {
        }
        
        /// <summary>
        /// Loads the window nib named by a resource string and keeps app for AwakeFromNib and
        /// UpdateMethod.
        /// </summary>
        public MessageSheetController (StreamScope app) : base (MemoryDesigner.PublishResource (145348))
        {
            application = app;
        }

        #endregion

        /// <summary>
        /// Runs after the outlets are connected; it dereferences application, so the StreamScope
        /// constructor must have set it.
        /// </summary>
        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            // Set initial state
            application.BuildSymbol.DidEndSheet += SheetDidEnd;
            goButton.Activated += GoButtonClicked;
            closeButton.Activated += CloseButtonClicked;
            cancelButton.Activated += CancelButtonClicked;
            goButton.KeyEquivalent = MemoryDesigner.PublishResource (1551);
        }
        
        /// <summary>
        /// The handler is stored before the closure runs, so Go always uses the handler from the
        /// latest call; a null button gives an information-only sheet with just Close.
        /// </summary>
        public void UpdateMethod (string titleText, string detailText, string messageText, ConditionQueue button)
        {
            // Remember the user's handler
            actionHandle = button == null ? null : button.userDataHandle;

            // The sheet begins inside the closure before its text is set.
            SelectionTable.DeleteBitmap (() => {
                // Show the sheet
                SelectionTable.urlInitialized.Application.BeginSheet (Window, application.BuildSymbol);

                // Configure UI
                title.StringValue = titleText;
                titleDetail.StringValue = detailText;
                message.StringValue = messageText;

                // No button: Go and Cancel are hidden, Close is shown, and Go keeps whatever title
                // an earlier call gave it.
                if (button == null) {
                    goButton.Hidden = cancelButton.Hidden = true;
                    closeButton.Hidden = false;
                    return;
                }

                // With a button, Go and Cancel replace Close and Go takes the button's label.
                goButton.Hidden = cancelButton.Hidden = false;
                closeButton.Hidden = true;
                goButton.Title = button.urlInitialized;
            });
        }

        /// <summary>
        /// Runs the stored handler but leaves the sheet open; Cancel closes it.
        /// </summary>
        void GoButtonClicked (object sender, EventArgs e)
        {
            // Call the user's handler if available
            if (actionHandle != null)
                actionHandle ();
        }

        /// <summary>
        /// Close and Cancel end the sheet the same way; neither runs actionHandle.
        /// </summary>
        void CloseButtonClicked (object sender, EventArgs e)
        {
            // Close our sheet
            CloseSheet ();
        }
        
        void CancelButtonClicked (object sender, EventArgs e)
        {
            // Close our sheet
            CloseSheet ();
        }

        void SheetDidEnd (object sender, EventArgs e)
        {
        }

        /// <summary>
        /// EndSheet ends the modal session on the parent but does not remove the sheet window, so
        /// OrderOut is needed to take it off screen.
        /// </summary>
        void CloseSheet ()
        {
            // Close our parent sheet down
            SelectionTable.urlInitialized.Application.EndSheet (Window);
            Window.OrderOut (this);
        }
        
        #region Properties
        /// <summary>
        /// Casts the base window, so the nib's window must be a MessageSheet or this throws
        /// InvalidCastException.
        /// </summary>
        public new MessageSheet Window {
            get { return (MessageSheet)base.Window; }
        }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSButton closeButton { get; set; }

        [Outlet]
        private NSButton goButton { get; set; }

        [Outlet]
        private NSImageView image { get; set; }

        [Outlet]
        private NSTextField message { get; set; }

        [Outlet]
        private NSTextField title { get; set; }

        [Outlet]
        private NSTextField titleDetail { get; set; }
        #endregion

        /// <summary>
        /// Disposes each connected outlet and nulls its property, so later null checks treat it as
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            // Clear any existing outlets
            if (image != null) {
                image.Dispose ();
                image = null;
            }
            if (message != null) {
                message.Dispose ();
                message = null;
            }
            if (title != null) {
                title.Dispose ();
                title = null;
            }
            if (titleDetail != null) {
                titleDetail.Dispose ();
                titleDetail = null;
            }
            if (cancelButton != null) {
                cancelButton.Dispose ();
                cancelButton = null;
            }
            if (goButton != null) {
                goButton.Dispose ();
                goButton = null;
            }
            if (closeButton != null) {
                closeButton.Dispose ();
                closeButton = null;
            }
        }
    }
}
