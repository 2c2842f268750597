/*
 * Shows a password prompt and blocks the caller until it is answered. NavigateControl hands a
 * PasswordPrompt's Show to SelectionTable.DeleteBitmap, then waits on the prompt's AutoResetEvent.
 * Show sets the window title and message, calls QuoteNode, and then signals the event. The
 * continue and cancel buttons, wired in AwakeFromNib, put the field text or null into the shared
 * password field, which NavigateControl returns.
 */
using System;
using Foundation;
using AppKit;
using System.Linq;
using EVDANOR;
using System.Threading;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace iBrowser.Mac
{
	[Register ("DeviceBackupPasswordController")]
	public sealed class NodeEditor : PackageOptions, CommandSite {
		#region Private Variables
		private string password;
		private StoreContext cancelButton;
		private StoreContext continueButton;
		private NSTextField passwordLabel;
		private NSSecureTextField passwordField;
		#endregion

		#region Constructors
		// Called when created from unmanaged code
		public NodeEditor (IntPtr handle) : base(handle) {
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public NodeEditor (NSCoder coder) : base(coder) {
		}

		public NodeEditor () : base(MemoryDesigner.PublishResource(142103)) {
		}
		#endregion

		#region Override Methods

		public override void AwakeFromNib()
		{
			// Outlets are connected by nib loading before AwakeFromNib runs, so btnCancel and
			// btnContinue are usable for the handler wiring that follows.
			base.AwakeFromNib ();
			
			// Setup controls
			btnCancel.urlInitialized += new ContextEventArgs (OnCancel);
			btnContinue.urlInitialized += new ContextEventArgs (OnContinue);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The result is the shared password field, so it reflects the last AcceptEntry or
		/// CancelEntry that ran before Completed was signalled.
		/// </summary>
		public string NavigateControl(string message) {
			PasswordPrompt prompt = new PasswordPrompt {
				Controller = this,
				Message = message,
				Completed = new AutoResetEvent(false),
			};
			
			// Update the view
			SelectionTable.DeleteBitmap(prompt.Show);

			// Wait for the user to respond
			prompt.Completed.WaitOne();

			return password;
		}

		private void CancelEntry ()
		{
			// A null result tells NavigateControl's caller the entry was cancelled, which is
			// distinct from an empty string typed and accepted.
			password = null;
			CloseDevice ();
		}

		private void AcceptEntry ()
		{
			// The text is taken before CloseDevice so that NavigateControl can return it.
			password = txtBackupPassword.StringValue;
			CloseDevice ();
		}

		#endregion

		#region Properties

		/// <summary>
		/// This is a plain cast, so it throws InvalidCastException if the base window is some other
		/// NSWindow type.
		/// </summary>
		public new CommandStream Window 		=> (CommandStream)base.Window;

		[Outlet]
		private StoreContext btnCancel {
			get { return cancelButton; }
			set { cancelButton = value; }
		}

		[Outlet]
		private StoreContext btnContinue {
			get { return continueButton; }
			set { continueButton = value; }
		}

		[Outlet]
		private NSTextField lblBackupPassword
        {
			get { return passwordLabel; }
			set { passwordLabel = value; }
		}

		[Outlet]
		private NSSecureTextField txtBackupPassword {
			get { return passwordField; }
			set { passwordField = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each outlet is disposed only if it is connected and is then nulled, so a repeated call
		/// skips it.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			// Clear the outlets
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
		
		#endregion

		#region Custom Actions

		private void OnCancel () {
			CancelEntry ();
		}

		private void OnContinue () {
			AcceptEntry ();
		}

		#endregion

		/// <summary>
		/// Bundles the controller, message and event so that Show can be passed as a parameterless
		/// delegate.
		/// </summary>
		private sealed class PasswordPrompt
		{
			public NodeEditor Controller;
			public string Message;
			public AutoResetEvent Completed;

			internal void Show ()
			{
				Controller.Window.Title = MemoryDesigner.PublishResource(142144);
				Controller.lblBackupPassword.StringValue = Message;
				Controller.QuoteNode();
				// Signalling only after QuoteNode returns is what releases the WaitOne in
				// NavigateControl.
				Completed.Set ();
			}
		}
	}
}
