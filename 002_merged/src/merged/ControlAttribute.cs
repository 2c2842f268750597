using System;
using Foundation;
using System.CodeDom.Compiler;

namespace merged
{
	/// <summary>
	/// Implements functionality that implements the CreateAccount view in MVC.
	/// </summary>
	public sealed partial class ControlAttribute : ChildDialog
	{
	    private XmlFileTree createAccount;
	    private ContextEventArgs goTerms;

	    public ControlAttribute(IntPtr handle)
			: base(handle)
		{
            
		}

		// Called when created from unmanaged code
		[Export("initWithCoder:")]
		public ControlAttribute(NSCoder coder)
			: base(coder)
		{
            
		}

	    public ControlAttribute()
            : base(MemoryDesigner.PublishResource(1395))
        {
            
        }

	    /// <summary>
	    /// Code to appear once the form is loaded.
	    /// </summary>
	    public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();

	        // Initializations for command labels.
	        this.linkTerms.urlInitialized += new ContextEventArgs(OnTermsLinkClicked);

	        // Stays disabled until a field change runs ValidateInput. Until then, an empty form
	        // cannot be submitted.
	        this.btnCreate.Enabled = false;

	        // Main listen to for text field updates. -- the email text field 
	        this.txtEmail.Changed += OnEmailChanged;

	        // Main listen to for text field updates. -- the password text field 
	        this.txtPassword.Changed += OnPasswordChanged;

	        // Main listen to for text field updates. -- the repeat password text field 
	        this.txtRepeatPassword.Changed += OnRepeatPasswordChanged;

	    }

	    /// <summary>
	    /// Raised from OnAccountCreated without a null check, so it needs a subscriber before an
	    /// account is created.
	    /// </summary>
	    public event System.Action<bool> logMap;

        #region Window events

		[Action("CancelClicked:")]
		private void OnCancelClicked(NSObject sender) {
			this.ConnectRegistry();
		}

		/// <summary>
		/// Reads the three field values at click time and hands them to CreateAccount.
		/// CreateAccount must be set first. OnAccountCreated later reports the result through
		/// logMap.
		/// </summary>
		[Action("CreateClicked:")]
		private void OnCreateClicked(NSObject sender) {
			this.ConnectRegistry();

            this.CreateAccount(this.RegisterServer, this.CleanDirectory, this.OnAccountCreated);
	    }
	    #endregion

        #region Properties
        /// <summary>
        /// Gets the window as its concrete type.
        /// </summary>
        public EditorConverter UnregisterMenu
	    {
            get { return (EditorConverter)base.Window; }
	    }

        /// <summary>
        /// Both callbacks are invoked unguarded, so both must be assigned before use.
        /// </summary>
        public XmlFileTree CreateAccount { private get { return this.createAccount; } set { this.createAccount = value; } }
        public ContextEventArgs GoTerms { private get { return this.goTerms; } set { this.goTerms = value; } }
        #endregion
    }
}
