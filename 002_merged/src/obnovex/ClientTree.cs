using System;
using System.IO.Compression;
using AppKit;
using Foundation;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using ObjCRuntime;
using merged;

namespace obnovex {
	/// <summary>
	/// The registered name must match the class named in the interface file, or the outlets and
	/// actions below will not connect.
	/// </summary>
	[Register ("USBPasswordWindowController")]
	public sealed class ClientTree : PackageOptions, BuilderEditor {
		private StreamScope reason;

		/// <summary>
		/// Raised on every edit with the entry index (0, 1 or 2) and that entry's full current
		/// text. It is invoked directly, so a handler must be attached before the user can type.
		/// </summary>
		public event Action<int, string> RegisterClient;

		/// <summary>
		///  signals if the user has begun their task, the Action signals go of the done button
		/// </summary>
		public event Action AddProcess;
		/// <summary>
		/// Signals that the remove button was pressed
		/// </summary>
		public event Action UpdateDialog;
		/// <summary>
		/// Signals if the authentication was cancelled
		/// </summary>
		public event Action DetachMemory;
		[Outlet]
		AppKit.NSButton CloseButton { get; set; }
		[Outlet]
		AppKit.NSTextField Description { get; set; }
		[Outlet]
		AppKit.NSButton HiddenCloseButton { get; set; }
		
		[Outlet]
		AppKit.NSSecureTextField PasswordEntry1 { get; set; }
		[Outlet]
		AppKit.NSSecureTextField PasswordEntry2 { get; set; }
		[Outlet]
		AppKit.NSSecureTextField PasswordEntry3 { get; set; }
		[Outlet]
		AppKit.NSTextField PasswordLabel1 { get; set; }
		[Outlet]
		AppKit.NSTextField PasswordLabel2 { get; set; }
		[Outlet]
		AppKit.NSTextField PasswordLabel3 { get; set; }
		[Outlet]
		AppKit.NSProgressIndicator ProgressSpinner { get; set; }
		[Outlet]
		AppKit.NSTextField Status { get; set; }
		[Outlet]
		AppKit.NSButton ThreeButtonsChangeButton { get; set; }
		[Outlet]
		AppKit.NSButton ThreeButtonsCloseButton { get; set; }
		[Outlet]
		AppKit.NSButton ThreeButtonsRemoveButton { get; set; }
		[Outlet]
		AppKit.NSView ThreeButtonsView { get; set; }
		[Outlet]
		AppKit.NSTextField Title { get; set; }
		[Outlet]
		AppKit.NSButton TwoButtonsChangeButton { get; set; }
		[Outlet]
		AppKit.NSButton TwoButtonsCloseButton { get; set; }
		[Outlet]
		AppKit.NSView TwoButtonsView { get; set; }

        public ClientTree (IntPtr p) : base (p)
        {
        }

        [Export ("initWithCoder:")]
        public ClientTree (NSCoder c) : base (c)
        {
        }
        /// <summary>
        /// The owner is kept for its BuildSymbol, which ToggleRegistry passes with Window to
        /// BeginSheet.
        /// </summary>
        public ClientTree (StreamScope owner) : base ("USBPasswordWindow")
        {
            this.reason = owner;
        }

        public PathType UnregisterMenu
        {
            // This is a hard cast, so a Window that is not a PathType throws InvalidCastException.
            // CloseWindow relies on it.
            get { return (PathType)Window; }
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
            // The handlers are attached here because the outlets are still null until the nib has
            // loaded.
            PasswordEntry1.Changed += OnPasswordEntry1Changed;
            PasswordEntry2.Changed += OnPasswordEntry2Changed;
            PasswordEntry3.Changed += OnPasswordEntry3Changed;
        }

        void OnPasswordEntry1Changed (object sender, EventArgs e)
        {
            RegisterClient (0, PasswordEntry1.StringValue);
        }

        void OnPasswordEntry2Changed (object sender, EventArgs e)
        {
            RegisterClient (1, PasswordEntry2.StringValue);
        }

        void OnPasswordEntry3Changed (object sender, EventArgs e)
        {
            RegisterClient (2, PasswordEntry3.StringValue);
        }

        public void ToggleRegistry(string title, string subTitle, string description, List<string> labels, string action1Title, bool secondPassword)
        {
            // A null second action title selects the two-button layout and hides the third entry.
            ToggleRegistry(title, subTitle, description, labels, action1Title, null, secondPassword);
        }

