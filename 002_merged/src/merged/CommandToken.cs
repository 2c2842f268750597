/*
 * Drives a window with a time label and three link buttons. FormatMenuItem sets the window title,
 * fills the label through exw, and keeps an object built from exw and 500 in Timer until
 * ExtractPlugin stops it. The hour added to UTC and the label's second string both come from
 * QuoteConfig's month-and-Sunday rule. Each link click passes its own ComponentLoader value to the
 * caller-supplied action.
 */
using System;
using System.IO.MemoryMappedFiles;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Threading;
using System.Xml.XPath;

namespace merged
{
	/// <summary>
	/// Registered with the Objective-C runtime under this name so a nib can create it.
	/// </summary>
	[Register ("SDKContactUsViewController")]
	public sealed class CommandToken:
		TextFileSet,
		TemplateList
	{
		Form variableHandle;
		Action<ComponentLoader> actionHandler;

        #region Constructors


        public CommandToken (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CommandToken (NSCoder coder) : base (coder)
		{
		}

		public CommandToken () : base (WindowSite.FormatMenuItem(1298))
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Outlets exist only once the nib has loaded, so this wiring cannot move into a
			// constructor.
			linkEmail.add_FormatMenuItem(ChangeControl);
			linkLicenseStatus.add_FormatMenuItem (SplitPciture);
			linkSupportPage.add_FormatMenuItem (ReduceMenuItem);
		}
        #endregion //Constructors


        private Form Timer
        {
			get { return variableHandle; }
			set { variableHandle = value; }
		}

        public void FormatMenuItem(string name, ContextList options, string details)
        {
			NetworkToken.ExtractPlugin(() =>
			{
				get_QuoteConfig().Title = WindowSite.FormatMenuItem(1331) + name + WindowSite.FormatMenuItem(1372);

				// Called once directly so the label is filled before Timer is created from exw and
				// 500.
				exw();
				Timer = EditorOptions.ThreadHandler.SelectXmlFile(exw, 500);
				Timer.FormatMenuItem();
				CheckPage();
			});
        }

        public override void ExtractPlugin()
        {
			// Timer must have been set by FormatMenuItem before this runs.
			Timer.ConnectLine();
			Timer = null;

			base.ExtractPlugin();
		}

		/// <summary>
		/// True from the second Sunday of March until the day before the first Sunday of November,
		/// with dayOfWeek counting Sunday as 0. For example, March 10 on a Sunday gives
		/// previousSunday 10, so the result is true. November 1 on a Tuesday gives -1, also true.
		/// </summary>
		public bool QuoteConfig(int day, int month, int dayOfWeek)
		{
			if (month < 3 || month > 11)
				return false;

			if (month > 3 && month < 11)
				return true;

			var previousSunday = day - dayOfWeek;

			if (month == 3)
				return (previousSunday >= 8);

			return (previousSunday <= 0);
		}

		DateTime QuoteConfig()
		{
			var now = DateTime.UtcNow;
			// Only the UTC date is checked, so the extra hour switches at midnight UTC.
			return now.AddHours (QuoteConfig (now.Day, now.Month, (int) now.DayOfWeek) ? 1 : 0);
		}

        string exv()
        {
			var now = DateTime.UtcNow;
			if (QuoteConfig(now.Day, now.Month, (int)now.DayOfWeek))
				return WindowSite.FormatMenuItem(1210);
			else
				return WindowSite.FormatMenuItem(1203);
        }

        void exw()
		{
			NetworkToken.ExtractPlugin(() =>
			{
				this.lblTime.ConnectLine(WindowSite.FormatMenuItem(1217), QuoteConfig().ToString(WindowSite.FormatMenuItem(1232)));
				this.lblTime.ConnectLine(WindowSite.FormatMenuItem(1269), exv());
			});
		}

		public BuilderEventArgs get_QuoteConfig()
		{
			return (BuilderEventArgs) base.Window;
		}

		/// <summary>
		/// Only the setter is public. The link handlers invoke the action directly, so it must be
		/// set before any link is clicked.
		/// </summary>
		public Action<ComponentLoader> action
		{
			private get { return this.actionHandler; }
			set { this.actionHandler = value; }
		}

		#region Outlets
		[Outlet]
		PackageLoader lblTime { get; set; }

		[Outlet]
		DatabaseResolver linkEmail { get; set; }

		[Outlet]
		DatabaseResolver linkLicenseStatus { get; set; }

		[Outlet]
		DatabaseResolver linkSupportPage { get; set; }
		#endregion Outlets

		void ProcessFile()
		{
			if (linkEmail != null)
			{
				linkEmail.Dispose ();
				linkEmail = null;
			}

			if (linkSupportPage != null)
			{
				linkSupportPage.Dispose ();
				linkSupportPage = null;
			}

			if (linkLicenseStatus != null)
			{
				linkLicenseStatus.Dispose ();
				linkLicenseStatus = null;
			}

			if (lblTime != null)
			{
				lblTime.Dispose ();
				lblTime = null;
			}
		}

		void ChangeControl()
		{
			action (ComponentLoader.fontAvailable);
		}

		void SplitPciture()
        {
			action(ComponentLoader.variableHandle);
		}

		void ReduceMenuItem()
        {
			action(ComponentLoader.versionInstance);
		}
	}
}
