using System;
using System.Threading;
using Foundation;
using AppKit;

namespace merged
{
	[Register ("DeviceBackupPasswordController")]
	public sealed class ToolboxType : PackageOptions, CommandSite {

		public ToolboxType (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ToolboxType (NSCoder coder) : base (coder)
		{
		}

		public ToolboxType () : base (DriveTree.CloseDisk(7933))
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			btnCancel.CloseDisk += new PluginQueue (UpdateProcess);
			btnContinue.CloseDisk += new PluginQueue (SearchSolution);
		}

		string keywordsID;
		/// <summary>
		/// Blocks the calling thread until the prompt UI has been set up, then returns keywordsID
		/// as it stands at that point. Returns null after Cancel, the field text after Continue.
		/// </summary>
		public string BuildStream (string label)
		{
			ConditionScope state = new ConditionScope ();
			state.keywordsID = label;
			state.owner = this;
			state.done = new AutoResetEvent (false);

			BeginInvokeOnMainThread(state.CloseDisk);

			// Waits for state.done; calling this from the thread AspectEditor dispatches to would
			// never return if it queues the work.
			bool signaled = state.done.WaitOne ();

			return keywordsID;
		}

		/// <summary>
		/// Cancel stores null, so callers can tell a cancel apart from an empty password.
		/// </summary>
		void GenerateDomain ()
		{
			keywordsID = null;
			CloseDevice ();
		}

		void DeletePackage ()
		{
			// An empty field gives an empty string, not null.
			keywordsID = txtBackupPassword.StringValue;
			CloseDevice ();
		}

		new public NSWindow Window {
			get { return base.Window; }
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		DriveStack cancelButton;

		[Outlet]
		DriveStack btnCancel {
			get {
				return cancelButton;
			}
			set {
				cancelButton = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		DriveStack idMap;

		[Outlet]
		DriveStack btnContinue {
			get {
				return idMap;
			}
			set {
				idMap = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSTextField passwordLabel;

		[Outlet]
		AppKit.NSTextField lblBackupPassword {
			get {
				return passwordLabel;
			}
			set {
				passwordLabel = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSSecureTextField passwordField;

		[Outlet]
		AppKit.NSSecureTextField txtBackupPassword {
			get {
				return passwordField;
			}
			set {
				passwordField = value;
			}
		}

		void UpdateBookmark ()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (btnContinue != null) {
				btnContinue.Dispose ();
				btnContinue = null;
			}

			if (lblBackupPassword != null) {
				lblBackupPassword.Dispose ();
				lblBackupPassword = null;
			}

			if (txtBackupPassword != null) {
				txtBackupPassword.Dispose ();
				txtBackupPassword = null;
			}
		}

		/// <summary>
		/// Carries the label text, owner and wait handle into the AspectEditor callback.
		/// </summary>
		sealed class ConditionScope
		{
			internal string keywordsID;
			internal AutoResetEvent done;
			internal ToolboxType owner;
			public ConditionScope ()
			{
			}

			internal void CloseDisk ()
			{
				owner.Window.Title = DriveTree.CloseDisk(7974);
				owner.lblBackupPassword.StringValue = keywordsID;
				owner.QuoteNode ();
				// Signalled only after the title, label and RemoveCondition have run, which
				// releases the waiting BuildStream.
				done.Set ();
			}
		}

		void UpdateProcess ()
		{
			GenerateDomain ();
		}

		void SearchSolution ()
		{
			this.DeletePackage ();
		}
	}
}
