/*
 * Runs a contact view. AwakeFromNib routes each of three links to the action delegate with its own
 * EditorEditor value. SearchTextFile sets the window title around the product name and starts
 * repeated refreshes of lblTime, and CloseDevice releases them. Each refresh shows UTC, plus one
 * hour inside the window computed by UnregisterDatabase, together with a matching label.
 */
using System;
using System.Threading;
using Foundation;

namespace merged
{
	public sealed partial class EditorLayout : PackageOptions, ConfigTable
	{
		private ToolbarSettings timer;
	    private System.Action<EditorEditor> linkAction;

	    public EditorLayout(IntPtr handle)
	        : base(handle)
	    {

	    }

	    [Export("initWithCoder:")]
	    public EditorLayout(NSCoder coder)
	        : base(coder)
	    {

	    }

	    public EditorLayout()
            : base(MemoryDesigner.PublishResource(1314))
        {

        }

	    /// <summary>
	    /// Hooks up the link handlers once the view is loaded.
	    /// </summary>
	    public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();

	        
	        linkEmail.urlInitialized += new ContextEventArgs(OnEmailLinkClicked);
	        linkLicenseStatus.urlInitialized += new ContextEventArgs(OnLicenseStatusLinkClicked);
	        linkSupportPage.urlInitialized += new ContextEventArgs(OnSupportPageLinkClicked);

	        
	    }

		private ToolbarSettings Timer
		{
			get
			{
				return this.timer;
			}
			set
			{
				this.timer = value;
			}
		}

		public void SearchTextFile(string productName, ContextList resolver, string details)
		{
			DeviceDictionary.TestBuilder(() =>
			{
				this.UnregisterMenu.Title = MemoryDesigner.PublishResource(1347) + productName + MemoryDesigner.PublishResource(1388);
				// UpdateTime runs once directly so lblTime is filled at once, then is handed with
				// 500 to ThreadHandler.DeleteBitmap, and the result is kept in Timer for
				// CloseDevice.
				this.UpdateTime();
				this.Timer = EditorOptions.ThreadHandler.DeleteBitmap(this.UpdateTime, 500);
				this.Timer.QuoteBookmark();
				this.QuoteNode();
			});
		}

		public override void CloseDevice()
		{
			// Expects SearchTextFile to have set Timer; the reference is cleared after
			// DeleteBitmap.
			this.Timer.DeleteBitmap();
			this.Timer = null;
			base.CloseDevice();
		}

		/// <summary>
		/// False for months below 3 or above 11 and true for April through October. In March it is
		/// true once day - dayOfWeek reaches 8; in November only while that is 0 or less. With
		/// Sunday as 0, March 10 on a Sunday gives 10 (true), and November 3 on a Sunday gives 3
		/// (false).
		/// </summary>
		public bool UnregisterDatabase(int day, int month, int dayOfWeek)
		{
			if (month < 3 || month > 11)
			{
				return false;
			}
			if (month > 3 && month < 11)
			{
				return true;
			}
			int num = day - dayOfWeek;
			if (month == 3)
			{
				return num >= 8;
			}
			return num <= 0;
		}

		private DateTime GetDisplayTime()
		{
			DateTime utcNow = DateTime.UtcNow;
			int num;
			if (!this.UnregisterDatabase(utcNow.Day, utcNow.Month, (int)utcNow.DayOfWeek))
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			// Adds one hour to UTC when UnregisterDatabase is true, otherwise returns UTC
			// unchanged.
			return utcNow.AddHours((double)num);
		}

		private string GetTimeZoneLabel()
		{
			DateTime utcNow = DateTime.UtcNow;
			// Uses the same UnregisterDatabase test as GetDisplayTime, so the label follows the
			// hour offset.
			if (!this.UnregisterDatabase(utcNow.Day, utcNow.Month, (int)utcNow.DayOfWeek))
			{
				return MemoryDesigner.PublishResource(1219);
			}
			return MemoryDesigner.PublishResource(1226);
		}

		private void UpdateTime()
		{
			DeviceDictionary.TestBuilder(new ContextEventArgs(this.RefreshTimeLabel));
		}

	    public System.Action<EditorEditor> action
	    {
            private get { return this.linkAction; }
            set { this.linkAction = value; }
	    }

        /// <summary>
        /// Gets the window as its concrete type.
        /// </summary>
        public NodeService UnregisterMenu
	    {
            get { return (NodeService)base.Window; }
	    }

		private void ReleaseDesignerOutlets()
		{
		    if (this.linkEmail != null)
		    {
		        this.linkEmail.Dispose();
                this.linkEmail = null;
		    }
            if (this.linkSupportPage != null)
            {
                this.linkSupportPage.Dispose();
                this.linkSupportPage = null;
            }
            if (this.linkLicenseStatus != null)
            {
                this.linkLicenseStatus.Dispose();
                this.linkLicenseStatus = null;
            }
            if (this.lblTime != null)
            {
                this.lblTime.Dispose();
                this.lblTime = null;
            }
        }


        /// <summary>
        /// Each link passes its own EditorEditor value to the one action delegate, letting a single
        /// handler tell the links apart.
        /// </summary>
        private void OnEmailLinkClicked()
        {
            this.action(EditorEditor.idHandle);
        }

        private void OnLicenseStatusLinkClicked()
        {
            this.action(EditorEditor.urlInitialized);
        }

        private void OnSupportPageLinkClicked()
        {
            this.action(EditorEditor.childOutput);
        }



        private void RefreshTimeLabel()
        {
            // Sets two values on lblTime, each keyed by a resource string: the display time
            // formatted with a resource format, and the label from GetTimeZoneLabel.
            this.lblTime.DeleteBitmap(MemoryDesigner.PublishResource(1233), this.GetDisplayTime().ToString(MemoryDesigner.PublishResource(1248)));
            this.lblTime.DeleteBitmap(MemoryDesigner.PublishResource(1285), this.GetTimeZoneLabel());
        }
	}
}