        public void ToggleRegistry(string title, string subTitle, string description, List<string> labels, string action1Title, string action2Title, bool twoPasswords)
        {
            SelectionTable.DeleteBitmap(() =>
            {
                Window.Title = title;
                Title.StringValue = subTitle;
                Description.StringValue = description;
                Status.StringValue = "";
                PasswordEntry1.StringValue = PasswordEntry2.StringValue = PasswordEntry3.StringValue = "";
                PasswordEntry1.Enabled = PasswordEntry2.Enabled = PasswordEntry3.Enabled = true;
                CloseButton.Hidden = true;
                ProgressSpinner.Hidden = true;
                // The action buttons start disabled and stay so until FormatConnection or
                // GenerateDirectory enables them.
                ThreeButtonsChangeButton.Enabled = ThreeButtonsRemoveButton.Enabled = TwoButtonsChangeButton.Enabled = false;

                if (action2Title == null)
                {
                    ThreeButtonsView.Hidden = true;
                    TwoButtonsView.Hidden = false;
                    PasswordLabel3.Hidden = PasswordEntry3.Hidden = true;
                    TwoButtonsChangeButton.Title = action1Title;
                }
                else
                {
                    TwoButtonsView.Hidden = true;
                    ThreeButtonsView.Hidden = false;
                    PasswordLabel3.Hidden = PasswordEntry3.Hidden = false;
                    ThreeButtonsChangeButton.Title = action1Title;
                    ThreeButtonsRemoveButton.Title = action2Title;
                }
                // Labels map by index, and every index from 2 up writes PasswordLabel3. So
                // ["a","b","c","d"] leaves "d" on the third label. Labels not in the list keep
                // their old text, and a null list throws.
                for (int i = 0; i < labels.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            PasswordLabel1.StringValue = labels[i];
                            break;
                        case 1:
                            PasswordLabel2.StringValue = labels[i];
                            break;
                        default:
                            PasswordLabel3.StringValue = labels[i];
                            break;
                    }

                }

                // CloseWindow later checks IsSheet to choose how to close, so this choice fixes
                // the close path.
                if (twoPasswords)
                {
                    SelectionTable.urlInitialized.Application.BeginSheet(Window, reason.BuildSymbol);
                }
                else
                {
                    QuoteNode();
                }
            });
        }

        /// <summary>
        /// Both change buttons are toggled whichever layout is visible, but Return goes only to the
        /// visible one. Disabling leaves the key equivalent where it was.
        /// </summary>
        public void FormatConnection(bool p)
        {
            SelectionTable.DeleteBitmap(() =>
            {
                ThreeButtonsChangeButton.Enabled = p;
                TwoButtonsChangeButton.Enabled = p;
                if (p)
                {
                    if (ThreeButtonsView.Hidden)
                    {
                        SetDefaultButton(TwoButtonsChangeButton);
                    }
                    else
                    {
                        SetDefaultButton(ThreeButtonsChangeButton);
                    }
                }
            });
        }

        /// <summary>
        /// Enabling Remove takes Return from the change button. Whichever enable call runs last
        /// holds the default.
        /// </summary>
        public void GenerateDirectory(bool p)
        {
            SelectionTable.DeleteBitmap(() =>
            {
                ThreeButtonsRemoveButton.Enabled = p;
                if (p)
                {
                    SetDefaultButton(ThreeButtonsRemoveButton);
                }
            });
        }

        /// <summary>
        /// At most one button in this list holds Return ("\r"), and the rest are cleared. The two
        /// layout close buttons are not listed and keep their own key equivalents.
        /// </summary>
        void SetDefaultButton(NSButton button)
        {
            List<NSButton> allButtons = new List<NSButton>() { ThreeButtonsChangeButton, ThreeButtonsRemoveButton, TwoButtonsChangeButton, CloseButton };

            foreach (var b in allButtons)
            {
                if (b == button)
                {
                    b.KeyEquivalent = "\r";
                }
                else
                {
                    b.KeyEquivalent = "";
                }
            }
        }

        /// <summary>
        /// The entries are editable only in urlInitialized. The spinner shows and animates only in
        /// userDataHandle. childOutput swaps the button views for CloseButton.
        /// </summary>
        public void ExtractAction(DockingPaneOptions p)
        {
            // This returns without change when the outlets are not connected, either before the
            // nib loads or after ReleaseDesignerOutlets.
            if (Title == null)
            {
                return;
            }

            SelectionTable.DeleteBitmap(() =>
            {
                PasswordEntry1.Enabled = PasswordEntry2.Enabled = PasswordEntry3.Enabled = p == DockingPaneOptions.urlInitialized;

                // Leaving urlInitialized disables every action, but returning to it does not
                // re-enable them. FormatConnection and GenerateDirectory must do that.
                if (p != DockingPaneOptions.urlInitialized)
                {
                    ThreeButtonsRemoveButton.Enabled = ThreeButtonsChangeButton.Enabled = TwoButtonsChangeButton.Enabled = false;
                }

                ProgressSpinner.Hidden = p != DockingPaneOptions.userDataHandle;

                if (p == DockingPaneOptions.userDataHandle)
                {
                    ProgressSpinner.StartAnimation(this);
                }
                else
                {
                    ProgressSpinner.StopAnimation(this);
                }

                //Finally, if we are changing to a completed state, then lets show a close button in the same place
                if (p == DockingPaneOptions.childOutput)
                {
                    TwoButtonsView.Hidden = true;
                    ThreeButtonsView.Hidden = true;
                    CloseButton.Hidden = false;
                    // Return moves to CloseButton, since the buttons that held it are now hidden.
                    SetDefaultButton(CloseButton);
                }
            });
        }

