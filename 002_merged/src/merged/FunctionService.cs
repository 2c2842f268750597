using System;

using Foundation;
using AppKit;

namespace merged
{
	[Register ("iCloudLoginController")]
	public sealed class FunctionService : PackageOptions, ConditionInvoker {

		public FunctionService (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public FunctionService (NSCoder coder) : base (coder)
		{
		}

		public FunctionService () : base (DriveTree.CloseDisk(7624))
		{
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		PcitureConverter<ToolboxAttribute, bool> keywordsID;

		public PcitureConverter<ToolboxAttribute, bool> Login {
			private get {
				return keywordsID;
			}
			set {
				keywordsID = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		FunctionAttribute requestClose;

		public FunctionAttribute RequestClose {
			get {
				return requestClose;
			}
			set {
				requestClose = value;
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			linkForgot.CloseDisk += new PluginQueue (GenerateDomain);
			txtAppleId.Changed += GenerateDomain;
			txtPassword.Changed += DeletePackage;
			btnLogin.Activated += UpdateBookmark;
			btnCancel.Activated += UpdateProcess;

			// Hooked after the outlets are wired, so SearchSolution can run once the window is
			// built.
			Window.WillClose += (sender, e) => SearchSolution ();
		}

		void GenerateDomain ()
		{
			AssistantType.eih.ConnectLine (DriveTree.CloseDisk(7291), DriveTree.CloseDisk(7304), string.Empty, -1);
			System.Diagnostics.Process.Start (DriveTree.CloseDisk(7371));
		}

		void DeletePackage ()
		{
			// Any edit drops the preset account, so Account only reflects the value passed to
			// SearchTextFile until the user types.
			Account = null;
			string appleId = txtAppleId.StringValue;
			string password = txtPassword.StringValue;

			// Login stays disabled until both the Apple ID and the password hold at least one
			// character.
			btnLogin.Enabled = appleId != string.Empty && password != string.Empty;
		}

		/// <summary>
		/// Return in the password field logs in only while the button is enabled, that is only when
		/// both fields are non-empty.
		/// </summary>
		[Action ("PasswordEnterPressed:")]
		void GenerateDomain (Foundation.NSObject sender)
		{
			if (btnLogin.Enabled) {
				UpdateProcess ();
			}
		}

		void UpdateBookmark ()
		{
			UpdateProcess ();
		}

		/// <summary>
		/// Copies the typed password into a SecureString and clears the field before raising Login,
		/// so the plain text stays in the text field no longer than this call.
		/// </summary>
		void UpdateProcess ()
		{
			System.Security.SecureString password = new System.Security.SecureString ();
			var stringPassword = txtPassword.StringValue;
			for (int i = 0, length = stringPassword.Length; i < length; i++) {
				var c = stringPassword [i];
				password.AppendChar (c);
			}

			// Cleared before Login runs, so a failed sign-in always leaves an empty password
			// field.
			txtPassword.StringValue = string.Empty;

			var loginInfo = new ToolboxAttribute { urlInitialized = txtAppleId.StringValue, userDataHandle = password };
			bool isRemmberLogin = checkRemember.State == NSCellStateValue.On;

			Login (loginInfo, isRemmberLogin);
		}

		void UpdateProcess (object sender, EventArgs e)
		{
			RequestClose ();
		}

		/// <summary>
		/// Stores the account and callback, then resets the form on the main thread; a null account
		/// shows an empty Apple ID field.
		/// </summary>
		public void SearchTextFile (string account = null, FunctionAttribute f2a_callback = null)
		{
			Account = account;
			idMap = f2a_callback;

			BeginInvokeOnMainThread(LoadActivator);
		}

		void LoadActivator ()
		{
			Window.Title = DriveTree.CloseDisk(7599);
			txtAppleId.StringValue = Account == null ? string.Empty : Account;
			txtPassword.StringValue = string.Empty;
			DeletePackage ();
			// Fields are filled before DeletePackage runs, so the login button state matches the
			// restored Apple ID and blank password.
			QuoteNode ();
		}

		FunctionAttribute idMap;
		/// <summary>
		/// Runs the callback given to SearchTextFile, if any, when the window
		/// closes.
		/// </summary>
		void SearchSolution ()
		{
			if (idMap != null) {
				idMap ();
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		string account;

		public string Account {
			private get {
				return account;
			}
			set {
				account = value;
			}
		}

		# region

		public void Close ()
		{
			BeginInvokeOnMainThread(AttachProject);
		}

		void AttachProject ()
		{
			CloseDevice ();
		}

		/// <summary>
		/// Carries the busy flag and the owner into the main-thread callback, so the setter needs
		/// no closure over its value.
		/// </summary>
		sealed class ComponentEventArgs
		{
			internal bool keywordsID;
			internal FunctionService owner;
			public ComponentEventArgs ()
			{
			}

			/// <summary>
			/// Busy animates the indicator and disables the fields and login button; not busy
			/// reverses this. Cancel is never disabled, so the window can always be closed.
			/// </summary>
			internal void CloseDisk ()
			{
				if (keywordsID)
					owner.progressBar.StartAnimation (owner);
				else
					owner.progressBar.StopAnimation (owner);

				owner.txtAppleId.Enabled = !keywordsID;
				owner.txtPassword.Enabled = !keywordsID;
				owner.btnLogin.Enabled = !keywordsID;
			}
		}

		/// <summary>
		/// Write-only; each assignment queues one busy-state update on the main thread.
		/// </summary>
		public bool PrintTemplate {
			set {
				var componentEventArgs = new ComponentEventArgs { 
					keywordsID = value,
					owner = this,
				};
				BeginInvokeOnMainThread (componentEventArgs.CloseDisk);
			}
		}

		new public NSWindow Window {
			get { return base.Window; }
		}

		void FindAssistant ()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (btnLogin != null) {
				btnLogin.Dispose ();
				btnLogin = null;
			}

			if (linkForgot != null) {
				linkForgot.Dispose ();
				linkForgot = null;
			}

			if (progressBar != null) {
				progressBar.Dispose ();
				progressBar = null;
			}

			if (txtAppleId != null) {
				txtAppleId.Dispose ();
				txtAppleId = null;
			}

			if (txtPassword != null) {
				txtPassword.Dispose ();
				txtPassword = null;
			}

			if (checkRemember != null) {
				checkRemember.Dispose ();
				checkRemember = null;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSButton cancelButton;

		[Outlet]
		AppKit.NSButton btnCancel {
			get {
				return cancelButton;
			}
			set {
				cancelButton = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSButton loginButton;

		[Outlet]
		AppKit.NSButton btnLogin {
			get {
				return loginButton;
			}
			set {
				loginButton = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSButton rememberCheckBox;

		[Outlet]
		AppKit.NSButton checkRemember {
			get {
				return rememberCheckBox;
			}
			set {
				rememberCheckBox = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		DriveStack forgotLink;

		[Outlet]
		DriveStack linkForgot {
			get {
				return forgotLink;
			}
			set {
				forgotLink = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSProgressIndicator progressIndicator;

		[Outlet]
		AppKit.NSProgressIndicator progressBar {
			get {
				return progressIndicator;
			}
			set {
				progressIndicator = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSTextField appleIdField;

		[Outlet]
		AppKit.NSTextField txtAppleId {
			get {
				return appleIdField;
			}
			set {
				appleIdField = value;
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		AppKit.NSSecureTextField passwordField;

		[Outlet]
		AppKit.NSSecureTextField txtPassword {
			get {
				return passwordField;
			}
			set {
				passwordField = value;
			}
		}

		# endregion

		void GenerateDomain (object sender, EventArgs e) { DeletePackage (); }
		void DeletePackage (object sender, EventArgs e) { DeletePackage (); }
		void UpdateBookmark (object sender, EventArgs e) { UpdateBookmark (); }
	}
}
