/*
 * Drives a feedback form with a free-text box, an email field and a score matrix, and keeps the
 * submit button enabled only while all three hold a value. OrderImage resets the form for a new
 * title. It then either asks for an email or fills in a known one and hides the field. Every text
 * edit, score click and reset hands UpdateSubmitEnabled to FileHelper.GenerateTemplate rather than
 * calling it inline. On submit, ImageResolver copies the three values as strings, and the submit
 * delegate receives them in a SolutionCollection.
 */
using System;
using Foundation;
using AppKit;

namespace merged
{
    [Register ("SDKFeedbackNPSViewController")]
    public sealed class DeploymentContext : ClientInfo, EmulatorService
    {
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		DirectoryCollection submitHandler;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		NSButton submitButton;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		NSTextField emailLabel;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		NSMatrix scoreMatrix;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		NSTextField emailField;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		NSTextView improveTextView;

		/// <summary>
		/// Kept in a static field, so one delegate is created and shared by every form. It approves
		/// every text edit.
		/// </summary>
		private static NSTextViewSelectionShouldChange shouldChangeText;

		public DeploymentContext (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public DeploymentContext (NSCoder coder) : base (coder)
		{
		}

		public DeploymentContext () : base (SelectionScope.CopyAddin(297277))
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			NSTextView nstextView = this.txtImprove;
			// Only the first AwakeFromNib in the process builds the delegate; later instances
			// reuse it.
			if (DeploymentContext.shouldChangeText == null)
			{
				shouldChangeText = new NSTextViewSelectionShouldChange(DeploymentContext.AllowTextChange);
			}
			nstextView.ShouldChangeTextInRanges = DeploymentContext.shouldChangeText;
			// These three subscriptions keep the submit button's state current as the user types
			// or picks a score.
			this.txtImprove.TextDidChange += new EventHandler(this.OnImproveTextChanged);
			this.txtEmail.Changed += new EventHandler(this.OnEmailChanged);
			this.matrixScore.Activated += new EventHandler(this.OnScoreActivated);
		}

		/// <summary>
		/// The reset is packed into a MenuItemSerializer and runs when FileHelper.GenerateTemplate
		/// invokes its CopyAddin, not during this call.
		/// </summary>
		public void OrderImage (string title, ActionConverter icon, string email)
		{
			DeploymentContext.MenuItemSerializer t = new DeploymentContext.MenuItemSerializer();
			t.title = title;
			t.email = email;
			t.owner = this;
			FileHelper.GenerateTemplate(new BuilderInfo(t.CopyAddin));
		}

		public void Close ()
		{
			EditActivator();
		}

		void ScheduleValidation () {
			FileHelper.GenerateTemplate(new BuilderInfo(this.UpdateSubmitEnabled));
		}

		/// <summary>
		/// The submitted values are read right after GenerateTemplate returns, so they stay empty
		/// strings unless ImageResolver.CopyAddin has already run by then. The submit property must
		/// be assigned beforehand, since it is invoked without a null check.
		/// </summary>
		[Action ("SubmitClicked:")]
		void SubmitClicked (NSObject sender) {
			DeploymentContext.ImageResolver e = new DeploymentContext.ImageResolver();
			e.owner = this;
			e.message = string.Empty;
			e.email = string.Empty;
			e.score = string.Empty;
			FileHelper.GenerateTemplate(new BuilderInfo(e.CopyAddin));
			submit(new SolutionCollection {
				activeQuery = e.message ,
				lineAvailable = e.email ,
				lockList = e.score
			});
		}

		/// <summary>
		/// Null when the selected cell is not switched on. Otherwise it is the cell's title parsed
		/// as an int: a cell titled "7" gives 7, and a non-numeric title throws FormatException.
		/// </summary>
		public int? Score {
			get {
				var selectedCell = (NSButtonCell)matrixScore.SelectedCell;
				if (selectedCell.State != NSCellStateValue.On) {
					return null;
				}
				return int.Parse (selectedCell.Title);
			}
		}

		public DirectoryCollection submit {
			private get{
				return submitHandler;
			}
			set{
				submitHandler = value;
			}
		}