        public void FormatAssembly(string s)
        {
            // This uses the same outlet guard as ExtractAction, so calls made before load or after
            // release are dropped.
            if (Status == null)
            {
                return;
            }
            SelectionTable.DeleteBitmap(() =>
            {
                Status.StringValue = s;
            });
        }

        /// <summary>
        /// Every close button, including the hidden one, comes through here, so DetachMemory is
        /// raised for every close, even after completion.
        /// </summary>
        public void Close()
        {
            SelectionTable.DeleteBitmap(CloseWindow);
            DetachMemory();
        }

        [Action ("CloseButtonClicked:")]
        void CloseButtonClicked(NSObject sender)
        {
            Close();
        }

        [Action ("HiddenCloseButtonClicked:")]
        void HiddenCloseButtonClicked(NSObject sender)
        {
            Close();
        }

        [Action ("ThreeButtonsChangeButtonClicked:")]
        void ThreeButtonsChangeButtonClicked(NSObject sender)
        {
            AddProcess();
        }

        [Action ("ThreeButtonsCloseButtonClicked:")]
        void ThreeButtonsCloseButtonClicked(NSObject sender)
        {
            Close();
        }

        [Action ("ThreeButtonsRemoveButtonClicked:")]
        void ThreeButtonsRemoveButtonClicked(NSObject sender)
        {
            UpdateDialog();
        }

        [Action ("TwoButtonsChangeButtonClicked:")]
        void TwoButtonsChangeButtonClicked(NSObject sender)
        {
            AddProcess();
        }

        [Action ("TwoButtonsCloseButtonClicked:")]
        void TwoButtonsCloseButtonClicked(NSObject sender)
        {
            Close();
        }
        /// <summary>
        /// Each outlet is disposed and nulled, which makes the null guards in ExtractAction and
        /// FormatAssembly turn later calls into no-ops.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (CloseButton != null) {
                CloseButton.Dispose ();
                CloseButton = null;
            }

            if (Description != null) {
                Description.Dispose ();
                Description = null;
            }

            if (HiddenCloseButton != null) {
                HiddenCloseButton.Dispose ();
                HiddenCloseButton = null;
            }

            if (PasswordLabel1 != null) {
                PasswordLabel1.Dispose ();
                PasswordLabel1 = null;
            }

            if (PasswordLabel2 != null) {
                PasswordLabel2.Dispose ();
                PasswordLabel2 = null;
            }

            if (PasswordLabel3 != null) {
                PasswordLabel3.Dispose ();
                PasswordLabel3 = null;
            }

            if (ProgressSpinner != null) {
                ProgressSpinner.Dispose ();
                ProgressSpinner = null;
            }

            if (Status != null) {
                Status.Dispose ();
                Status = null;
            }

            if (ThreeButtonsChangeButton != null) {
                ThreeButtonsChangeButton.Dispose ();
                ThreeButtonsChangeButton = null;
            }

            if (ThreeButtonsCloseButton != null) {
                ThreeButtonsCloseButton.Dispose ();
                ThreeButtonsCloseButton = null;
            }

            if (PasswordEntry1 != null) {
                PasswordEntry1.Dispose ();
                PasswordEntry1 = null;
            }

            if (ThreeButtonsRemoveButton != null) {
                ThreeButtonsRemoveButton.Dispose ();
                ThreeButtonsRemoveButton = null;
            }

            if (ThreeButtonsView != null) {
                ThreeButtonsView.Dispose ();
                ThreeButtonsView = null;
            }

            if (Title != null) {
                Title.Dispose ();
                Title = null;
            }

            if (PasswordEntry2 != null) {
                PasswordEntry2.Dispose ();
                PasswordEntry2 = null;
            }

            if (TwoButtonsChangeButton != null) {
                TwoButtonsChangeButton.Dispose ();
                TwoButtonsChangeButton = null;
            }

            if (PasswordEntry3 != null) {
                PasswordEntry3.Dispose ();
                PasswordEntry3 = null;
            }

            if (TwoButtonsCloseButton != null) {
                TwoButtonsCloseButton.Dispose ();
                TwoButtonsCloseButton = null;
            }

            if (TwoButtonsView != null) {
                TwoButtonsView.Dispose ();
                TwoButtonsView = null;
            }
        }

        void CloseWindow()
        {
            // This branch must match how ToggleRegistry presented the window, as a sheet or not.
            if (UnregisterMenu.IsSheet)
            {
                ConnectRegistry();
            }
            else
            {
                CloseDevice();
            }
        }

    }
}
