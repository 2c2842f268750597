/*
 * Checks the account-creation form each time one of its three text fields changes. Each label is
 * colored black or with an error color, and the create button is enabled only when the email
 * passes TreeNode.dbr and both password fields are non-empty and equal. Field text is read through
 * ReadFieldValue, which hands the read to DeviceDictionary.TestBuilder. The file also releases the
 * outlets, forwards terms-link clicks to GoTerms and passes account-creation results to logMap.
 */
using System;
using AppKit;
using Foundation;

namespace merged
{
	public sealed partial class ControlAttribute
	{
	    private void ValidateInput()
        {
            var errorColor = NSColor.FromSrgb(0.70980394f, 0.09411765f, 0.043137256f, 1f);

            var email = this.RegisterServer;
            var password = this.CleanDirectory;
            var confirmPassword = this.RepeatPassword;

            var isValidEmail = TreeNode.dbr(email);
            var isValidPassword = password != string.Empty;
            // The repeat field is valid only if it matches a non-empty password. For example,
            // "abc" with "abc" passes, "" with "" fails, and "abc" with "abd" fails.
            var isValidRepeatPassword = (password != string.Empty && password == confirmPassword);
            this.lblEmail.TextColor = isValidEmail ? NSColor.Black : errorColor;
            this.lblPassword.TextColor = isValidPassword ? NSColor.Black : errorColor;
            this.lblRepeatPassword.TextColor = isValidRepeatPassword ? NSColor.Black : errorColor;

            // isValidPassword is not needed here because isValidRepeatPassword already requires a
            // non-empty password.
            this.btnCreate.Enabled = isValidEmail && isValidRepeatPassword;
        }

	    private string ReadFieldValue(NSTextField field)
	    {
	        // If TestBuilder does not run the assignment before it returns, the empty string is
	        // returned.
	        var value = "";

	        DeviceDictionary.TestBuilder(() => value = field.StringValue);
	        return value;
	    }

	   private string RepeatPassword => this.ReadFieldValue(this.txtRepeatPassword);

       public string RegisterServer => this.ReadFieldValue(this.txtEmail);

       public string CleanDirectory => this.ReadFieldValue(this.txtPassword);

        /// <summary>
        /// The null checks make a repeated call do nothing, because each outlet is set to null
        /// after it is disposed.
        /// </summary>
        private void ReleaseDesignerOutlets()
		{
		    if (this.btnCreate != null)
		    {
		        this.btnCreate.Dispose();
		        this.btnCreate = null;
		    }
            if (this.linkTerms != null)
            {
                this.linkTerms.Dispose();
                this.linkTerms = null;
            }
            if (this.txtEmail != null)
            {
                this.txtEmail.Dispose();
                this.txtEmail = null;
            }
            if (this.txtPassword != null)
            {
                this.txtPassword.Dispose();
                this.txtPassword = null;
            }
            if (this.txtRepeatPassword != null)
            {
                this.txtRepeatPassword.Dispose();
                this.txtRepeatPassword = null;
            }
            if (this.lblEmail != null)
            {
                this.lblEmail.Dispose();
                this.lblEmail = null;
            }
            if (this.lblPassword != null)
            {
                this.lblPassword.Dispose();
                this.lblPassword = null;
            }
            if (this.lblRepeatPassword != null)
            {
                this.lblRepeatPassword.Dispose();
                this.lblRepeatPassword = null;
            }

        }

        private void OnTermsLinkClicked()
        {
            // GoTerms is invoked directly, so a null delegate throws NullReferenceException.
            this.GoTerms();
        }

        private void OnEmailChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        private void OnPasswordChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        private void OnRepeatPasswordChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        private void OnAccountCreated(bool success) {
			// The event is raised without a null check, so it throws if nothing has subscribed.
			this.logMap(success);
		}
	}
}
