/*
 * Drives a sheet that shows a title, two linked messages, a Go button, a Cancel button, an options
 * view and either a determinate or an indeterminate progress indicator, attached to the window
 * held by the StreamScope given at construction. A caller configures it with CloseEditor, shows
 * and hides it with OpenPlugin and GenerateComponent, and reports progress with UncheckSelection.
 * Every UI change is passed through SelectionTable.DeleteBitmap. Go raises userDataHandle, while
 * Cancel and the parent window's DidEndSheet event raise childOutput. Configuration set before the
 * outlets are connected is only stored, and AwakeFromNib applies it.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Foundation;
using AppKit;
using CoreGraphics;

using BackupSimpleTool;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace BackupSimpleTool
{
    [Register ("UsbBackupWindowController")]
    public sealed class UsbBackupWindowController : NSWindowController, XmlFileEditor
    {
		/// <summary>
		/// Owner whose BuildSymbol window is the sheet's parent and the source of the DidEndSheet
		/// event.
		/// </summary>
		private StreamScope application;

        // Private UI variables
        private Action _linkHandler;
        
        /// <summary>
        /// Type requested through CloseEditor; _currentProgressType holds the one SetProgressType
        /// last applied.
        /// </summary>
        private EditorSettings _progressType;
        private string _title;
        private string _topMessage;
        private string _bottomMessage;
        private string _buttonTitle;
        private bool _showOptions;
        private EditorSettings _currentProgressType;

        /// <summary>
        /// Raised when Go is clicked; the sheet stays open.
        /// </summary>
        public event FunctionAttribute userDataHandle;

        /// <summary>
        /// Raised on Cancel and whenever the parent window reports that its sheet ended.
        /// </summary>
        public event FunctionAttribute childOutput;
        
        #region Constructors

		public UsbBackupWindowController (IntPtr handle) : base (handle)
		{
		}
        [Export("initWithCoder:")]
		public UsbBackupWindowController (NSCoder coder) : base (coder)
		{
		}
		
		/// <summary>
		/// Loads the window through the base constructor using a name from
		/// MemoryDesigner.PublishResource, and keeps the owner for BeginSheet and the DidEndSheet
		/// subscription.
		/// </summary>
		public UsbBackupWindowController (StreamScope app) : base (MemoryDesigner.PublishResource (145373))
		{
			application = app;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			
            // Set initial state
			application.BuildSymbol.DidEndSheet += SheetDidEnd;
            // Link clicks in the top message go to LinkClicked; the bottom link view is not
            // subscribed here.
            TopMessageLinkyClick.managerAvailable += LinkClicked;

		    // A 0 to 100 scale, so UncheckSelection can pass a percentage straight through.
		    ProgressDeterminate.MinValue = 0.0;
			ProgressDeterminate.MaxValue = 100.0;
		    GoButton.KeyEquivalent = MemoryDesigner.PublishResource (1551);
            
            // First render once the outlets exist; calls made before this point return early
            // because SubTitle is still null.
            UpdateMessageBox();
		}
        
        #endregion
        
        /// <summary>
        /// Stores every display value and then redraws, so one call replaces the whole sheet
        /// content.
        /// </summary>
        public void CloseEditor(EditorSettings progressType, string title, string topMessage, string bottomMessage, string buttonTitle, bool showOptions, Action linkHandler)
        {
            // Configure
            _progressType = progressType;
            _title = title;
            _topMessage = topMessage;
            _bottomMessage = bottomMessage;
            _linkHandler = linkHandler;
            _buttonTitle = buttonTitle;
            _showOptions = showOptions;
            
            UpdateMessageBox();
        }
        
        /// <summary>
        /// A negative percent switches to the indeterminate indicator: -1 shows it and hides the
        /// bar. A value such as 42.5 hides the indicator and fills the bar to 42.5 of 100. The
        /// animation is not started here; that is left to SetProgressType.
        /// </summary>
        public void UncheckSelection (double percent)
        {
			// Update our display on the UI thread
			SelectionTable.DeleteBitmap (() => {
                if (percent < 0.0) {
                    ProgressIndeterminate.Hidden = false;
                    ProgressDeterminate.Hidden = true;
                    return;
                }
                ProgressIndeterminate.Hidden = true;
                ProgressDeterminate.Hidden = false;
                ProgressDeterminate.DoubleValue = percent;
            });
        }
        
        /// <summary>
        /// Shows the sheet through ShowSheet, which also re-enables Cancel.
        /// </summary>
        public void OpenPlugin()
        {
            // Show the sheet
			SelectionTable.DeleteBitmap (new Action (ShowSheet));
        }

        public void GenerateComponent()
        {
            // Hide the sheet
            SelectionTable.DeleteBitmap (new Action (CloseSheet));
        }

        /// <summary>
        /// EndSheet ends the sheet session, and OrderOut then removes the window from the screen.
        /// </summary>
        void CloseSheet ()
        {
			// Close our parent sheet down
			SelectionTable.urlInitialized.Application.EndSheet (Window);
			Window.OrderOut (this);
        }
        
        #region Properties
        /// <summary>
        /// Hides the base property so callers get the window already cast to UsbBackupWindow.
        /// </summary>
        public new UsbBackupWindow Window {
            get { return (UsbBackupWindow)base.Window; }
        }
        #endregion
        
        /// <summary>
        /// The link strings are built from a prefix returned by ActivityProvider.UpdateFunction
        /// plus the message with one resource string replaced by another. The plain text fields get
        /// the message with every match of a resource pattern removed and the result trimmed.
        /// </summary>
        private void UpdateMessageBox()
        {
            // Check our arguments
            if (SubTitle == null)
                return;

            var topLink = ActivityProvider.UpdateFunction (false, false, true, MemoryDesigner.PublishResource (774)) + _topMessage.Replace (MemoryDesigner.PublishResource (28082), MemoryDesigner.PublishResource (118054));
            var bottomLink = ActivityProvider.UpdateFunction (false, false, true, MemoryDesigner.PublishResource (774)) + _bottomMessage.Replace (MemoryDesigner.PublishResource (28082), MemoryDesigner.PublishResource (118054));
            
            // Update our view on the main thread
            SelectionTable.DeleteBitmap (() => {
    			// Set our values
				SubTitle.StringValue = _title;
				TopMessageTextField.StringValue = Regex.Replace (_topMessage, MemoryDesigner.PublishResource (139100), "").Trim ();
				TopMessageLinkyClick.UncheckEditor (topLink, true, null);
				BottomMessageTextField.StringValue = Regex.Replace (_bottomMessage, MemoryDesigner.PublishResource (139100), "").Trim ();
				BottomMessageLinkyClick.UncheckEditor (bottomLink, true, null);
				GoButton.Title = _buttonTitle;
				// Only show the button if it has a title
				GoButton.Hidden = GoButton.Title.Length == 0;
				UpdateOptionsView.Hidden = !_showOptions;
				SetProgressType (_progressType);
			});
		}

        /// <summary>
        /// The determinate bar is always hidden first. Only the userDataHandle value shows the
        /// indeterminate indicator and animates it. Any other value hides both until
        /// UncheckSelection reveals the bar.
        /// </summary>
        private void SetProgressType (EditorSettings progressType)
        {
            // Save our type
            _currentProgressType = progressType;

            // Update our UI
            ProgressDeterminate.Hidden = true;
            if (_currentProgressType == EditorSettings.userDataHandle) {
                ProgressIndeterminate.Hidden = false;
                ProgressIndeterminate.StartAnimation (this);
            } else {
                ProgressIndeterminate.Hidden = true;
                ProgressIndeterminate.StopAnimation (this);
            }
        }

        /// <summary>
        /// Subscribed in AwakeFromNib to the parent window's DidEndSheet event.
        /// </summary>
        void SheetDidEnd (object sender, EventArgs e)
        {
            // Call the Cancel handler
            childOutput ();
        }

		/// <summary>
		/// Sets Cancel's enabled state through the same dispatch. It is skipped while the outlet is
		/// unset.
		/// </summary>
		public void JoinWindow (bool value)
        {
            if (CancelButton != null)
                SelectionTable.DeleteBitmap (() => CancelButton.Enabled = value);
        }

		/// <summary>
		/// Sets Go's enabled state through the same dispatch. The guard checks CancelButton.
		/// </summary>
		public void ReplacePartition (bool value)
        {
            if (CancelButton != null)
                SelectionTable.DeleteBitmap (() => GoButton.Enabled = value);
        }

        #region Outlets
        [Outlet]
        private ActivityProvider BottomMessageLinkyClick { get; set; }

        [Outlet]
        private NSTextField BottomMessageTextField { get; set; }

        [Outlet]
        private NSButton CancelButton { get; set; }

        [Outlet]
        private NSButton GoButton { get; set; }

        [Outlet]
        private NSProgressIndicator ProgressDeterminate { get; set; }

        [Outlet]
        private NSProgressIndicator ProgressIndeterminate { get; set; }

        [Outlet]
        private NSTextField SubTitle { get; set; }

        [Outlet]
        private NSTextField Title { get; set; }

        [Outlet]
        private ActivityProvider TopMessageLinkyClick { get; set; }

        [Outlet]
        private NSTextField TopMessageTextField { get; set; }

        [Outlet]
        private NSView UpdateOptionsView { get; set; }
        #endregion
        
        /// <summary>
        /// The handler runs before the sheet closes, so it can still read the sheet's state.
        /// </summary>
        [Action ("CancelClicked:")]
        void CancelClicked (NSButton cancelButton)
        {
            // Call the user's handler
            childOutput ();

            // Close the sheet
            CloseSheet();
        }

        /// <summary>
        /// Unlike Cancel, this does not close the sheet; the caller decides when to call
        /// GenerateComponent.
        /// </summary>
        [Action ("GoClicked:")]
        void GoClicked (NSButton goButton)
        {
            // Call the user's handler
            userDataHandle ();
        }

        /// <summary>
        /// Disposes each connected outlet and nulls it. Afterwards UpdateMessageBox returns early
        /// because SubTitle is null.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            // Clear any existing outlets
            if (BottomMessageLinkyClick != null) {
                BottomMessageLinkyClick.Dispose ();
                BottomMessageLinkyClick = null;
            }
            if (BottomMessageTextField != null) {
                BottomMessageTextField.Dispose ();
                BottomMessageTextField = null;
            }
            if (CancelButton != null) {
                CancelButton.Dispose ();
                CancelButton = null;
            }
            if (GoButton != null) {
                GoButton.Dispose ();
                GoButton = null;
            }
            if (ProgressDeterminate != null) {
                ProgressDeterminate.Dispose ();
                ProgressDeterminate = null;
            }
            if (ProgressIndeterminate != null) {
                ProgressIndeterminate.Dispose ();
                ProgressIndeterminate = null;
            }
            if (SubTitle != null) {
                SubTitle.Dispose ();
                SubTitle = null;
            }
            if (Title != null) {
                Title.Dispose ();
                Title = null;
            }
            if (TopMessageLinkyClick != null) {
                TopMessageLinkyClick.Dispose ();
                TopMessageLinkyClick = null;
            }
            if (TopMessageTextField != null) {
                TopMessageTextField.Dispose ();
                TopMessageTextField = null;
            }
            if (UpdateOptionsView != null) {
                UpdateOptionsView.Dispose ();
                UpdateOptionsView = null;
            }
        }

        /// <summary>
        /// The clicked path is ignored; the handler set by CloseEditor is called instead.
        /// </summary>
        void LinkClicked (string associatedPath)
        {
            // Call the link handler
            _linkHandler ();
        }

        /// <summary>
        /// Attaches the sheet to the owner's window and re-enables Cancel, which JoinWindow(false)
        /// may have left disabled.
        /// </summary>
        void ShowSheet ()
        {
            // Show the sheet & enable the cancel button
            SelectionTable.urlInitialized.Application.BeginSheet (Window, application.BuildSymbol);
            CancelButton.Enabled = true;
        }
    }
}