		/// <summary>
		/// Casts the hosting window, so it throws InvalidCastException when the view sits in a
		/// window of another type.
		/// </summary>
		public XmlFileType SortPciture { get { return (XmlFileType)Window; } }
		
		[Outlet]
		NSButton btnSubmit {
			get { return submitButton; }
			set { submitButton = value; }
		}

		[Outlet]
		NSTextField lblEmail {
			get { return emailLabel; }
			set { emailLabel = value; }
		}

		[Outlet]
		NSMatrix matrixScore {
			get { return scoreMatrix; }
			set { scoreMatrix = value; }
		}

		[Outlet]
		NSTextField txtEmail {
			get { return emailField; }
			set { emailField = value; }
		}

		[Outlet]
		NSTextView txtImprove {
			get { return improveTextView; }
			set { improveTextView = value; }
		}
		
		/// <summary>
		/// Each outlet is disposed and set to null, so a second call finds nothing left and does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets () {
			if(btnSubmit != null) {
				btnSubmit.Dispose ();
				btnSubmit = null;
			}
			if(matrixScore != null) {
				matrixScore.Dispose ();
				matrixScore = null;
			}
			if(txtImprove != null) {
				txtImprove.Dispose ();
				txtImprove = null;
			}
			if(txtEmail != null) {
				txtEmail.Dispose ();
				txtEmail = null;
			}
			if(lblEmail != null) {
				lblEmail.Dispose ();
				lblEmail = null;
			}
		}

		private static bool AllowTextChange(NSTextView view, NSValue[] ranges, string[] replacementStrings)
		{
			return true;
		}

		private void OnImproveTextChanged(object sender, EventArgs e)
		{
			this.ScheduleValidation();
		}

		private void OnEmailChanged(object sender, EventArgs e)
		{
			this.ScheduleValidation();
		}

		private void OnScoreActivated(object sender, EventArgs e)
		{
			this.ScheduleValidation();
		}

		private void UpdateSubmitEnabled()
		{
			// Submit is enabled only when the improve text, the email and the score are all
			// present. For example, text and a score with an empty email leave it disabled.
			bool flag = this.txtImprove.Value != string.Empty;
			bool flag2 = this.txtEmail.StringValue != string.Empty;
			bool flag3 = this.Score.HasValue;
			bool enabled;
			if (flag && flag3)
			{
				enabled = flag2;
			}
			else
			{
				enabled = false;
			}
			this.btnSubmit.Enabled = enabled;
		}

        private sealed class MenuItemSerializer
        {
            internal string title;
            internal string email;
            internal DeploymentContext owner;
        		
        	public MenuItemSerializer()
        	{
        	}

        	internal void CopyAddin()
        	{
        		this.owner.SortPciture.Title = this.title;
        		this.owner.txtImprove.Value = string.Empty;
        		// Turns off whichever cell is selected, so Score returns null until the user picks
        		// again.
        		this.owner.matrixScore.SelectedCell.State = NSCellStateValue.Off;
        		// With no email known, the field is shown and cleared for the user to fill. With
        		// one known, the field is hidden but still holds the address, so validation and
        		// submission both see it.
        		if (string.IsNullOrEmpty(this.email))
        		{
        			this.owner.lblEmail.Hidden = false;
        			this.owner.txtEmail.Hidden = false;
        			this.owner.txtEmail.StringValue = string.Empty;
        		}
        		else
        		{
        			this.owner.lblEmail.Hidden = true;
        			this.owner.txtEmail.Hidden = true;
        			this.owner.txtEmail.StringValue = this.email;
        		}
        		this.owner.ScheduleValidation();
        		this.owner.DisposeCommand();
        	}
        }

        private sealed class ImageResolver
        {
        	internal string message;
        	internal string email;
        	internal string score;
        	internal DeploymentContext owner;
        	
        	public ImageResolver()
        	{
        	}

        	internal void CopyAddin()
        	{
        		this.message = this.owner.txtImprove.Value;
        		this.email = this.owner.txtEmail.StringValue;
        		int? num = this.owner.Score;
        		// A null score becomes an empty string; a score of 7 becomes "7".
        		this.score = ((num != null) ? num.ToString() : null) ?? string.Empty;
        	}
        }
	}
}
