/*
 * Controls an AppKit dialog that is bound to the Objective-C class name SDKResetAccountController
 * and that collects an email for an account reset. After the nib loads, the reset button starts
 * disabled and is re-evaluated on each edit of the email field, using TreeNode.dbr on the text
 * read through GenerateDomain. The reset action calls ConnectRegistry and then passes the email to
 * the ResetEmail delegate. Cancel only calls ConnectRegistry.
 */
using System;
using AppKit;
namespace merged
{
	[Foundation.Register("SDKResetAccountController")]
	public sealed class BookmarkEventArgs : ChildDialog
	{
		private LineType resetEmail;
		private NSButton resetButton;
		private NSTextField emailField;
		public BookmarkEventArgs(IntPtr handle) : base(handle)
		{
			
		}
		[Foundation.Export("initWithCoder:")]
		public BookmarkEventArgs(Foundation.NSCoder coder) : base(coder)
		{
		}
		public BookmarkEventArgs() : base(DriveTree.CloseDisk(268551))
		{
		}
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// The button stays disabled until the first Changed event.
			btnReset.Enabled = false;
			this.txtEmail.Changed += this.EmailChanged;
		}
		private void UpdateResetButton()
		{
			this.btnReset.Enabled = TreeNode.dbr(GenerateDomain);
		}
		public string GenerateDomain
		{
			get
			{
				var email = string.Empty;
				// The field is read inside the callback passed to TestBuilder; email keeps
				// string.Empty unless that callback runs before the return.
				DeviceDictionary.TestBuilder(
					new ContextEventArgs(
					() =>
					{
						email = this.txtEmail.StringValue;
					}
				));
				return email;
			}
		}
		[Foundation.Action("ResetPasswordClicked:")]
		private void ResetPasswordClicked(Foundation.NSObject sender)
		{
			ConnectRegistry();
			// ResetEmail must be assigned before a reset click, because the delegate is invoked
			// directly.
			var sent = ResetEmail(GenerateDomain);
		}
		[Foundation.Action("CancelClicked:")]
		private void CancelClicked(Foundation.NSObject sender)
		{
			ConnectRegistry();
		}
		public MemoryTable ResetWindow
		{
			get
			{
				// This throws InvalidCastException if the window is not a MemoryTable.
				return (MemoryTable)this.Window;
			}
		}
		public LineType ResetEmail
		{
			private get
			{
				return this.resetEmail;
			}
			set
			{
				this.resetEmail = value;
			}
		}
		private void ReleaseDesignerOutlets()
		{
			// Nulling each outlet after disposal makes a repeated call skip it.
			if (txtEmail != null)
			{
				txtEmail.Dispose();
				txtEmail = null;
			}
			if (btnReset != null)
			{
				btnReset.Dispose();
				btnReset = null;
			}
		}
		private void EmailChanged(object sender, EventArgs e)
		{
			this.UpdateResetButton();
		}
		[Foundation.Outlet]
		private NSButton btnReset
		{
			get
			{
				return this.resetButton;
			}
			set
			{
				this.resetButton = value;
			}
		}
		[Foundation.Outlet]
		private NSTextField txtEmail
		{
			get
			{
				return this.emailField;
			}
			set
			{
				this.emailField = value;
			}
		}
	}
}
